using System;
using System.Data;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /* Ref Esedbfio site.
     * Class to contain details of Table as well as table data.
     * */
    partial class EdbTable
    {
        /*Function to get Item ID from as per the p_keyToSearch
         * we expect from caller.
         * Uses Different KeyName for various Edb format.
         * e.g. Edb2010 has MessageId column whereas
         * Edb2013 has Inid column. For both this function
         * returns the key as expected.
         * */
        private string getItemID(
            ref Dictionary<string, ArrayList> p_dictColVal,
            string p_keyToSearch,
            string f_strMailboxId)
        {
            // Returns an empty string when the dictionary is null or any lookup or conversion
            // fails.
            string l_strIndexID = string.Empty;
            try
            {
                if (null != p_dictColVal)
                {
                    if (m_appVariables.m_formatVersion != 20)
                    {
                        // idiex column is present in non Edb2013 and this can 
                        // be used irrespective of preification.
                        ArrayList p_AlObj = p_dictColVal[p_keyToSearch];
                        // A missing key makes the indexer throw, and an empty list throws on [0].
                        // Both are caught and leave the result empty.
                        if (null != p_AlObj)
                            l_strIndexID = p_AlObj[0].ToString();
                    }
                    else
                    {
                        ArrayList l_AlObj = null;
                        // When both keys are present, MessageId wins over Inid.
                        if (p_dictColVal.ContainsKey("MessageId"))
                        {
                            l_AlObj = p_dictColVal["MessageId"];
                            if (null != l_AlObj)
                                l_strIndexID = l_AlObj[0].ToString();
                        }
                        else if (p_dictColVal.ContainsKey("Inid"))
                        { // in case of edb2013 we wanted to have 
                            // excel index, this will required
                            //just appending the inid a excel
                            l_AlObj = p_dictColVal["Inid"];
                            if (null != l_AlObj)
                            {
                                int l_intinid = Convert.ToInt32(l_AlObj[0].ToString());
                                // The Inid is passed on as upper-case hex before the mailbox ID is
                                // appended; Inid 4660 is passed as "1234". A value outside int
                                // range throws and leaves the result empty.
                                l_strIndexID = m_appVariables.m_objHelper
                                    .GetEdb2013RecordIndex(
                                        l_intinid.ToString("X"), true) + f_strMailboxId;
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                ObjectHolder.m_objLogFile.Error(error.Message);
                ObjectHolder.m_objLogFile.Error(error.StackTrace);
            }
            return l_strIndexID;
        }

        /* Ref Esedbfio site.
         * Function to process the tag and retrieve value of Tag.
         * Various parameter returned by this function are 
         * Record Offset at which given leaf page hold the record.
         * field Value flag containing information of variable/fix/tagged field.
         * And Field size.
         * */
        internal static bool ScanPageTag(ref byte[] f_btTag,
            out Int16 f_i16RecOff,
            out Int16 f_i16ValFlg, out Int16 f_i16Size,
            int p_intPageSize)
        {
            // Decodes one 4-byte page tag into record offset, flag and size. The bit layout
            // depends on the page size, and the outs are zeroed first so they are defined on
            // failure.
            bool l_isScaned = false;
            f_i16RecOff = 0;
            f_i16ValFlg = 0;
            f_i16Size = 0;
            try
            {
                // On 16K and 32K pages the flag bits are not in the tag, so f_i16ValFlg stays 0
                // and the caller reads the flag from the record itself.
                if ((p_intPageSize == 32768) || (p_intPageSize == 16384))
                {
                    // For 32KB non-DFD(dirty flag data) page
                    // Bits 15-13 represent flag values. 
                    // Bit 15 set represents Non - DFD page.
                    // Bits 14-13 are reserved. bit 12 is is tagged flag.
                    // Bit 11-0 contains Record offset
                    f_i16RecOff = (short)(f_btTag[3] & 0x7F);              /*Get the higher 7 bit*/
                    // Offset and size are 15 bits each here. Tag bytes 10 80 34 92 give offset
                    // (0x92 & 0x7F) << 8 | 0x34 = 0x1234 and size (0x80 & 0x7F) << 8 | 0x10 =
                    // 0x10.
                    f_i16RecOff = (short)(f_i16RecOff << 8);            /*shift it left by 8 bit*/
                    f_i16RecOff = (short)(f_i16RecOff | f_btTag[2]);      /*move it to lower 8 bit.*/

                    // Lower 15 bits of the first word hold the record size.
                    f_i16Size = (short)(f_btTag[1] & 0x7F);
                    f_i16Size = (short)(f_i16Size << 8);
                    f_i16Size = (short)(f_i16Size | f_btTag[0]);                   // record size
                    l_isScaned = true;
                }
                else
                {
                    //Read 16 bit value for offset
                    //Byte 2 and Byte 3 of any Tag are used to hold the offset
                    //Byte 3 is used to hold flags 13 to 15 bit and 1 to 5 bits are used to hold offset
                    f_i16RecOff = (short)(f_btTag[3] & 0x1F);              /*Get the higher 5 bit*/
                    // Offset is 13 bits here. With byte 3 = 0xA5 and byte 2 = 0x10 the offset is
                    // 0x05 << 8 | 0x10 = 0x0510.
                    f_i16RecOff = (short)(f_i16RecOff << 8);            /*shift it left by 8 bit*/
                    f_i16RecOff = (short)(f_i16RecOff | f_btTag[2]);           /*move it to lower 8 bit.*/

                    //Get the flag values
                    f_i16ValFlg = (short)((int)f_btTag[3] & 0xE0);
                    f_i16ValFlg = (short)((int)f_i16ValFlg >> 0x05);

                    //Byte 0 and Byte 1 of any tag are used to hold the size of tag.
                    f_i16Size = (short)f_btTag[1];              // left shift to make room for low byte
                    // On these pages the size uses all 16 bits of bytes 0 and 1, with no flag bits
                    // masked out.
                    f_i16Size = (short)(f_i16Size << 8);
                    f_i16Size = (short)(f_i16Size | f_btTag[0]);           // record size
                    l_isScaned = true;
                }

            }
            catch (Exception)
            {
            }

            // False only when the tag cannot be indexed, for example when fewer than 4 bytes were
            // read. The out values are then still 0.
            return l_isScaned;
        }

        /* Ref Esedbfio site.
         * Function to read leaf page of a table.
         * */
        internal bool ReadLeafPagesForTable(ref ArrayList p_objLeafPgLst)
        {

            // Walks every leaf page in the list and parses each record tag on it, stopping early
            // when the stop event is raised.
            bool isRead = false;
            // Starts null and is passed by ref to every GetTableRecord call, so a value set for
            // one record carries on to later records and pages in this walk.
            string l_strMailboxID = null;
            this.m_intItemCount = 0;
            try
            { /*Chk if Msg table. */
                if (null != p_objLeafPgLst)
                {
                    int l_i32TotalRec = 0;
                    foreach (object l_i32PgNoObj in p_objLeafPgLst)
                    {
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            break;
                        }
                        Stream l_strmTabl = null;
                        BinaryReader l_brdRdr = null;
                        /* Ref Esedbfio site.
                         * */
                        byte[] l_btTag = null;
                        /* Buffer to hold the page body.
                         * */
                        byte[] l_btPgBdy = null;
                        // A fresh instance lets the finally block clear pageBody even when loading
                        // the page throws.
                        EdbPage l_strtPage = new EdbPage();
                        try
                        {
                            int l_i32PgNo = Convert.ToInt32(l_i32PgNoObj);
                            l_strtPage = m_appVariables.m_objHelper
                                .GetEdbPageInstance(l_i32PgNo, m_appVariables);
                            l_i32TotalRec += l_strtPage.m_pgHead.TagMicFree;
                            // A page whose header claims more than 7000 tags is skipped without
                            // reading any record, though it has already been added to the running
                            // total.
                            if (l_strtPage.m_pgHead.TagMicFree > 7000)
                                continue;
                            // Tags sit at the end of the page body, 4 bytes each, counting
                            // backwards. Starting at 8 skips tag 0 at body size - 4 and begins
                            // with record 1.
                            int j = 8;
                            // Record numbers run from 1 to TagMicFree - 1, so tag 0 is never
                            // parsed as a record.
                            int l_intRecNo = 1;
                            /* Ref Esedbfio site.
                            * Vars to hold field offset flag, lenght.
                            * */
                            Int16 i16RecOff = 0, i16Size = 0, i16ValFlg = 0;
                            l_btTag = new byte[4];
                            l_btPgBdy = l_strtPage.pageBody;
                            /* to read the binary stream */
                            l_strmTabl = new MemoryStream(l_btPgBdy);
                            /* Object of binary reader to read specific data type. */
                            l_brdRdr = new BinaryReader(l_strmTabl);
                            while (l_intRecNo < l_strtPage.m_pgHead.TagMicFree)
                            {
                                try
                                {
                                    if (m_appVariables.isStopEventRaised == true)
                                    {
                                        break;
                                    }
                                    /* i values 4 , 8, 12 and so on.
                                    * Here  the value 4 represents a wrapped record tag.
                                    * eg: 32768.
                                    * */
                                    l_brdRdr.BaseStream.Seek(
                                        (long)(m_appVariables.m_intPgBodySize - j),
                                        System.IO.SeekOrigin.Begin);
                                    l_btTag = l_brdRdr.ReadBytes(4);
                                    if (ScanPageTag(ref l_btTag, out i16RecOff, out i16ValFlg, out i16Size,
                                            m_appVariables.m_intPageSize))
                                    {
                                        // Only offsets inside the page are parsed. A 15-bit offset
                                        // is always below 32768, so on 32K pages every tag passes.
                                        if (i16RecOff < m_appVariables.m_intPageSize)
                                        {
                                            // The catalog table is parsed into table and column
                                            // definitions. Every other table goes to
                                            // GetTableRecord.
                                            if (this.m_strTableName == "MSysObjects")
                                                GetMSysObjectRecord(ref l_strtPage, i16RecOff,
                                                    i16Size, i16ValFlg);
                                            else
                                            {
                                                GetTableRecord(ref l_strtPage, ref i16RecOff, ref i16ValFlg,
                                                    ref i16Size, ref l_strMailboxID, l_i32PgNo);
                                            }
                                        }
                                    }
                                }
                                catch (Exception error)
                                {
                                    // A failing tag is logged and skipped. The counters advance
                                    // after the try, so the walk goes on with the next tag. The
                                    // REC_NO value logged is the byte distance j, not the record
                                    // number.
                                    ObjectHolder.m_objLogFile.Info(error.Message);
                                    ObjectHolder.m_objLogFile.Info(error.StackTrace.ToString());
                                    ObjectHolder.m_objLogFile.Info("REC_COUNT " + l_strtPage.m_pgHead.TagMicFree.ToString());
                                    ObjectHolder.m_objLogFile.Info("REC_NO " + j.ToString());
                                }
                                j += 4;
                                l_intRecNo++;
                            }
                        }
                        catch (Exception error)
                        {
                            ObjectHolder.m_objLogFile.Info(error.Message);
                            ObjectHolder.m_objLogFile.Info(error.StackTrace.ToString());
                        }
                        finally
                        {
                            l_btTag = null;
                            l_btPgBdy = null;
                            if (null != l_strmTabl)
                            {
                                l_strmTabl.Close();
                                l_strmTabl = null;
                            }
                            if (null != l_brdRdr)
                            {
                                l_brdRdr.Close();
                                l_brdRdr = null;
                            }
                            l_strtPage.pageBody = null;
                        }
                    }
                }
                // True even when the stop event cut the walk short, pages failed or the list was
                // null. False only when an exception escapes the page loop.
                isRead = true;
            }
            catch (Exception error)
            {
                ObjectHolder.m_objLogFile.Error(error.Message);
                ObjectHolder.m_objLogFile.Error(error.StackTrace);
            }
            return isRead;
        }

        /* Ref Esedbfio site.
         * Function to get Deletec table record for Edb2013.
         * 
         * */
        internal bool getMessageFromOffset(EdbMessageOffset p_edbMsgOffset)
        {
            // Parses a single record at a page, offset, flag and size stored earlier. False when
            // the page or the record cannot be read.
            bool isRead = false;
            try
            {
                EdbPage l_strtPage = m_appVariables.m_objHelper
                    .GetEdbPageInstance(p_edbMsgOffset.m_PageNo, m_appVariables);
                // The offset fields are passed by ref, so any change GetTableRecord makes is
                // written back into p_edbMsgOffset. m_MessageType goes in the slot that
                // ReadLeafPagesForTable uses for the mailbox ID.
                if (GetTableRecord(ref l_strtPage, ref p_edbMsgOffset.m_recOffset,
                        ref p_edbMsgOffset.m_valFlag, ref p_edbMsgOffset.m_recSize,
                        ref p_edbMsgOffset.m_MessageType, p_edbMsgOffset.m_PageNo))
                    isRead = true;
                else isRead = false;
            }
            catch (Exception error)
            {
                ObjectHolder.m_objLogFile.Error(error.Message);
                ObjectHolder.m_objLogFile.Error(error.StackTrace);
            }
            return isRead;
        }

        /* Function to scan Tree and populate leaf page information.
         * */
        internal bool ReadTable(bool p_blIsDeepRead)
        {
            // Returns false when the stop event is raised before or after Init, or when an
            // exception escapes.
            bool isRead = false;
            B_PlusTree l_objBPlusTree = null;
            ArrayList l_arlLeafPg = null;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return false;
                }
                l_objBPlusTree = new B_PlusTree(this.m_appVariables);
                m_intItemCount = 0;
                // Find all leaf node pagenumbers for a given table.
                if (p_blIsDeepRead == true)
                {
                    // These tables are never traversed. Their leaf list stays null, Init receives
                    // null and the leaf walk reads nothing.
                    if (m_strTableName != "Msg" &&
                            m_strTableName != "1-23" &&
                            m_strTableName != "1-24" && m_strTableName != "1-A"
                            && m_strTableName.StartsWith("Body-") == false)
                        l_arlLeafPg = l_objBPlusTree.TraverseBTree(this.m_i32RootPgNo);
                }
                // Init runs on shallow reads too, always with a null list there.
                this.Init(l_arlLeafPg);
                if (m_appVariables.isStopEventRaised == true)
                {
                    return false;
                }
                // deep scan the leaf node and retrieve all records.
                if (p_blIsDeepRead == true)
                    this.ReadLeafPagesForTable(ref l_arlLeafPg);
                isRead = true;
            }
            catch (Exception error)
            {
                ObjectHolder.m_objLogFile.Error(error.Message);
                ObjectHolder.m_objLogFile.Error(error.StackTrace);
            }
            finally
            {
                if (null != l_arlLeafPg)
                {
                    l_arlLeafPg.Clear();
                    l_arlLeafPg = null;
                }
            }
            return isRead;
        }

        /* EDBTable function to collect item count
         * for a given folder.
         * This function acts as live count shuttle 
         * it counts number of records available in the folder.
         * */
        internal bool getFolderItemCount(out uint p_itemCount)
        {
            // p_itemCount stays 0 whenever false is returned.
            bool isCntSuccess = false;
            B_PlusTree l_objBPlusTree = null;
            ArrayList l_arlLeafPg = null;
            p_itemCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return false;
                }

                l_objBPlusTree = new B_PlusTree(this.m_appVariables);
                m_intItemCount = 0;
                // Find all leaf node pagenumbers for a given table.
                if (m_strTableName != "Msg" &&
                            m_strTableName != "1-23" &&
                            m_strTableName != "1-24" && m_strTableName != "1-A"
                            && m_strTableName.StartsWith("Body-") == false)
                    l_arlLeafPg = l_objBPlusTree.TraverseBTree(this.m_i32RootPgNo);

                this.Init(l_arlLeafPg);
                if (m_appVariables.isStopEventRaised == true)
                {
                    return false;
                }
                // get item count from available leaf pages.
                p_itemCount = collectAllItemCountForFolder(ref l_arlLeafPg);
                isCntSuccess = true;
            }
            catch (Exception error)
            {
                ObjectHolder.m_objLogFile.Error(error.Message);
                ObjectHolder.m_objLogFile.Error(error.StackTrace);
            }
            finally
            {
                if (null != l_arlLeafPg)
                {
                    l_arlLeafPg.Clear();
                    l_arlLeafPg = null;
                }
            }
            return isCntSuccess;
        }

        /* Function to count all records for a folder. 
         * Here for each leaf page we will read it  get the 
         * record count of particular page and count that.
         * */
        private uint collectAllItemCountForFolder(ref ArrayList f_objLeafLst)
        {
            // Returns 0 for a null list and a partial sum when the stop event breaks the loop.
            uint l_iItemCnt = 0;
            if (null != f_objLeafLst)
            {
                foreach (object l_objAl in f_objLeafLst)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    try
                    {
                        EdbPage l_objPage;
                        int l_pageNo = Convert.ToInt32(l_objAl);
                        l_objPage = m_appVariables.m_objHelper
                            .GetEdbPageInstance(l_pageNo, m_appVariables);
                        // Every tag but tag 0 counts as an item. Pages with tags 11, 6 and 1 give
                        // 10 + 5 + 0 = 15. Unlike the leaf walk, no page is skipped for a large
                        // tag count.
                        l_iItemCnt += (uint)(l_objPage.m_pgHead.TagMicFree - 1);
                    }
                    catch (Exception error)
                    {
                        // A page that fails to load is logged and adds nothing to the count.
                        ObjectHolder.m_objLogFile.Error(error.Message);
                        ObjectHolder.m_objLogFile.Error(error.StackTrace);
                    }
                }
            }
            return l_iItemCnt;
        }


        /* Function to process tag flag bit. to tell that 
         * this is an position fixed,variable or tagged value.
         * */
        internal static int GetPageTagFlag(ref UInt16 p_ui16Tag)
        {
            // Returns the top 3 bits of a 16-bit tag word; 0xA123 gives 0xA000 >> 13 = 5.
            UInt16 ui16Flag = 0;
            try
            {
                //Flag would be the upper 3 bits.
                ui16Flag = (UInt16)(p_ui16Tag & 0xE000);
                { ui16Flag >>= 0xD; }
            }
            catch (Exception)
            {
            }
            return ui16Flag;
        }

        /* GetMSysObjectTable
         * Function  to read the MsysObject table.
         * It processes the tag , read the column size , and the offset
         * from leaf page and read the data for the specific columns.
         * It process only Table and column information from database.
         * It skips all other table information.
         * */
        private bool GetMSysObjectRecord(ref EdbPage p_strtPage,
            Int32 p_intRecOffset, Int32 p_intSize,
            Int16 p_i16TagFlg)
        {
            // Parses one catalog record into table, column or long value definitions held in
            // m_hshEDBTable. Returns false for skipped or malformed records.
            bool l_isExported = false;
            /* Hold the table information.
             * */
            EdbTable l_strTable = null;
            /* Hold the column information.
             * */
            EdbColumn l_objColumn = null;
            /* Holds page body;*/
            byte[] l_btPgeBdy = p_strtPage.pageBody;
            /* Holds the values of the columns*/
            byte[] l_btVal = null;
            /* Holds coulmn read position.*/
            Int32 l_i32Position = 0;
            /* Holds the count of the variable length columns. */
            Int16 l_i16NumVarCols = 0;
            /* Holds var column 1 position offset from column 2. */
            Int16 l_i16Col2Position = 0;
            Stream l_strmTabl = new MemoryStream(l_btPgeBdy);
            BinaryReader l_brdRdr = new BinaryReader(l_strmTabl);
            string l_strVal = null;
            Int16 l_i16lastFixedSizeCol = 0;
            Int16 l_i16LastVarLenCol = 0;
            byte[] l_btNullBitMap = null;
            byte l_bytNumCols = 0;
            byte l_bytFixVars = 0;
            Int16 l_i16VarCols = 0;
            string[] l_arrStrColData = null;
            UInt16[] l_arri16ColOffset = null;
            int l_intTableId = 0;
            Int16 l_i16ColCnt = 0;
            Int32 l_inColId = 0;
            Int32 l_intColType = 0;
            Int32 l_i32Length = 0;
            Int32 l_i32Flag = 0;
            Int32 l_i32Language = 0;
            byte l_bytLv1Cachepriority = 0;
            Int16 l_i16UnknownC = 0;
            Int32 l_i32unknownD = 0;
            int i, j;
            j = 0;
            try
            {
                // The record offset from the page tag is measured from the start of the page body,
                // so the seek is from Begin. Every read after this is sequential, so the order and
                // byte sizes of the reads below decide where each field lands.
                l_brdRdr.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                if ((m_appVariables.m_intPageSize == 32768) || (m_appVariables.m_intPageSize == 16384))
                {
                    //Tagflag is of 3 byte for 32k page
                    UInt16 temp = l_brdRdr.ReadUInt16();
                    // On 16K and 32K pages ScanPageTag leaves the flag at zero, so the flag is
                    // taken from the top 3 bits of the record's first word instead.
                    p_i16TagFlg = (Int16)GetPageTagFlag(ref temp);
                    // Steps back over the word just read, so the flag word is read again as record
                    // data below.
                    l_brdRdr.BaseStream.Position -= 2;
                }

                // A record whose flag has bit 0x2 set is not parsed, and the method returns false
                // for it.
                if ((p_i16TagFlg & 0x2) == 0x2)
                {
                    l_brdRdr.Close();
                    return l_isExported;
                }


                // With flag bit 0x4 the record starts with an extra word; its low 13 bits are kept
                // here, and the base position below becomes 4 instead of 2.
                if ((p_i16TagFlg & 0x4) == 0x4)
                    l_i16LastVarLenCol = (Int16)(l_brdRdr.ReadInt16() & 0x1FFF);

                //Read the number of fixed columns. 2 byte of start of record.
                l_i16lastFixedSizeCol = l_brdRdr.ReadInt16();
                // 8191 is 0x1FFF, which keeps the low 13 bits of the word.
                l_i16lastFixedSizeCol = (Int16)(l_i16lastFixedSizeCol & 8191);

                //Read the NULL bit map 
                l_btNullBitMap = l_brdRdr.ReadBytes(l_i16lastFixedSizeCol);

                //Read column Info byte to get columns of table i.e. colCnt;
                l_bytNumCols = l_brdRdr.ReadByte();

                //Read the number of variable columns. 1 byte. 
                l_bytFixVars = l_brdRdr.ReadByte();
                // The byte is stored offset by 128, so 0x82 (130) gives 130 + 1 - 128 = 3 variable
                // columns and 0x7F gives none. A byte below 127 gives a negative count, and the
                // array creation below then throws, so the record is dropped and false is
                // returned.
                l_i16VarCols = (Int16)(l_bytFixVars + 1 - 128);
                l_i16Col2Position = l_brdRdr.ReadInt16();
                if ((p_i16TagFlg & 4) == 4)
                    l_i32Position = 4 + l_i16lastFixedSizeCol;
                else
                    l_i32Position = 2 + l_i16lastFixedSizeCol;
                i = 0;
                // Catalog columns are read in a fixed order of at most 10. Each case consumes
                // exactly its field width (4, 2, 4, 4, 4, 4, 4, 1, 2, 4 bytes), so reordering the
                // cases or changing a read width shifts every later field.
                for (i = 0, j = 1; i < 10; i++)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }

                    // Stops when the record holds fewer columns than the 10 known ones, so the
                    // remaining fields keep their defaults.
                    if (j > (int)l_bytNumCols)   // MSys object has all record column set.
                        break;

                    // exoect column 

                    switch (j)
                    {
                        case 1:
                            l_intTableId = l_brdRdr.ReadInt32();        /*column id */
                            l_strVal = l_intTableId.ToString() + ",";
                            break;
                        case 2:                 /*  coltyp: long    */
                            l_i16ColCnt = l_brdRdr.ReadInt16();
                            l_strVal = l_strVal + l_i16ColCnt.ToString() + ",";
                            // Record type 1 is a table, 2 is a column and 4 is a long value. Any
                            // other type fills neither l_strTable nor l_objColumn and only builds
                            // l_strVal.
                            if (l_i16ColCnt == 1)       /* Table */
                            {
                                // A table may already be present because a column or long value
                                // record seen earlier created a placeholder for its ID. Reusing it
                                // keeps the columns already attached.
                                if (m_appVariables.m_hshEDBTable.Contains(l_intTableId) == false)
                                {
                                    l_strTable = new EdbTable(m_appVariables);
                                    l_strTable.m_i32TableId = l_intTableId;
                                    l_strTable.m_arlVarColIdx = new ArrayList();
                                    l_strTable.m_arlColIdx = new ArrayList();
                                    l_strTable.m_arlColumns = new ArrayList();
                                    l_strTable.m_arlVarColumns = new ArrayList();
                                    l_strTable.m_hshAllColumns = new Hashtable();
                                    l_strTable.m_hshVarColumns = new Hashtable();
                                    l_strTable.m_hshTaggedColumns = new Hashtable();
                                    m_appVariables.m_hshEDBTable.Add(
                                        l_strTable.m_i32TableId, l_strTable);
                                }
                                else
                                {
                                    l_strTable = (EdbTable)m_appVariables.m_hshEDBTable[l_intTableId];
                                    l_strTable.m_i32TableId = l_intTableId;
                                }
                            }
                            else if (l_i16ColCnt == 2)      /* Columns */
                            {
                                l_objColumn = new EdbColumn();
                            }
                            break;
                        case 3:             /* Column ID.    */
                            l_inColId = l_brdRdr.ReadInt32();
                            l_strVal = l_strVal + l_inColId.ToString() + ",";
                            if (l_i16ColCnt == 2)
                                l_objColumn.m_i32ColOrder = l_inColId;
                            break;
                        case 4:                 /*  coltype: long   */
                            l_intColType = l_brdRdr.ReadInt32();
                            l_strVal = l_strVal + l_intColType.ToString() + ",";
                            // The same field carries the root page number for a table record and
                            // the column type for a column record. For a long value record it is
                            // stored below as the long value root.
                            if (l_i16ColCnt == 1)
                            {
                                // Root page Id
                                l_strTable.m_i32RootPgNo = l_intColType;
                            }
                            else if (l_i16ColCnt == 2)
                            {
                                // Column data type string.
                                l_objColumn.m_strColType = GetDatatype(l_intColType);
                                l_objColumn.m_intTypeId = l_intColType;
                            }
                            break;
                        case 5:                /*  length: long    */
                            l_i32Length = l_brdRdr.ReadInt32();
                            l_strVal = l_strVal + l_i32Length.ToString() + ",";
                            if (l_i16ColCnt == 2)
                                l_objColumn.m_i32Length = l_i32Length;
                            break;
                        case 6:                 /*  flags: long     */
                            l_i32Flag = l_brdRdr.ReadInt32();
                            l_strVal = l_strVal + l_i32Flag.ToString() + ",";
                            if (l_i16ColCnt == 2)
                                l_objColumn.m_i32Flag = l_i32Flag;
                            break;
                        case 7:                /*  codepage: long  */
                            l_i32Language = l_brdRdr.ReadInt32();
                            l_strVal = l_strVal + l_i32Language.ToString() + ",";
                            if (l_i16ColCnt == 2)
                                l_objColumn.m_intLocale = l_i32Language;
                            break;
                        case 8:
                            l_bytLv1Cachepriority = l_brdRdr.ReadByte();
                            l_strVal = l_strVal + l_bytLv1Cachepriority.ToString() + ",";
                            break;
                        case 9:
                            l_i16UnknownC = l_brdRdr.ReadInt16();
                            l_strVal = l_strVal + l_i16UnknownC.ToString() + ",";
                            break;
                        case 10:
                            l_i32unknownD = l_brdRdr.ReadInt32();
                            l_strVal = l_strVal + l_i32unknownD.ToString() + ",";
                            break;
                    }
                    j++;                                   /* total column to read for MSYSOBJ */
                }
                // Pads l_strVal to the full 10 catalog fields. For example, a record with 7
                // columns leaves j at 8, so 3 commas are added.
                while (j <= 10)
                {
                    l_strVal += ",";
                    j++;
                }
                // read offset array count for variable length data.
                l_arrStrColData = new string[l_i16VarCols];
                l_arri16ColOffset = new ushort[l_i16VarCols];
                // seek bakc to other offset.
                l_brdRdr.BaseStream.Seek(p_intRecOffset + l_i32Position + l_i16Col2Position, SeekOrigin.Begin);
                UInt16 l_ui16ColOffset;
                UInt16 l_ui16PrevColOffset = 0;
                i = 0;
                for (int k = 0; k < l_i16VarCols; k++)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    l_ui16ColOffset = l_brdRdr.ReadUInt16();
                    // An entry with the top bit set is skipped. Its length stays 0, so its value
                    // is read as empty, and the previous offset is not moved.
                    if ((ushort)(l_ui16ColOffset & 0x8000) == 0x8000)   // DirtyFlage is set, not owned by this page record
                        continue;
                    // Stored offsets are cumulative ends, so lengths are differences. Offsets 10,
                    // 25, 31 give lengths 10, 15, 6; with the middle entry flagged they give 10,
                    // 0, 21.
                    if (k != 0)
                        l_arri16ColOffset[k] = (ushort)(l_ui16ColOffset - l_ui16PrevColOffset);
                    else
                        l_arri16ColOffset[k] = l_ui16ColOffset;
                    l_ui16PrevColOffset = l_ui16ColOffset;
                }

                ASCIIEncoding l_objEnc = new ASCIIEncoding();
                UnicodeEncoding l_objUnicodeEnc = new UnicodeEncoding();
                for (int l_k = 0; l_k < l_i16VarCols; l_k++)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    // Values are read back to back straight after the offset array, so each read
                    // must use exactly the computed length.
                    l_btVal = l_brdRdr.ReadBytes(l_arri16ColOffset[l_k]);
                    // For a column record the fourth variable value, the default, is decoded as
                    // UTF-16. All other values are decoded as ASCII.
                    if (l_i16ColCnt == 2 && l_k == 3)
                        l_arrStrColData[l_k] = l_objUnicodeEnc.GetString(l_btVal);
                    else
                        l_arrStrColData[l_k] = l_objEnc.GetString(l_btVal);
                }
                // With no variable columns this index throws, and the record is dropped with false
                // returned.
                l_strVal = l_strVal + l_arrStrColData[0];


                //  At this point we can populate data of EdbTable
                //  and EdbColumn class.
                if (l_i16ColCnt == 1)   //  populate Table data.
                {
                    l_strTable.m_strTableName = l_arrStrColData[0];     //  0th is name of the table.
                    if (l_i16VarCols >= 3)
                        l_strTable.m_strTemplateTabName = l_arrStrColData[2];   //  2nd is name of template tablse.
                    // Keyed by name, so a later table with the same name replaces the ID mapped
                    // for an earlier one.
                    m_appVariables.m_hshTabNameMap[l_strTable.m_strTableName] = l_strTable.m_i32TableId;
                }
                else if (l_i16ColCnt == 2) // populate column data
                {
                    l_objColumn.m_strColName = l_arrStrColData[0];      //  0th represent name of the column.
                    if (l_i16VarCols >= 4)
                        l_objColumn.m_strDefualt = l_arrStrColData[3];  // 3rd ros is Default value in case its NULL is table.
                    // Column IDs 0x80–0xFF are variable and 0x100–0xFFFF are tagged. Lower IDs get
                    // neither flag and count as fixed.
                    if (l_inColId >= 0x100 && l_inColId <= 0xFFFF)
                    {
                        l_objColumn.m_blIsTagged = true;
                    }
                    else if (l_inColId >= 0x80 && l_inColId <= 0xFF)
                    {
                        l_objColumn.m_blIsVariable = true;
                    }
                    // Runs at most twice. When the table ID is unknown, a placeholder table is
                    // added first and the next pass attaches the column.
                    while (true)
                    {
                        if (m_appVariables.m_hshEDBTable.Contains(l_intTableId) == true)    //if huge variation or dupe table name then there could be some issue
                        {
                            EdbTable l_objEDBTable = (EdbTable)m_appVariables.m_hshEDBTable[l_intTableId];
                            // The ID list is kept unique and in ascending order, whatever order
                            // the catalog records arrive in.
                            if (l_objEDBTable.m_arlColIdx.Contains(l_inColId) == false)
                            {
                                l_objEDBTable.m_arlColIdx.Add(l_inColId);
                                l_objEDBTable.m_arlColIdx.Sort();                                           // Ascending column ID.
                            }
                            // The column list and the counters below grow on every column record,
                            // even when the ID repeats. In the hashtable the last record for an ID
                            // wins.
                            l_objEDBTable.m_arlColumns.Add(l_objColumn);
                            l_objEDBTable.m_hshAllColumns[l_inColId] = (l_objColumn);
                            if (l_objColumn.m_blIsVariable == true)
                            {
                                try
                                {
                                    l_objEDBTable.m_arlVarColumns.Add(l_objColumn);
                                    // Add columns to hashtable along with the column id, so as to 
                                    // help fast retrieval of value for specific column next.
                                    l_objEDBTable.m_hshVarColumns[l_inColId] = l_objColumn;
                                    if (l_objEDBTable.m_arlVarColIdx.Contains(l_inColId) == false)
                                    {
                                        l_objEDBTable.m_arlVarColIdx.Add(l_inColId);
                                        l_objEDBTable.m_arlVarColIdx.Sort();                                   // Ascending sorted var col 
                                    }
                                    l_objEDBTable.m_i32VarColCnt++;
                                }
                                catch (Exception error)
                                {
                                    ObjectHolder.m_objLogFile.Info(error.Message);
                                    ObjectHolder.m_objLogFile.Info(error.StackTrace);
                                }
                            }
                            else if (l_objColumn.m_blIsTagged == true)
                            {
                                try
                                {
                                    // Hashtable.Add throws on a repeated tagged column ID. The
                                    // method then returns false, but the column is already in the
                                    // column list and the hashtable. The finally block still
                                    // closes the reader.
                                    l_objEDBTable.m_hshTaggedColumns.Add(l_inColId, l_objColumn);
                                }
                                catch
                                {
                                    return l_isExported;
                                }
                                l_objEDBTable.m_i32TagColCnt++;
                            }
                            l_objEDBTable.m_intColCnt++;
                            break;
                        }
                        else
                        {
                            l_strTable = new EdbTable(m_appVariables);
                            l_strTable.m_i32TableId = l_intTableId;
                            l_strTable.m_arlColumns = new ArrayList();
                            l_strTable.m_arlVarColumns = new ArrayList();
                            l_strTable.m_arlColIdx = new ArrayList();
                            l_strTable.m_arlVarColIdx = new ArrayList();
                            l_strTable.m_hshTaggedColumns = new Hashtable();
                            l_strTable.m_hshAllColumns = new Hashtable();
                            l_strTable.m_hshVarColumns = new Hashtable();
                            m_appVariables.m_hshEDBTable.Add(l_strTable.m_i32TableId, l_strTable);
                        }
                    }

                }
                else if (l_i16ColCnt == 4) // LongValue table information.
                {

                    while (true)
                    {
                        if (m_appVariables.m_hshEDBTable.Contains(l_intTableId) == true)
                        {
                            EdbTable l_objEDBTable = (EdbTable)m_appVariables.m_hshEDBTable[l_intTableId];
                            // For long value records the column ID field holds the long value ID
                            // and the type field holds its root page.
                            l_objEDBTable.m_i32LongValueRoot = l_intColType;
                            l_objEDBTable.m_i32LongValueId = l_inColId;
                            break;
                        }
                        else
                        {
                            l_strTable = new EdbTable(m_appVariables);
                            l_strTable.m_i32TableId = l_intTableId;
                            l_strTable.m_arlColumns = new ArrayList();
                            l_strTable.m_arlVarColumns = new ArrayList();
                            l_strTable.m_arlColIdx = new ArrayList();
                            l_strTable.m_arlVarColIdx = new ArrayList();
                            l_strTable.m_hshTaggedColumns = new Hashtable();
                            l_strTable.m_hshAllColumns = new Hashtable();
                            l_strTable.m_hshVarColumns = new Hashtable();
                            m_appVariables.m_hshEDBTable.Add(l_strTable.m_i32TableId, l_strTable);
                        }
                    }
                }
                l_isExported = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (null != l_brdRdr)
                {
                    l_brdRdr.Close();
                    l_brdRdr = null;
                }
                if (null != l_strmTabl)
                {
                    l_strmTabl.Close();
                    l_strmTabl = null;
                }
                l_btPgeBdy = null;
                l_btVal = null;
                l_btNullBitMap = null;
            }
            return l_isExported;
        }

        /* Function to map JET_coltype with string value for get detail of Msy obj and Msys column.
         * */
        private string GetDatatype(int p_i32TypeId)
        {
            // Maps the JET column type numbers 0 to 17 to their names.
            switch (p_i32TypeId)
            {
                case 0:
                    return "JET_coltypNil";
                case 1:
                    return "JET_coltypBit";
                case 2:
                    return "JET_coltypUnsignedByte";
                case 3:
                    return "JET_coltypShort";
                case 4:
                    return "JET_coltypLong";
                case 5:
                    return "JET_coltypCurrency";
                case 6:
                    return "JET_coltypIEEESingle";
                case 7:
                    return "JET_coltypIEEEDouble";
                case 8:
                    return "JET_coltypDateTime";
                case 9:
                    return "JET_coltypBinary";
                case 10:
                    return "JET_coltypText";
                case 11:
                    return "JET_coltypLongBinary";
                case 12:
                    return "JET_coltypLongText";
                case 13:
                    return "JET_coltypSLV";
                case 14:
                    return "JET_coltypUnsignedLong";
                case 15:
                    return "JET_coltypLongLong";
                case 16:
                    return "JET_coltypGUID";
                case 17:
                    return "JET_coltypUnsignedShort";
            }
            // Any other type number maps to an empty string.
            return "";
        }
    }
}
