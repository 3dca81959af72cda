/*
 * Reads rows from the leaf pages of a database table stored in pages, and builds the map of tables
 * and columns from the MSysObjects catalog table. ReadTable and getFolderItemCount walk a table's
 * B+ tree from its root page to collect leaf page numbers. They then either read every leaf record
 * through ReadLeafPagesForTable or only count tags per leaf. ReadLeafPagesForTable decodes each
 * 4-byte page tag with ScanPageTag and passes the record to GetMSysObjectRecord for MSysObjects,
 * or to GetTableRecord for any other table. GetMSysObjectRecord fills the shared
 * m_appVariables.m_hshEDBTable and m_hshTabNameMap, and the EdbTable objects it stores carry the
 * m_i32RootPgNo that the tree walks start from. Loops check m_appVariables.isStopEventRaised so a
 * stop request ends work between pages or records, and most failures are logged and swallowed,
 * showing only as a false return or an empty string.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using EdbEngine;


namespace PrinoVex.Recovery.Edb
{
    partial class EdbTable
    {
        #region EDB 
        /// <summary>
        /// Returns the item id for one decoded row, or an empty string when the dictionary is null,
        /// a value is missing or any step throws (the exception is logged). For format versions
        /// other than 20 it takes the first value under p_keyToSearch. For version 20 it prefers
        /// the first value under "MessageId"; failing that, it turns the integer under "Inid" into
        /// hex, passes it to GetEdb2013RecordIndex and appends f_strMailboxId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string getItemID(ref Dictionary<string, ArrayList> p_dictColVal, string p_keyToSearch, string f_strMailboxId)
        {
            string l_strItemId = string.Empty;
            try
            {
                if (p_dictColVal != null)
                {
                    if (m_appVariables.m_formatVersion != 20)
                    {
                        // The indexer throws KeyNotFoundException when p_keyToSearch is absent,
                        // and the catch below turns that into an empty result.
                        ArrayList l_alCurValue = p_dictColVal[p_keyToSearch];
                        if (l_alCurValue != null)
                            l_strItemId = l_alCurValue[0].ToString();
                    }
                    else //2013 
                    {
                        ArrayList l_alItmVal = null;
                        // MessageId wins over Inid when both columns are present; when neither is
                        // present the id stays empty without any error.
                        if (p_dictColVal.ContainsKey("MessageId"))
                        {
                            l_alItmVal = p_dictColVal["MessageId"];
                            if (l_alItmVal != null)
                                l_strItemId = l_alItmVal[0].ToString();
                        }
                        else if (p_dictColVal.ContainsKey("Inid"))
                        {
                            l_alItmVal = p_dictColVal["Inid"];
                            if (l_alItmVal != null)
                            {
                                int intId = Convert.ToInt32(l_alItmVal[0].ToString());
                                // Formatting with "X" gives uppercase hex without leading zeros,
                                // so an Inid of 4660 is looked up as "1234". Non-numeric Inid text
                                // makes Convert.ToInt32 throw, which also ends in an empty id.
                                l_strItemId = m_appVariables.m_objHelper.GetEdb2013RecordIndex(intId.ToString("X"), true) + f_strMailboxId;
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Error(objException.Message);
                ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return l_strItemId;
        }

        /// <summary>
        /// Splits a 4-byte page tag into record offset, flag bits and record size, each built
        /// little-endian from two bytes. For 16K and 32K pages the offset and size keep 15 bits
        /// each and the flag stays 0. For other page sizes the offset keeps 13 bits, the top 3 bits
        /// of byte 3 become the flag, and the size uses all 16 bits of bytes 0 and 1. Example on a
        /// small page: bytes 10 01 34 92 (hex) give offset 0x1234, flag 4 and size 0x0110.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ScanPageTag(ref byte[] f_btTag, out Int16 f_i16RecOff, out Int16 f_i16ValFlg, out Int16 f_i16Size, int p_intPageSize)
        {
            bool l_blValue = false;
            // The outputs start at zero so they are defined even when indexing a short tag throws
            // and false is returned.
            f_i16RecOff = 0;
            f_i16ValFlg = 0;
            f_i16Size = 0;

            try
            {
                if (p_intPageSize == 32768 ||
                    p_intPageSize == 16384)
                {
                    // Bit 15 of each half is masked off here. For these page sizes
                    // GetMSysObjectRecord reads the flag from the record's own first two bytes
                    // instead.
                    f_i16RecOff = (Int16)(f_btTag[3] & 0x7F);
                    f_i16RecOff = (Int16)(f_i16RecOff << 8);
                    f_i16RecOff = (Int16)(f_i16RecOff | f_btTag[2]);

                    f_i16Size = (Int16)(f_btTag[1] & 0x7F);
                    f_i16Size = (Int16)(f_i16Size << 8);
                    f_i16Size = (Int16)(f_i16Size | f_btTag[0]);
                    l_blValue = true;
                }
                else
                {
                    f_i16RecOff = (Int16)(f_btTag[3] & 0x1F);
                    f_i16RecOff = (Int16)(f_i16RecOff << 8);
                    f_i16RecOff = (Int16)(f_i16RecOff | f_btTag[2]);

                    // The top 3 bits of byte 3, shifted down, give a flag from 0 to 7.
                    f_i16ValFlg = (Int16)(f_btTag[3] & 0xE0);
                    f_i16ValFlg = (Int16)(f_i16ValFlg >> 5);

                    f_i16Size = (Int16)f_btTag[1];
                    f_i16Size = (Int16)(f_i16Size << 8);
                    f_i16Size = (Int16)(f_i16Size | f_btTag[0]);
                    l_blValue = true;
                }
            }
            catch (Exception)
            {
            }
            return l_blValue;
        }

        /// <summary>
        /// Reads every record on each leaf page in p_objLeafPgLst. A failure on one record is
        /// logged and the next tag is tried, and a failure on one page is logged and the next page
        /// is tried, so one bad page does not end the scan. Returns true when the list is null,
        /// fully walked or cut short by a stop request. Returns false only when something outside
        /// the per-page handling throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool ReadLeafPagesForTable(ref ArrayList p_objLeafPgLst)
        {
            bool l_boolValue = false;
            string l_strColData = null;
            m_intItemCount = 0;

            try
            {
                if (p_objLeafPgLst != null)
                {
                    Int32 l_intFreeTagCount = 0;
                    foreach (Object l_objLeafPgNo in p_objLeafPgLst)
                    {
                        Stream l_stmPgStrm = null;
                        BinaryReader l_brdPageData = null;
                        byte[] buf = null;
                        EdbPage l_strtPage = default(EdbPage);

                        // Cancelling is checked before each page and again before each record, so
                        // a stop takes effect between records.
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        try
                        {
                            Int32 l_i32LeafPgNo = Convert.ToInt32(l_objLeafPgNo);
                            l_strtPage = m_appVariables.m_objHelper.GetEdbPageInstance(l_i32LeafPgNo, m_appVariables);
                            l_intFreeTagCount += l_strtPage.m_pgHead.TagMicFree;
                            // Pages that report more than 7000 tags are skipped whole, and none of
                            // their records are read.
                            if (l_strtPage.m_pgHead.TagMicFree > 7000)
                            {
                                continue;
                            }
                            // Tags are 4-byte entries read backwards from the end of the page
                            // body. Starting at offset 8 with record 1 skips the entry at
                            // m_intPgBodySize - 4, so record n is read at m_intPgBodySize - 4 -
                            // 4n; with an 8192-byte body, record 1 is at 8184 and record 2 at
                            // 8180. The loop visits TagMicFree - 1 tags, the count
                            // collectAllItemCountForFolder adds up.
                            Int32 l_i32TagOffset = 8;
                            Int32 l_i32RecCount = 1;
                            Int16 l_i16FinalRecOffset = 0;
                            Int16 l_i16FinalRecSize = 0;
                            Int16 l_i16ValFlg = 0;
                            buf = new byte[4];
                            l_stmPgStrm = new MemoryStream(l_strtPage.pageBody);
                            l_brdPageData = new BinaryReader(l_stmPgStrm);
                            for (; l_i32RecCount < l_strtPage.m_pgHead.TagMicFree; l_i32RecCount++)
                            {
                                try
                                {
                                    if (m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }
                                    l_brdPageData.BaseStream.Seek(m_appVariables.m_intPgBodySize - l_i32TagOffset, SeekOrigin.Begin);
                                    buf = l_brdPageData.ReadBytes(4);

                                    // A decoded offset at or beyond the page size is ignored
                                    // rather than handed to the record readers.
                                    if (ScanPageTag(
                                        ref buf,
                                        out l_i16FinalRecOffset,
                                        out l_i16ValFlg,
                                        out l_i16FinalRecSize,
                                        m_appVariables.m_intPageSize)
                                        && l_i16FinalRecOffset < this.m_appVariables.m_intPageSize)
                                    {
                                        // Records of the MSysObjects table are parsed as catalog
                                        // entries. Records of every other table go to
                                        // GetTableRecord together with the leaf page number.
                                        if (m_strTableName == "MSysObjects")
                                        {
                                            GetMSysObjectRecord(ref l_strtPage, l_i16FinalRecOffset, l_i16FinalRecSize, l_i16ValFlg);
                                        }
                                        else
                                        {
                                            GetTableRecord(
                                                        ref l_strtPage,
                                                        ref l_i16FinalRecOffset,
                                                        ref l_i16ValFlg,
                                                        ref l_i16FinalRecSize,
                                                        ref l_strColData,
                                                        l_i32LeafPgNo);
                                        }
                                    }
                                }
                                catch (Exception objEx)
                                {
                                    // The log keeps the page's tag count and the current tag
                                    // offset (written as REC_NO) to help locate the failing
                                    // record.
                                    ObjectHolder.m_objLogFile.Info(objEx.Message);
                                    ObjectHolder.m_objLogFile.Info(objEx.StackTrace.ToString());
                                    ObjectHolder.m_objLogFile.Info("REC_COUNT " + l_strtPage.m_pgHead.TagMicFree.ToString());
                                    ObjectHolder.m_objLogFile.Info("REC_NO " + l_i32TagOffset.ToString());
                                }
                                // The offset advances after the catch as well, so a failing tag is
                                // skipped rather than retried forever.
                                l_i32TagOffset += 4;
                            }
                        }
                        catch (Exception objException)
                        {
                            ObjectHolder.m_objLogFile.Info(objException.Message);
                            ObjectHolder.m_objLogFile.Info(objException.StackTrace.ToString());
                            continue;
                        }
                        finally
                        {
                            // The finally block also runs for pages that fail, closing both
                            // readers and dropping the local reference to the page body. The
                            // continue in the catch then moves to the next page.
                            buf = null;
                            if (l_stmPgStrm != null)
                            {
                                l_stmPgStrm.Close();
                                l_stmPgStrm = null;
                            }
                            if (l_brdPageData != null)
                            {
                                l_brdPageData.Close();
                                l_brdPageData = null;
                            }
                            l_strtPage.pageBody = null;
                        }
                    }
                }
                // Reached after a stop request or with a null list too, so true does not prove
                // that every page was read.
                l_boolValue = true;
            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Error(objException.Message);
                ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return l_boolValue;
        }
        /// <summary>
        /// for each iteam 
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool getMessageFromOffset(EdbMessageOffset p_edbMsgOffset)
        {

            // Re-reads one record from a saved page number, offset, flag and size, without walking
            // the tree. GetTableRecord gets m_MessageType in the slot where ReadLeafPagesForTable
            // passes its column-data string. Because the fields are passed by ref, whatever
            // GetTableRecord writes back lands in p_edbMsgOffset. Returns GetTableRecord's result,
            // or false when loading or decoding throws. Unlike the leaf scan it never routes to
            // GetMSysObjectRecord and does not check the stop flag.
            bool l_boolValue = false;
            try
            {
                EdbPage l_strtPage = m_appVariables.m_objHelper.GetEdbPageInstance(p_edbMsgOffset.m_PageNo, m_appVariables);

                if (GetTableRecord(
                                     ref l_strtPage
                                    , ref p_edbMsgOffset.m_recOffset
                                    , ref p_edbMsgOffset.m_valFlag
                                    , ref p_edbMsgOffset.m_recSize
                                    , ref p_edbMsgOffset.m_MessageType
                                    , p_edbMsgOffset.m_PageNo))
                {
                    l_boolValue = true;
                }
                else
                {
                    l_boolValue = false;
                }

            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Error(objException.Message);
                ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return l_boolValue;
        }

        /// <summary>
        /// Set the Items for the current EDB Table structure
        /// </summary>
        /// <param name="p_blIsDeepRead"> if this true perform the detail read</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool ReadTable(bool p_blIsDeepRead)
        {
            // Loads this table's rows. Init receives the leaf page list, which may be null, and
            // only a deep read goes on to ReadLeafPagesForTable, which reads nothing for a null
            // list. Returns false on a stop request before or after Init, or on an exception,
            // which is logged.
            bool l_boolValue = false;
            B_PlusTree objTree = null;
            ArrayList l_alLeafPgLst = null;

            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return false;
                }
                objTree = new B_PlusTree(m_appVariables);
                m_intItemCount = 0;

                // The tree from m_i32RootPgNo is walked only on a deep read and only for names
                // other than Msg, 1-23, 1-24, 1-A or those starting with Body-. For those names
                // even a deep read reads no leaf records here.
                if (p_blIsDeepRead &&
                    m_strTableName != ("Msg") &&
                    m_strTableName != ("1-23") &&
                    m_strTableName != ("1-24") &&
                    m_strTableName != ("1-A") &
                    !m_strTableName.StartsWith("Body-"))
                {
                    l_alLeafPgLst = objTree.TraverseBTree(m_i32RootPgNo);
                }
                Init(l_alLeafPgLst);

                // A second stop check lets a cancel raised during the tree walk or Init skip the
                // leaf scan.
                if (m_appVariables.isStopEventRaised)
                {
                    return false;
                }

                if (p_blIsDeepRead)
                {
                    // The leaf scan's Boolean result is not checked, so ReadTable reports true
                    // once this call returns.
                    ReadLeafPagesForTable(ref l_alLeafPgLst);
                }

                l_boolValue = true;
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace);
            }
            finally
            {
                // The leaf list is cleared and dropped on every path, including the early returns
                // on a stop request.
                if (l_alLeafPgLst != null)
                {
                    l_alLeafPgLst.Clear();
                    l_alLeafPgLst = null;
                }
            }
            return l_boolValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool getFolderItemCount(out uint p_itemCount)
        {
            // Counts the records in this table's leaf pages without decoding them. The same table
            // names as in ReadTable are kept out of the tree walk, here without any deep-read
            // flag, and leave the list null. p_itemCount stays 0 on a stop request, an exception
            // or a null list, and only the first two return false.
            bool l_returnValue = false;
            B_PlusTree l_BtreeObj = null;
            ArrayList l_LeafPageList = null;
            p_itemCount = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return false;
                }
                l_BtreeObj = new B_PlusTree(m_appVariables);
                m_intItemCount = 0;

                if (m_strTableName != ("Msg") &&
                    m_strTableName != ("1-23") &&
                    m_strTableName != ("1-24") &&
                    m_strTableName != ("1-A") &
                    !m_strTableName.StartsWith("Body-"))
                {
                    l_LeafPageList = l_BtreeObj.TraverseBTree(m_i32RootPgNo);
                }
                Init(l_LeafPageList);

                if (m_appVariables.isStopEventRaised)
                {
                    return false;
                }

                p_itemCount = collectAllItemCountForFolder(ref l_LeafPageList);
                l_returnValue = true;
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace);
            }
            finally
            {
                if (l_LeafPageList != null)
                {
                    l_LeafPageList.Clear();
                    l_LeafPageList = null;
                }
            }
            return l_returnValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private uint collectAllItemCountForFolder(ref ArrayList f_objLeafLst)
        {
            // Adds TagMicFree - 1 for each leaf page, the number of tags ReadLeafPagesForTable
            // visits on it; pages with 5 and 3 tags give 4 + 2 = 6. Pages with more than 7000 tags
            // are counted here even though the leaf scan skips them. A page that fails to load is
            // logged and adds nothing, and a stop request returns the partial sum.
            UInt32 l_uintItemCount = 0;
            if (f_objLeafLst != null)
            {
                foreach (Object l_objLeafPgNo in f_objLeafLst)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    try
                    {
                        EdbPage l_strtPage;
                        Int32 l_i32LeafPgNo = Convert.ToInt32(l_objLeafPgNo);
                        l_strtPage = m_appVariables.m_objHelper.GetEdbPageInstance(l_i32LeafPgNo, m_appVariables);
                        l_uintItemCount += (UInt32)(l_strtPage.m_pgHead.TagMicFree - 1);
                    }
                    catch (Exception objException)
                    {
                        ObjectHolder.m_objLogFile.Error(objException.Message);
                        ObjectHolder.m_objLogFile.Error(objException.StackTrace);
                    }
                }
            }
            return l_uintItemCount;
        }
        /// <summary>
        /// Returns the top 3 bits of a 16-bit value as a number from 0 to 7; 0x6123 masks to
        /// 0x6000, which shifts down to 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetPageTagFlag(ref UInt16 p_ui16Tag)
        {
            UInt16 l_ui16Flag = 0;

            try
            {
                l_ui16Flag = (UInt16)(p_ui16Tag & 0xE000);
                l_ui16Flag = (UInt16)(l_ui16Flag >> 13);
            }
            catch (Exception)
            {
            }
            return l_ui16Flag;
        }
        /// <summary>
        /// Parses one catalog record and files what it describes in m_appVariables.m_hshEDBTable,
        /// keyed by table id. The type from the second fixed column decides the outcome. Type 1
        /// creates or reuses an EdbTable and sets its root page and name, type 2 builds an
        /// EdbColumn and files it under its table, and type 4 stores a long-value root and id. A
        /// table missing when a type 2 or 4 record arrives is created empty first, so catalog
        /// records may come in any order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool GetMSysObjectRecord(
                        ref EdbPage p_strtPage,
                        int p_intRecOffset,
                        int p_intSize,
                        short p_i16TagFlg)
        {
            bool l_boolValue = false;
            EdbTable l_edbTable = null;
            EdbColumn l_clm = null;
            byte[] l_pageData = p_strtPage.pageBody;
            byte[] l_fldData = null;

            Int16 dataSize = 0;

            Int16 l_i16TagOffSet;

            Stream l_stmPgStrm = new MemoryStream(l_pageData);
            BinaryReader l_brdPgBodyData = new BinaryReader(l_stmPgStrm);

            string l_strData = null;
            try
            {
                l_brdPgBodyData.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                UInt16 ui16TagOffSet;

                // On 16K and 32K pages the flag is the top 3 bits of the record's first two bytes
                // and replaces the caller's p_i16TagFlg. The stream steps back so the key size
                // below is read from those same two bytes.
                if (m_appVariables.m_intPageSize == 32768 ||
                    m_appVariables.m_intPageSize == 16384)
                {
                    ui16TagOffSet = l_brdPgBodyData.ReadUInt16();
                    p_i16TagFlg = (Int16)GetPageTagFlag(ref ui16TagOffSet);
                    l_brdPgBodyData.BaseStream.Position = l_brdPgBodyData.BaseStream.Position - 2;
                }

                // Records with flag bit 0x2 are not parsed and return false.
                if ((Int16)(p_i16TagFlg & 0x2) == 0x2)
                {
                    l_brdPgBodyData.Close();
                    return l_boolValue;
                }
                // With flag bit 0x4, two extra bytes come before the key size and are skipped.
                if ((Int16)(p_i16TagFlg & 0x4) == 0x4)
                {
                    l_brdPgBodyData.ReadInt16();
                }

                // The low 13 bits give the key length, and the key bytes are skipped so that the
                // data header comes next.
                dataSize = l_brdPgBodyData.ReadInt16();
                dataSize &= 0x1FFF;

                l_brdPgBodyData.ReadBytes(dataSize);

                // The data header holds a byte bounding how many fixed columns are read, then a
                // byte giving the count stored in bFixSize as value + 1 - 128 (130 gives 3), then
                // the offset of the variable-size table from the end of the key.
                Byte bNoOfCols = l_brdPgBodyData.ReadByte();

                Int16 bFixSize = (Int16)(l_brdPgBodyData.ReadByte() + 1 - 128);

                Int16 offstVarSize = l_brdPgBodyData.ReadInt16();

                // l_i16TagOffSet is the length of prefix plus key: 2 bytes of key size plus the
                // key, or 4 with the extra prefix. A 10-byte key with bit 0x4 set gives 14.
                if ((Int16)(p_i16TagFlg & (0x4)) == (Int16)(0x4))
                {
                    l_i16TagOffSet = (Int16)(4 + dataSize);
                }
                else
                {
                    l_i16TagOffSet = (Int16)(2 + dataSize);
                }
                Int32 l_intColIndex = 0;
                Int32 l_intColCount = 0;
                Int32 l_intMSysObjTableID = 0;
                Int16 l_intMSysObjTypeID = 0;
                Int32 l_intMSysObjColumnID = 0;
                Int32 l_intMSysObjDataType = 0;
                Int32 l_intMSysObjLength = 0;
                Int32 l_intMSysObjCodePage = 0;
                Int32 l_intMSysObjLCID = 0;
                Int32 l_intMSysObjCollationOrder = 0;
                Byte l_bytMSysObjFlg = 0;
                Int16 l_shtMSysObjLCID1 = 0;
                Int32 l_intMSysObjLCID2 = 0;

                // Fixed columns are read in catalog order, each with its own width, and only the
                // first bNoOfCols are present; later ones keep their zero defaults. Type 1 and
                // type 2 objects are set up in case 2, so cases 3 to 7 can fill them in.
                for (l_intColIndex = 1; l_intColIndex <= bNoOfCols; l_intColIndex++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    switch (l_intColIndex)
                    {
                        case 1:
                            l_intMSysObjTableID = l_brdPgBodyData.ReadInt32();

                            // l_strData collects the fixed values as comma-separated text and
                            // later ends with the object name.
                            l_strData = l_intMSysObjTableID.ToString() + ",";
                            break;
                        case 2:
                            l_intMSysObjTypeID = l_brdPgBodyData.ReadInt16();
                            l_strData = l_strData + l_intMSysObjTypeID.ToString() + ",";
                            #region l_intType
                            // A type 1 record describes a table. An existing entry is reused so
                            // that lists filled by earlier column records survive, while a new
                            // entry gets empty collections.
                            if (l_intMSysObjTypeID == 1)
                            {
                                if (!m_appVariables.m_hshEDBTable.Contains(l_intMSysObjTableID))
                                {
                                    l_edbTable = new EdbTable(m_appVariables);
                                    l_edbTable.m_i32TableId = l_intMSysObjTableID;
                                    l_edbTable.m_arlVarColIdx = new ArrayList();
                                    l_edbTable.m_arlColIdx = new ArrayList();
                                    l_edbTable.m_arlColumns = new ArrayList();
                                    l_edbTable.m_arlVarColumns = new ArrayList();
                                    l_edbTable.m_hshAllColumns = new Hashtable();
                                    l_edbTable.m_hshVarColumns = new Hashtable();
                                    l_edbTable.m_hshTaggedColumns = new Hashtable();

                                    m_appVariables.m_hshEDBTable.Add(l_edbTable.m_i32TableId, l_edbTable);
                                }
                                else
                                {
                                    l_edbTable = (EdbTable)m_appVariables.m_hshEDBTable[l_intMSysObjTableID];
                                    l_edbTable.m_i32TableId = l_intMSysObjTableID;
                                }
                            }
                            if (l_intMSysObjTypeID == 2)
                            {
                                l_clm = new EdbColumn();
                            }
                            break;
                        #endregion
                        case 3:
                            l_intMSysObjColumnID = l_brdPgBodyData.ReadInt32();

                            l_strData = l_strData + l_intMSysObjColumnID.ToString() + ",";
                            #region l_intType
                            if (l_intMSysObjTypeID == 2)
                                l_clm.m_i32ColOrder = l_intMSysObjColumnID;
                            break;
                        #endregion
                        case 4:
                            l_intMSysObjDataType = l_brdPgBodyData.ReadInt32();
                            l_strData = l_strData + l_intMSysObjDataType.ToString() + ",";
                            #region l_intType
                            if (l_intMSysObjTypeID == 1)
                            {
                                // For a table record the fourth fixed column is kept as the B+
                                // tree root page that ReadTable and getFolderItemCount traverse.
                                l_edbTable.m_i32RootPgNo = l_intMSysObjDataType;
                            }
                            if (l_intMSysObjTypeID == 2)
                            {
                                // Both the type name from GetDatatype and the raw type number are
                                // kept on the column.
                                l_clm.m_strColType = GetDatatype(l_intMSysObjDataType);
                                l_clm.m_intTypeId = l_intMSysObjDataType;
                            }
                            break;
                        #endregion
                        case 5:
                            l_intMSysObjLength = l_brdPgBodyData.ReadInt32();

                            l_strData = l_strData + l_intMSysObjLength.ToString() + ",";
                            #region l_intType
                            if (l_intMSysObjTypeID == 2)
                                l_clm.m_i32Length = l_intMSysObjLength;
                            break;
                        #endregion
                        case 6:
                            l_intMSysObjCodePage = l_brdPgBodyData.ReadInt32();
                            l_strData = l_strData + l_intMSysObjCodePage.ToString() + ",";
                            #region l_intType
                            // The sixth fixed column, held in l_intMSysObjCodePage, is stored as
                            // the column's m_i32Flag.
                            if (l_intMSysObjTypeID == 2)
                                l_clm.m_i32Flag = l_intMSysObjCodePage;
                            break;
                        #endregion
                        case 7:
                            l_intMSysObjLCID = l_brdPgBodyData.ReadInt32();
                            l_strData = l_strData + l_intMSysObjLCID.ToString() + ",";
                            #region l_intType
                            if (l_intMSysObjTypeID == 2)
                                l_clm.m_intLocale = l_intMSysObjLCID;
                            break;
                        #endregion
                        case 8:
                            l_bytMSysObjFlg = l_brdPgBodyData.ReadByte();
                            l_strData = l_strData + l_bytMSysObjFlg.ToString() + ",";
                            break;
                        case 9:
                            l_shtMSysObjLCID1 = l_brdPgBodyData.ReadInt16();
                            l_strData = l_strData + l_shtMSysObjLCID1.ToString() + ",";
                            break;
                        case 10:
                            l_intMSysObjLCID2 = l_brdPgBodyData.ReadInt32();
                            l_strData = l_strData + l_intMSysObjLCID2.ToString() + ",";
                            break;
                        default:
                            break;

                    }
                }
                // Missing fixed columns still add one comma each, so the text always has ten
                // separators before the name.
                for (; l_intColIndex <= 10; l_intColIndex++)
                {
                    l_strData = l_strData + ",";
                }

                // There is one name slot and one size slot per variable-size entry. A negative
                // count makes the allocation throw, which ends in a false return.
                String[] fieldName = new string[(int)bFixSize];
                UInt16[] fieldSize = new UInt16[(int)bFixSize];
                UInt16 lengthCtr;
                UInt16 lengthCtr1 = 0;
                System.Text.ASCIIEncoding l_encoding = new System.Text.ASCIIEncoding();

                // The variable-size table starts after the prefix, the key and offstVarSize bytes
                // of fixed data.
                l_brdPgBodyData.BaseStream.Seek(p_intRecOffset + l_i16TagOffSet + offstVarSize, SeekOrigin.Begin);

                for (Int32 i = 0; i < bFixSize; i++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    // Each entry is a running end offset, and a size is its difference from the
                    // previous non-empty entry. Entries with bit 0x8000 set are empty: they keep
                    // size 0 and do not move the running offset. For example, entries 8, 0x8008
                    // and 20 give sizes 8, 0 and 12.
                    lengthCtr = l_brdPgBodyData.ReadUInt16();
                    if ((UInt16)(lengthCtr & 0x8000) != 0x8000)
                    {
                        if (i != 0)
                            fieldSize[i] = (UInt16)(lengthCtr - lengthCtr1);
                        else
                            fieldSize[i] = lengthCtr;
                        lengthCtr1 = lengthCtr;
                    }
                }

                UnicodeEncoding encoding = new UnicodeEncoding();

                for (Int32 i = 0; i < bFixSize; i++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    // The variable data follows the size table directly, so fields are read back
                    // to back using those sizes.
                    l_fldData = l_brdPgBodyData.ReadBytes((Int32)fieldSize[i]);
                    // For a column record the fourth variable field, later kept as the default
                    // value, is decoded as little-endian UTF-16. Every other field is read as
                    // ASCII.
                    if ((l_intMSysObjTypeID == 2) && (i == 3))
                    {
                        fieldName[i] = encoding.GetString(l_fldData);
                    }
                    else
                    {
                        fieldName[i] = l_encoding.GetString(l_fldData);
                    }
                }
                l_strData = l_strData + fieldName[0];
                if (l_intMSysObjTypeID == 1)
                {
                    // The first variable field is the table name and the third, when present, is
                    // its template table name. m_hshTabNameMap maps the name to the table id, and
                    // a repeated name replaces the earlier id.
                    l_edbTable.m_strTableName = fieldName[0];
                    if (bFixSize >= 3)
                    {
                        l_edbTable.m_strTemplateTabName = fieldName[2];
                    }
                    m_appVariables.m_hshTabNameMap[l_edbTable.m_strTableName] = l_edbTable.m_i32TableId;
                }
                else if (l_intMSysObjTypeID == 2)
                {
                    l_clm.m_strColName = fieldName[0];
                    if (bFixSize >= 4)
                    {
                        l_clm.m_strDefualt = fieldName[3];
                    }
                    // columnId
                    if ((l_intMSysObjColumnID >= 256) &&
                        (l_intMSysObjColumnID <= 65535))
                    {
                        // Ids from 256 to 65535 mark tagged columns and ids from 128 to 255,
                        // tested below, mark variable ones. Any other id is neither and is filed
                        // only in the general lists.
                        l_clm.m_blIsTagged = true;
                    }
                    else if ((l_intMSysObjColumnID >= 128) &&
                        (l_intMSysObjColumnID <= 255))
                    {
                        l_clm.m_blIsVariable = true;
                    }

                    // The loop runs at most twice. When the owning table is not yet in the map, it
                    // is created with empty collections and the lookup repeats.
                    while (true)
                    {
                        if (m_appVariables.m_hshEDBTable.Contains(l_intMSysObjTableID))
                        {
                            EdbTable l_tmpEdbtable = (EdbTable)m_appVariables.m_hshEDBTable[l_intMSysObjTableID];
                            // m_arlColIdx holds each id once and is re-sorted after each insert so
                            // ids stay ascending. m_arlColumns appends the column every time,
                            // while m_hshAllColumns replaces any earlier column with the same id.
                            if (!l_tmpEdbtable.m_arlColIdx.Contains(l_intMSysObjColumnID))
                            {
                                l_tmpEdbtable.m_arlColIdx.Add(l_intMSysObjColumnID);
                                //sort
                                l_tmpEdbtable.m_arlColIdx.Sort();
                            }

                            l_tmpEdbtable.m_arlColumns.Add(l_clm);
                            l_tmpEdbtable.m_hshAllColumns[l_intMSysObjColumnID] = l_clm;

                            // Variable columns also go to the variable lists, with the id list
                            // again kept unique and sorted. An exception here is logged and the
                            // column counts still advance.
                            if (l_clm.m_blIsVariable)
                            {
                                try
                                {
                                    l_tmpEdbtable.m_arlVarColumns.Add(l_clm);
                                    l_tmpEdbtable.m_hshVarColumns[l_intMSysObjColumnID] = l_clm;
                                    if (!l_tmpEdbtable.m_arlVarColIdx.Contains(l_intMSysObjColumnID))
                                    {
                                        l_tmpEdbtable.m_arlVarColIdx.Add(l_intMSysObjColumnID);
                                        //sort
                                        l_tmpEdbtable.m_arlVarColIdx.Sort();
                                    }

                                    l_tmpEdbtable.m_i32VarColCnt++;
                                }
                                catch (Exception exc)
                                {
                                    ObjectHolder.m_objLogFile.Info(exc.Message);
                                    ObjectHolder.m_objLogFile.Info(exc.StackTrace);
                                }
                            }
                            else if (l_clm.m_blIsTagged)
                            {
                                try
                                {
                                    // Hashtable.Add throws on a repeated tagged id. The record
                                    // then returns false before the tagged and total counts are
                                    // increased.
                                    l_tmpEdbtable.m_hshTaggedColumns.Add(l_intMSysObjColumnID, l_clm);
                                }
                                catch
                                {
                                    return l_boolValue;
                                }
                                l_tmpEdbtable.m_i32TagColCnt++;
                            }
                            // m_intColCnt goes up once for each column record filed under the
                            // table, whatever its kind.
                            l_tmpEdbtable.m_intColCnt++;
                            break;
                        }
                        else
                        {
                            l_edbTable = new EdbTable(m_appVariables);

                            l_edbTable.m_i32TableId = l_intMSysObjTableID;
                            l_edbTable.m_arlColumns = new ArrayList();
                            l_edbTable.m_arlVarColumns = new ArrayList();
                            l_edbTable.m_arlColIdx = new ArrayList();
                            l_edbTable.m_arlVarColIdx = new ArrayList();

                            l_edbTable.m_hshTaggedColumns = new Hashtable();
                            l_edbTable.m_hshAllColumns = new Hashtable();
                            l_edbTable.m_hshVarColumns = new Hashtable();

                            m_appVariables.m_hshEDBTable.Add(l_edbTable.m_i32TableId, l_edbTable);
                        }
                    }
                }
                else if (l_intMSysObjTypeID == 4)
                {
                    // Type 4 records store their fourth and third fixed columns as the table's
                    // long-value root and id. The table is created first if needed, the same way
                    // as for columns.
                    while (true)
                    {
                        if (m_appVariables.m_hshEDBTable.Contains(l_intMSysObjTableID))
                        {
                            EdbTable l_tmpEdbtable = (EdbTable)m_appVariables.m_hshEDBTable[l_intMSysObjTableID];
                            l_tmpEdbtable.m_i32LongValueRoot = l_intMSysObjDataType;
                            l_tmpEdbtable.m_i32LongValueId = l_intMSysObjColumnID;
                            break;
                        }
                        else
                        {
                            l_edbTable = new EdbTable(m_appVariables);

                            l_edbTable.m_i32TableId = l_intMSysObjTableID;
                            l_edbTable.m_arlColumns = new ArrayList();
                            l_edbTable.m_arlVarColumns = new ArrayList();
                            l_edbTable.m_arlColIdx = new ArrayList();
                            l_edbTable.m_arlVarColIdx = new ArrayList();
                            l_edbTable.m_hshTaggedColumns = new Hashtable();
                            l_edbTable.m_hshAllColumns = new Hashtable();
                            l_edbTable.m_hshVarColumns = new Hashtable();
                            m_appVariables.m_hshEDBTable.Add(l_edbTable.m_i32TableId, l_edbTable);
                        }
                    }
                }
                l_boolValue = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                // The readers are closed on every path, including the early returns. The empty
                // catch above means parse failures leave no log entry and show only as false.
                if (l_brdPgBodyData != null)
                {
                    l_brdPgBodyData.Close();
                    l_brdPgBodyData = null;
                }
                if (l_stmPgStrm != null)
                {
                    l_stmPgStrm.Close();
                    l_stmPgStrm = null;
                }
                l_fldData = null;
            }
            return l_boolValue;
        }


        /// <summary>
        /// Maps a stored column type number from 0 to 17 to its JET_coltyp name, and gives an empty
        /// string for any other number. GetMSysObjectRecord uses it for column records and keeps
        /// the number alongside in m_intTypeId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string GetDatatype(Int32 p_i32TypeId)
        {

            switch (p_i32TypeId)
            {
                case 0:
                    return "JET_coltypNil";
                case 1:
                    return "JET_coltypBit"; //One byte bit field
                case 2:
                    return "JET_coltypUnsignedByte";
                case 3:
                    return "JET_coltypShort"; //16 bit signed integer
                case 4:
                    return "JET_coltypLong"; //32 bit signed integer
                case 5:
                    return "JET_coltypCurrency"; //64 bit signed integer scaled to store four decimal places
                case 6:
                    return "JET_coltypIEEESingle"; //IEEE single precision
                case 7:
                    return "JET_coltypIEEEDouble"; //IEEE double precision
                case 8:
                    return "JET_coltypDateTime"; //Eight byte date-time value
                case 9:
                    return "JET_coltypBinary"; //Binary and non-ascii string data  
                case 10:
                    return "JET_coltypText"; // Text and ascii string data 
                case 11:
                    return "JET_coltypLongBinary"; //Binary data long
                case 12:
                    return "JET_coltypLongText"; //Text and ascii data long 
                case 13:
                    return "JET_coltypSLV";
                case 14:
                    return "JET_coltypUnsignedLong"; //four byte unsigned long value
                case 15:
                    return "JET_coltypLongLong"; //Eight byte long value
                case 16:
                    return "JET_coltypGUID";
                case 17:
                    return "JET_coltypUnsignedShort"; //2 byte unsigned short value
                default:
                    return "";
            }

        }
        #endregion
    }
}
