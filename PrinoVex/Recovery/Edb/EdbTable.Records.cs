/*
 * Decodes database records into per-column string values and passes them to CreatePublicObject.
 * GetTableRecord parses a record out of a page body, and GetLogRecord parses one from a reader
 * over log data and returns the message item that is built. Both follow the same path: an optional
 * swap to a template table's column layout, variable and tagged column extraction through helper
 * calls, a sequential fixed-column pass that rewinds to just after the column-count prefix, and,
 * for templated tables, a second pass over the table's own columns. ReadRecordScatterdData and
 * ValidateScatteredDataPositions find a record's bytes in a log file by searching for a key and
 * checking the marker layout around each hit, and they cache the first valid position in the
 * LogRecordParams. The decoding and search loops poll m_appVariables.isStopEventRaised, and the
 * four larger methods log exceptions instead of rethrowing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;

using EdbEngine;
using TORTEZA.DalvoNix;
using EdbLogReader;
namespace PrinoVex.Recovery.Edb
{
    internal partial class EdbTable
    {
        #region Methods

        /// <summary>
        /// Decodes the record at p_intRecOffset (p_i16Size bytes) in the page body and hands its
        /// column values, with an EdbMessageOffset locating it, to CreatePublicObject. On 16K and
        /// 32K pages p_i16TagFlg is overwritten from the record's first two bytes, and the caller
        /// sees that change through the ref. Returns true only when CreatePublicObject is reached
        /// and returns. Any exception, including a short read or a bad GUID length, is logged and
        /// yields false.
        /// </summary>
        private bool GetTableRecord( ref EdbPage objEdbPg, ref short p_intRecOffset, ref short p_i16TagFlg, ref short p_i16Size, ref string p_strType, int p_pgNo)
        {
            // Set only after CreatePublicObject returns, so an exception anywhere in the try
            // leaves it false.
            bool m_blRecordFetched = false;
            bool isMailbox2013 = false;
            EdbColumn objEdbCol = null;
            byte[] m_arrPageBody = objEdbPg.pageBody;

            byte[] recordData = null;
            int currPos = 0;
            int m_intPos;
            // Reader over the whole page, used only to cut the record's bytes out. All later
            // parsing works on the record copy, so positions there count from the record start.
            Stream m_objStrm1 = new MemoryStream(objEdbPg.pageBody);
            Stream auxStm = null;
            BinaryReader m_objBinReader1 = new BinaryReader(m_objStrm1);
            BinaryReader auxStmBinRdr = null;
            string RecordValues = null;
            string[] arrColumnValues = null;
            string[] aMVColumnValues = null;
            // htTaggedColsAllTables is created only for templated tables. The second pass at the
            // end reads it, and it is filled only through the ref passed to GetTaggedColumnValues.
            Hashtable htTaggedColumns = null, htTaggedColsAllTables = null;
            ArrayList arTblColNames = new ArrayList();
            ArrayList arMVColFilter = new ArrayList();
            ArrayList arlColumnData = new ArrayList();
            // Stream position just past the four bytes that hold bOffsetFirstTVCol, the
            // variable-column count and numOfMultivalue. The fixed-column pass rewinds here after
            // the variable and tagged helpers have moved the reader.
            long posBeforeMVLen;
            EdbTable objTempEdbTable = null;
            EdbTable objMyTble = null;
            EdbTable objEdbTable = null;
            Dictionary<string, ArrayList> propColumn = new Dictionary<string, ArrayList>();
            // Offset from the record start that is handed to GetVariableColumnValues. With no
            // variable columns, it also locates the tagged data together with numOfMultivalue.
            int varColStartOffset = 0;
            short headerSize = 0;
            byte[] key = null;
            byte bOffsetFirstTVCol = 0;
            ushort bNumOfVaribleCols = 0;
            ushort numOfMultivalue = 0;

            try
            {
                // objMyTble always stays this table. objEdbTable switches to the template table
                // below when one is named, so the column layout used for decoding can differ from
                // the table that owns the result.
                objMyTble = objEdbTable = this;
                // A non-empty 2013 mailbox id turns off variable and tagged extraction further
                // down. In that case tagged columns all become "Null" and variable-length columns
                // with order 128 or above also get "Null".
                if (!string.IsNullOrEmpty(strMailboxIdFor2013))
                    isMailbox2013 = true;
                if (m_strTemplateTabName != null)
                {

                    // A template name with no entry in the table-name map ends decoding early and
                    // returns false, before any bytes are read.
                    if (!m_appVariables.m_hshTabNameMap.Contains(m_strTemplateTabName))
                        return m_blRecordFetched;
                    htTaggedColsAllTables = new Hashtable();
                    int tabID = (int)m_appVariables.m_hshTabNameMap[m_strTemplateTabName];
                    objEdbTable = objTempEdbTable = (EdbTable)m_appVariables.m_hshEDBTable[tabID];
                }
                //Position the curr reader at the beginning of the record
                m_objBinReader1.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                //Read the record data into local buffer
                recordData = m_objBinReader1.ReadBytes(p_i16Size);
                // Second reader over just the record bytes. ReadBytes returns fewer bytes if the
                // record runs past the page end, and later reads would then throw and be logged.
                auxStm = new MemoryStream(recordData);
                auxStmBinRdr = new BinaryReader(auxStm);
                // On large pages the tag flag is taken from the record's first 16-bit word instead
                // of the caller's value. The stream then steps back two bytes, so the header parse
                // below starts at the record start again.
                if (m_appVariables.m_intPageSize == 32768 || m_appVariables.m_intPageSize == 16384)
                {
                    ushort testtag = auxStmBinRdr.ReadUInt16();
                    p_i16TagFlg = (short)GetPageTagFlag(ref testtag);
                    auxStmBinRdr.BaseStream.Position = auxStmBinRdr.BaseStream.Position - 2;
                }

                //Does the record contain Record Header ? If Yes take care of it
                if ((p_i16TagFlg & 4) == 4)
                    /*
                     *  1st 1 or 2 bytes as Size of record.
                        If Record Header is available then, 
                        + last 13 bits as Common Key size
                        + first  3 bits as FHeaderPresent, FInternalUse, FHidden 
                    */
                    headerSize = (short)((auxStmBinRdr.ReadInt16()) & 0x1FFF);

                // The next 16-bit word holds the key length in its low 13 bits. For example, a raw
                // word of 0x2005 gives a key length of 5, and those five key bytes are skipped
                // before the column header.
                currPos = m_intPos = auxStmBinRdr.ReadInt16();
                m_intPos &= 0x1FFF;
                if(m_intPos < 0)
                    throw new EdbException(0xE0000004, "Invalid key-size value in record");
                key = auxStmBinRdr.ReadBytes(m_intPos);

                // Columns with an order from 1 to 127 that is greater than this byte are treated
                // as not stored in the record and get their default value in the column loop.
                bOffsetFirstTVCol = auxStmBinRdr.ReadByte();
                byte byte2 = auxStmBinRdr.ReadByte();
                // The stored byte is biased. A value of 130 gives (130 + 1) - 128 = 3 variable
                // columns, and 127 gives 0.
                bNumOfVaribleCols = (ushort)((byte2 + 1) - 128);
                numOfMultivalue = auxStmBinRdr.ReadUInt16();

                // The prefix is two bytes longer when a record header word precedes the key-length
                // word. With a 5-byte key, the offset is 9 with a header and 7 without.
                if ((p_i16TagFlg & 4) == 4)
                    varColStartOffset = 4 + m_intPos;
                else
                    varColStartOffset = 2 + m_intPos;
                // Recorded before the helpers run. They move the shared reader, and the
                // fixed-column pass has to read from right here.
                posBeforeMVLen = auxStmBinRdr.BaseStream.Position;
                if(!isMailbox2013)
                {
                    if (bNumOfVaribleCols > 0)
                    {
                        aMVColumnValues = GetVariableColumnValues(ref auxStmBinRdr, ref objEdbTable, ref varColStartOffset, ref numOfMultivalue, ref bNumOfVaribleCols);
                    }
                    // With no variable columns the tagged data is taken to start numOfMultivalue
                    // bytes after varColStartOffset. For example, 7 + 12 puts the reader at record
                    // byte 19. Otherwise the helper has already left the reader at the end of the
                    // variable data.
                    if (bNumOfVaribleCols <= 0)
                    {
                        currPos = varColStartOffset + numOfMultivalue;
                        auxStmBinRdr.BaseStream.Position = (long)currPos;
                    }
                    else
                    {
                        currPos = (int)auxStmBinRdr.BaseStream.Position;
                    }
                    // Tagged columns are parsed only if bytes remain in the record. If none
                    // remain, htTaggedColumns stays null and every tagged column becomes "Null".
                    if (currPos < p_i16Size)
                    {
                        htTaggedColumns = GetTaggedColumnValues(ref auxStmBinRdr, ref objEdbTable, ref htTaggedColsAllTables, ref p_i16Size);
                    }
                }

                arrColumnValues = new string[objEdbTable.m_intColCnt];
                // Rewinds to the start of the fixed data, since each fixed column below is read in
                // sequence from this point.
                auxStmBinRdr.BaseStream.Seek(posBeforeMVLen, SeekOrigin.Begin);

                int iMVColNo = 0;
                //for taking care of Fixed&Variable Columns
                for (int i = 0; i < objEdbTable.m_hshAllColumns.Count; i++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    objEdbCol = (EdbColumn)(objEdbTable.m_hshAllColumns[objEdbTable.m_arlColIdx[i]]);
                    // Tagged columns read nothing from the stream. Their value comes from the map
                    // keyed by column order, or "Null" when no tagged data was parsed, or the
                    // column default when the record lacks that tag.
                    if (objEdbCol.m_blIsTagged)//When CheckTagged works
                    {
                        if(htTaggedColumns == null)
                        {
                            arrColumnValues[i] = "Null";
                        }
                        else if (htTaggedColumns.Contains(objEdbCol.m_i32ColOrder))
                        {
                            arrColumnValues[i] = htTaggedColumns[objEdbCol.m_i32ColOrder].ToString();

                        }
                        else //When Tagged doesn't works
                        {
                            arrColumnValues[i] = objEdbCol.m_strDefualt;
                        }
                    }
                    else
                    {
                        // A fixed column with an order above bOffsetFirstTVCol is not present in
                        // this record, so it takes the default value and its bytes are not
                        // consumed. Example: with bOffsetFirstTVCol = 4, column 6 gets its
                        // default.
                        if (objEdbCol.m_i32ColOrder >= 1 && objEdbCol.m_i32ColOrder < 128 && objEdbCol.m_i32ColOrder > bOffsetFirstTVCol)
                        {
                            arrColumnValues[i] = objEdbCol.m_strDefualt;
                        }
                        else
                        {

                            // Each case consumes exactly its type's width. A type string that
                            // matches no case reads nothing and leaves the value null, and every
                            // column after it is still read from the unchanged position.
                            switch (objEdbCol.m_strColType)
                            {
                                case "JET_coltypBit":
                                    byte first_char = auxStmBinRdr.ReadByte();
                                    if (first_char == 0)
                                    {
                                        arrColumnValues[i] = "false";
                                    }
                                    else
                                    {
                                        arrColumnValues[i] = "true";
                                    }
                                    break;
                                case "JET_coltypUnsignedByte":
                                    byte uByte = auxStmBinRdr.ReadByte();
                                    arrColumnValues[i] = uByte.ToString();
                                    break;
                                case "JET_coltypShort":
                                    short sho = auxStmBinRdr.ReadInt16();
                                    arrColumnValues[i] = sho.ToString();

                                    break;
                                case "JET_coltypLong":
                                    int lo = auxStmBinRdr.ReadInt32();
                                    arrColumnValues[i] = lo.ToString();

                                    break;
                                case "JET_coltypCurrency":
                                    long lon = auxStmBinRdr.ReadInt64();
                                    arrColumnValues[i] = lon.ToString();

                                    break;
                                case "JET_coltypIEEESingle":
                                    float fl = auxStmBinRdr.ReadSingle();
                                    arrColumnValues[i] = fl.ToString();

                                    break;
                                case "JET_coltypIEEEDouble":
                                    double dou = auxStmBinRdr.ReadDouble();
                                    arrColumnValues[i] = dou.ToString();

                                    break;
                                // FromFileTime throws for negative or out-of-range values. The
                                // inner catch swallows that, and the column keeps a null value
                                // while its eight bytes stay consumed.
                                case "JET_coltypDateTime":
                                    long ffTime = auxStmBinRdr.ReadInt64();
                                    try
                                    {
                                        DateTime dt = DateTime.FromFileTime(ffTime);
                                        arrColumnValues[i] = dt.ToString();
                                    }
                                    catch (Exception )
                                    {
                                    }
                                    break;
                                case "JET_coltypUnsignedLong":
                                    uint ul = auxStmBinRdr.ReadUInt32();
                                    arrColumnValues[i] = ul.ToString();

                                    break;
                                case "JET_coltypLongLong":
                                    long lol = auxStmBinRdr.ReadInt64();
                                    arrColumnValues[i] = lol.ToString();

                                    break;
                                // The Guid constructor needs exactly 16 bytes. Any other
                                // m_i32Length, or a short read, throws to the outer catch, and the
                                // whole record is dropped.
                                case "JET_coltypGUID":
                                    byte[] bGUID = auxStmBinRdr.ReadBytes(objEdbCol.m_i32Length);
                                    Guid guid = new Guid(bGUID);
                                    arrColumnValues[i] = guid.ToString();

                                    break;
                                case "JET_coltypUnsignedShort":
                                    ushort uShort = auxStmBinRdr.ReadUInt16();
                                    arrColumnValues[i] = uShort.ToString();

                                    break;
                                case "JET_coltypBinary":
                                case "JET_coltypText":
                                case "JET_coltypLongBinary":
                                case "JET_coltypLongText":
                                case "JET_coltypSLV":
                                    // Orders below 128 are stored inline with the fixed data at
                                    // the column's declared length. Higher orders come from the
                                    // array filled by GetVariableColumnValues.
                                    if (objEdbCol.m_i32ColOrder < 128)
                                    {
                                        // Binary kinds are kept as uppercase hex without
                                        // separators, so 0x0A 0xFF becomes "0AFF".
                                        if (objEdbCol.m_strColType == "JET_coltypLongBinary" || objEdbCol.m_strColType == "JET_coltypBinary" || objEdbCol.m_strColType == "JET_coltypSLV")//Don't remove this. It will send the bytes Don't make it string
                                        {
                                            byte[] bln = auxStmBinRdr.ReadBytes(objEdbCol.m_i32Length);

                                            {
                                                arrColumnValues[i] = BitConverter.ToString(bln).Replace("-", "");
                                            }

                                        }
                                        else
                                        {
                                            // Inline text is skipped by its length so later fixed
                                            // columns stay aligned. Its value stays null.
                                            auxStmBinRdr.BaseStream.Position += objEdbCol.m_i32Length;
                                        }
                                    }
                                    else
                                    {
                                        // Variable columns use the helper's values in the order
                                        // they are met, one slot each. Once the count
                                        // bNumOfVaribleCols is used up, or no array exists, the
                                        // value is "Null".
                                        if (aMVColumnValues != null && iMVColNo < bNumOfVaribleCols)
                                        {
                                            arrColumnValues[i] = aMVColumnValues[iMVColNo];
                                            iMVColNo++;
                                        }
                                        else
                                            arrColumnValues[i] = "Null";
                                    }
                                    break;
                            }
                        }
                    }

                    

                    // Only the first value per column name is kept. A later column with the same
                    // name in this pass is ignored here, though the template pass below can still
                    // append to it.
                    if (!propColumn.ContainsKey(objEdbCol.m_strColName))
                    {
                        {
                            ArrayList arrList = new ArrayList();
                            if (!string.IsNullOrEmpty(arrColumnValues[i]) && arrColumnValues[i].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                arrList.Add(htTaggedColumns[objEdbCol.m_i32ColOrder]);
                            else
                                arrList.Add(arrColumnValues[i]);
                            propColumn.Add(objEdbCol.m_strColName, arrList);
                        }
                    }
                }

                // A templated table reads its own columns as well. Each value comes from
                // htTaggedColsAllTables, or from the column default, and is appended after any
                // value the template pass stored under the same name.
                if (objMyTble.m_strTemplateTabName != null)
                {
                    string strVal = "";
                    RecordValues = RecordValues + ",";
                    for (int i = 0; i < objMyTble.m_hshAllColumns.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        objEdbCol = (EdbColumn)(objMyTble.m_hshAllColumns[objMyTble.m_arlColIdx[i]]);

                        if (htTaggedColsAllTables.ContainsKey(objEdbCol.m_i32ColOrder))
                            strVal = htTaggedColsAllTables[objEdbCol.m_i32ColOrder].ToString();
                        else
                            strVal = objEdbCol.m_strDefualt;

                        RecordValues = RecordValues + strVal;

                        // In this pass, a name already present gets a second list entry instead of
                        // being skipped, so consumers may see two values for one column.
                        if (propColumn.ContainsKey(objEdbCol.m_strColName))
                        {
                            ArrayList arrList = propColumn[objEdbCol.m_strColName];
                            arrList.Add(strVal);
                            propColumn[objEdbCol.m_strColName] = arrList;
                        }
                        else
                        {
                            ArrayList arrList = new ArrayList();
                            arrList.Add(strVal);
                            propColumn.Add(objEdbCol.m_strColName, arrList);
                        }
                        if (i != objMyTble.m_arlColumns.Count - 1)
                            RecordValues = RecordValues + ",";
                    }
                }

                // Carries the page number, offset, flag (updated on large pages), size and type,
                // so the created object can be tied back to where its record lies.
                EdbEngine.EdbMessageOffset EdbMesgOffset = new EdbMessageOffset(p_pgNo, p_intRecOffset, p_i16TagFlg, p_i16Size, p_strType, m_strTableName);
                CreatePublicObject(ref objMyTble, ref propColumn, ref p_strType, EdbMesgOffset);
                // CreatePublicObject runs even if the stop flag cut the column loops short, so a
                // partial propColumn can be passed on.
                m_blRecordFetched = true;

            }
            catch (EdbException ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            catch (Exception e)
            {
           
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                m_arrPageBody = null;
                recordData = null;
                key = null;
                if (m_objStrm1 != null)
                {
                    m_objStrm1.Close();
                    m_objStrm1 = null;
                }
                if (m_objBinReader1 != null)
                {
                    m_objBinReader1.Close();
                    m_objBinReader1 = null;
                }
                if (auxStm != null)
                {
                    auxStm.Close();
                    auxStm = null;
                }
                if (auxStmBinRdr != null)
                {
                    auxStmBinRdr.Close();
                    auxStmBinRdr = null;
                }
            }
            return m_blRecordFetched;

        }

        /// <summary>
        /// Log-side counterpart of GetTableRecord. The reader must already sit on the record's
        /// column-count prefix, because no record header or key is parsed here. Returns the item
        /// built by CreatePublicObject. It returns null on stop, on a missing template mapping, on
        /// any logged exception, or when the record is only attached to a matching DataTable row.
        /// The finally block closes p_bReadRecordData, so the caller cannot read from it
        /// afterwards.
        /// </summary>
        internal GenericMessageItem GetLogRecord(BinaryReader p_bReadRecordData, LogRecordParams p_objLogRecordParams, DataTable p_objDataTb, bool IsProcessDt)
        {
            bool m_blRecordFetched = false;
            bool isMailbox2013 = false;
            string strMessageclass = string.Empty;
            EdbColumn objEdbCol = null;
            GenericMessageItem objGenericMsgItem = null;
            byte[] m_arrPageBody = null;

            int currPos = 0;
            Stream m_objStrm1 = null;
            BinaryReader m_objBinReader1 = null;
            string RecordValues = null;
            string[] arrColumnValues = null;
            string[] aMVColumnValues = null;
            Hashtable htTaggedColumns = null, htTaggedColsAllTables = null;
            ArrayList arTblColNames = new ArrayList();
            ArrayList arMVColFilter = new ArrayList();
            ArrayList arlColumnData = new ArrayList();
            long posBeforeMVLen;
            EdbTable objTempEdbTable = null;
            EdbTable objMyTble = null;
            EdbTable objEdbTable = null;
            Dictionary<string, ArrayList> propColumn = new Dictionary<string, ArrayList>();

            int varColStartOffset = 0;
            short headerSize = 0;
            byte[] key = null;
            byte bOffsetFirstTVCol = 0;
            ushort bNumOfVaribleCols = 0;
            ushort numOfMultivalue = 0;
            try
            {
                // A stop request returns null before anything is read, and the finally block still
                // closes the caller's reader.
                if (m_appVariables.isStopEventRaised)
                    return null;

                objMyTble = objEdbTable = this;
                if (!string.IsNullOrEmpty(strMailboxIdFor2013))
                    isMailbox2013 = true;
                // Same template substitution as the page path. Decoding uses the template's layout
                // while the table's own columns are filled later from htTaggedColsAllTables.
                if (m_strTemplateTabName != null)
                {
                    if (!m_appVariables.m_hshTabNameMap.Contains(m_strTemplateTabName))
                        return objGenericMsgItem;
                    htTaggedColsAllTables = new Hashtable();
                    int tabID = (int)m_appVariables.m_hshTabNameMap[m_strTemplateTabName];
                    objEdbTable = objTempEdbTable = (EdbTable)m_appVariables.m_hshEDBTable[tabID];
                }
                //Position the curr reader at the beginning of the record
                m_objBinReader1 = p_bReadRecordData;
                // The first byte read here is the fixed-column bound. This depends on the caller's
                // reader already being past any header and key bytes.
                bOffsetFirstTVCol = m_objBinReader1.ReadByte();
                byte bNumberVariableTagged = m_objBinReader1.ReadByte();
                bNumOfVaribleCols = (ushort)((bNumberVariableTagged + 1) - 128);
                numOfMultivalue = m_objBinReader1.ReadUInt16();
                // headerSize is never assigned in this method and stays zero. With no variable
                // columns, the reader therefore jumps to stream offset numOfMultivalue.
                varColStartOffset = headerSize;
                posBeforeMVLen = m_objBinReader1.BaseStream.Position;
                if (!isMailbox2013)
                {
                    if (bNumOfVaribleCols > 0)
                    {
                        aMVColumnValues = GetVariableColumnValues(ref m_objBinReader1, ref objEdbTable, ref varColStartOffset, ref numOfMultivalue, ref bNumOfVaribleCols);
                    }

                    if (bNumOfVaribleCols <= 0)
                    {
                        currPos = varColStartOffset + numOfMultivalue;
                        m_objBinReader1.BaseStream.Position = (long)currPos;
                    }
                    else
                    {
                        currPos = (int)m_objBinReader1.BaseStream.Position;
                    }
                    // The tagged area is parsed only if the current position is short of the
                    // record size stored in the log parameters.
                    if (currPos < p_objLogRecordParams.RecordSize)
                    {
                        htTaggedColumns = GetTaggedLogColumnValues(ref m_objBinReader1, ref objEdbTable, ref htTaggedColsAllTables, ref p_objLogRecordParams.RecordSize, p_objLogRecordParams);
                        // After the tagged helper runs, the shared hashtable instance is cleared.
                        // The reader is then pointed back at the caller's reader, because the
                        // helper takes it by ref and may replace it.
                        EdbLogCommon.HashtableInstance = null;
                        m_objBinReader1 = p_bReadRecordData;
                    }
                }
                // The fixed, variable and tagged assembly that follows repeats GetTableRecord step
                // for step. The two copies must change together to decode the same layout the same
                // way.
                arrColumnValues = new string[objEdbTable.m_intColCnt];
                m_objBinReader1.BaseStream.Seek(posBeforeMVLen, SeekOrigin.Begin);
                int iMVColNo = 0;
                //for taking care of Fixed&Variable Columns
                for (int i = 0; i < objEdbTable.m_hshAllColumns.Count; i++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    objEdbCol = (EdbColumn)(objEdbTable.m_hshAllColumns[objEdbTable.m_arlColIdx[i]]);
                    if (objEdbCol.m_blIsTagged)//When CheckTagged works
                    {
                        if (htTaggedColumns == null)
                        {
                            arrColumnValues[i] = "Null";
                        }
                        else if (htTaggedColumns.Contains(objEdbCol.m_i32ColOrder))
                        {
                            arrColumnValues[i] = htTaggedColumns[objEdbCol.m_i32ColOrder].ToString();
                        }
                        else //When Tagged doesn't works
                        {
                            arrColumnValues[i] = objEdbCol.m_strDefualt;
                        }
                    }
                    else
                    {
                        if (objEdbCol.m_i32ColOrder >= 1 && objEdbCol.m_i32ColOrder < 128 && objEdbCol.m_i32ColOrder > bOffsetFirstTVCol)
                        {
                            arrColumnValues[i] = objEdbCol.m_strDefualt;
                        }
                        else
                        {

                            switch (objEdbCol.m_strColType)
                            {
                                case "JET_coltypBit":
                                    byte first_char = m_objBinReader1.ReadByte();
                                    if (first_char == 0)
                                    {
                                        arrColumnValues[i] = "false";
                                    }
                                    else
                                    {
                                        arrColumnValues[i] = "true";
                                    }
                                    break;
                                case "JET_coltypUnsignedByte":
                                    byte uByte = m_objBinReader1.ReadByte();
                                    arrColumnValues[i] = uByte.ToString();
                                    break;
                                case "JET_coltypShort":
                                    short sho = m_objBinReader1.ReadInt16();
                                    arrColumnValues[i] = sho.ToString();

                                    break;
                                case "JET_coltypLong":
                                    int lo = m_objBinReader1.ReadInt32();
                                    arrColumnValues[i] = lo.ToString();

                                    break;
                                case "JET_coltypCurrency":
                                    long lon = m_objBinReader1.ReadInt64();
                                    arrColumnValues[i] = lon.ToString();

                                    break;
                                case "JET_coltypIEEESingle":
                                    float fl = m_objBinReader1.ReadSingle();
                                    arrColumnValues[i] = fl.ToString();

                                    break;
                                case "JET_coltypIEEEDouble":
                                    double dou = m_objBinReader1.ReadDouble();
                                    arrColumnValues[i] = dou.ToString();

                                    break;
                                case "JET_coltypDateTime":
                                    long ffTime = m_objBinReader1.ReadInt64();
                                    try
                                    {
                                        DateTime dt = DateTime.FromFileTime(ffTime);
                                        arrColumnValues[i] = dt.ToString();
                                    }
                                    catch (Exception )
                                    {
                                    }
                                    break;
                                case "JET_coltypUnsignedLong":
                                    uint ul = m_objBinReader1.ReadUInt32();
                                    arrColumnValues[i] = ul.ToString();

                                    break;
                                case "JET_coltypLongLong":
                                    long lol = m_objBinReader1.ReadInt64();
                                    arrColumnValues[i] = lol.ToString();

                                    break;
                                case "JET_coltypGUID":
                                    byte[] bGUID = m_objBinReader1.ReadBytes(objEdbCol.m_i32Length);
                                    Guid guid = new Guid(bGUID);
                                    arrColumnValues[i] = guid.ToString();
                                    break;
                                case "JET_coltypUnsignedShort":
                                    ushort uShort = m_objBinReader1.ReadUInt16();
                                    arrColumnValues[i] = uShort.ToString();

                                    break;
                                case "JET_coltypBinary":
                                case "JET_coltypText":
                                case "JET_coltypLongBinary":
                                case "JET_coltypLongText":
                                case "JET_coltypSLV":
                                    if (objEdbCol.m_i32ColOrder < 128)
                                    {
                                        if (objEdbCol.m_strColType == "JET_coltypLongBinary" || objEdbCol.m_strColType == "JET_coltypBinary" || objEdbCol.m_strColType == "JET_coltypSLV")//Don't remove this. It will send the bytes Don't make it string
                                        {
                                            byte[] bln = m_objBinReader1.ReadBytes(objEdbCol.m_i32Length);
                                            arrColumnValues[i] = BitConverter.ToString(bln).Replace("-", "");
                                        }
                                        else
                                        {
                                            m_objBinReader1.BaseStream.Position += objEdbCol.m_i32Length;
                                        }
                                    }
                                    else
                                    {
                                        if (aMVColumnValues != null && iMVColNo < bNumOfVaribleCols)
                                        {
                                            arrColumnValues[i] = aMVColumnValues[iMVColNo];
                                            iMVColNo++;
                                        }
                                        else
                                            arrColumnValues[i] = "Null";
                                    }
                                    break;
                            }
                        }
                    }
                    // First value wins per column name, and the template pass below appends
                    // further values.
                    if (!propColumn.ContainsKey(objEdbCol.m_strColName))
                    {
                        {
                            ArrayList arrList = new ArrayList();
                            if (!string.IsNullOrEmpty(arrColumnValues[i]) && arrColumnValues[i].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                arrList.Add(htTaggedColumns[objEdbCol.m_i32ColOrder]);
                            else
                                arrList.Add(arrColumnValues[i]);
                            propColumn.Add(objEdbCol.m_strColName, arrList);
                        }
                    }
                }

                // Templated tables add their own columns' values from htTaggedColsAllTables,
                // falling back to defaults.
                if (objMyTble.m_strTemplateTabName != null)
                {
                    string strVal = "";
                    RecordValues = RecordValues + ",";
                    for (int i = 0; i < objMyTble.m_hshAllColumns.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        objEdbCol = (EdbColumn)(objMyTble.m_hshAllColumns[objMyTble.m_arlColIdx[i]]);

                        if (htTaggedColsAllTables.ContainsKey(objEdbCol.m_i32ColOrder))
                            strVal = htTaggedColsAllTables[objEdbCol.m_i32ColOrder].ToString();
                        else
                            strVal = objEdbCol.m_strDefualt;

                        RecordValues = RecordValues + strVal;

                        if (propColumn.ContainsKey(objEdbCol.m_strColName))
                        {
                            ArrayList arrList = propColumn[objEdbCol.m_strColName];
                            arrList.Add(strVal);
                            propColumn[objEdbCol.m_strColName] = arrList;
                        }
                        else
                        {
                            ArrayList arrList = new ArrayList();
                            arrList.Add(strVal);
                            propColumn.Add(objEdbCol.m_strColName, arrList);
                        }
                        if (i != objMyTble.m_arlColumns.Count - 1)
                            RecordValues = RecordValues + ",";
                    }
                }

                // Nothing earlier in the method assigns the class string, so the item is created
                // with "IPM.Note".
                if (string.IsNullOrEmpty(strMessageclass))
                    strMessageclass = "IPM.Note";

                // On 16K and 32K pages, when processing against a DataTable is requested, the
                // record's N67b0 value is looked up there. A matching row with no view parameters
                // is given this record's parameters, and no item is built for this record.
                if ((m_appVariables.m_intPageSize == 16384 || m_appVariables.m_intPageSize == 32768) && p_objDataTb != null && propColumn.ContainsKey("N67b0") && IsProcessDt)
                {
                    ArrayList arrList = propColumn["N67b0"];
                    string searchVal = Convert.ToString(arrList[0]);
                    if (p_objDataTb.Rows.Count > 0)
                    {
                        // Both values have single quotes doubled, so they stay inside the
                        // DataTable.Select string literals. Only the first matching row is used.
                        DataRow[] dr = p_objDataTb.Select("MailID ='" + EscapeFilterValue(searchVal) + "' AND MailboxID ='" + EscapeFilterValue(p_objLogRecordParams.MailBoxID) + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            LogRecordParams objLogRecord = dr[0]["RecordParam"] as LogRecordParams;
                            // Attaches these parameters only once. If the row already has view
                            // parameters, processing falls through and an item is created
                            // normally.
                            if (objLogRecord.ViewTableLogRecordParams == null)
                            {
                                objLogRecord.ViewTableLogRecordParams = p_objLogRecordParams;
                                dr[0]["RecordParam"] = objLogRecord;
                                // Returns null on purpose. The record is only linked to the
                                // existing row, and the finally block still closes the caller's
                                // reader.
                                return objGenericMsgItem;
                            }
                        }
                    }
                }


                // The item comes back through the out parameter. It stays null if
                // CreatePublicObject throws, and that exception is logged.
                CreatePublicObject(ref objMyTble, ref propColumn, ref strMessageclass, out objGenericMsgItem, p_objLogRecordParams);
                m_blRecordFetched = true;

            }
            catch (EdbException ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                m_arrPageBody = null;
                key = null;
                if (m_objStrm1 != null)
                {
                    m_objStrm1.Close();
                    m_objStrm1 = null;
                }
                if (m_objBinReader1 != null)
                {
                    m_objBinReader1.Close();
                    m_objBinReader1 = null;
                }
            }
            return objGenericMsgItem;

        }

        /// <summary>
        /// Prepares a value for a DataTable filter literal by doubling each single quote, so O'Neil
        /// becomes O''Neil. Convert.ToString turns null into an empty string.
        /// </summary>
        private static string EscapeFilterValue(object p_objValue)
        {
            return Convert.ToString(p_objValue).Replace("'", "''");
        }

        /// <summary>
        /// Finds a valid location of a record's scattered data in the log file and returns a reader
        /// positioned by CheckTaggedColumnsPresent. Returns null when no candidate validates, when
        /// stopped, or on a logged exception. The first successful position is stored in
        /// p_objLogRecordParams.ScatterdDataPosition, so later calls skip the search.
        /// </summary>
        private BinaryReader ReadRecordScatterdData(LogRecordParams p_objLogRecordParams)
        {
            byte[] scatteredDataKey = null;
            byte[] edbPageNumber = null;
            short msgRecordSize = 0;
            string filePath = string.Empty;
            int bytesToRead = 0;
            byte[] readBytes = null;
            List<int> indexPositions = null;
            BinaryReader objBinRedr = null;
            int ScatteredDataPosition = 0;
            try
            {
                scatteredDataKey = p_objLogRecordParams.ScatteredDataKey;
                edbPageNumber = p_objLogRecordParams.EdbPageNo;
                msgRecordSize = p_objLogRecordParams.RecordSize;
                filePath = p_objLogRecordParams.FilePath;
                // The read stops at absolute file offset 5242880. Starting at 1,000,000, it reads
                // 4,242,880 bytes.
                bytesToRead = 5242880 - p_objLogRecordParams.ScatteredDataSearchStartPostion;

                readBytes = EdbLogCommon.readData(filePath, p_objLogRecordParams.ScatteredDataSearchStartPostion, bytesToRead);

                // A zero position means nothing was cached yet. In that case every occurrence of
                // the key is tried in order until one passes validation.
                if (p_objLogRecordParams.ScatterdDataPosition == 0)
                {
                    // The stop flag's value at this moment is passed along. Hits are offsets into
                    // readBytes, not into the file.
                    indexPositions = BoyerMoore.LocatePos(readBytes, scatteredDataKey, m_appVariables.isStopEventRaised);
                    for (int i = 0; i < indexPositions.Count; i++)
                    {

                        if (!m_appVariables.isStopEventRaised)
                        {
                            // Converts a buffer offset into a file offset by adding the start of
                            // the read. A hit at 300 with a start of 1,000,000 becomes 1,000,300.
                            ScatteredDataPosition = indexPositions[i] + p_objLogRecordParams.ScatteredDataSearchStartPostion;
                            objBinRedr = ValidateScatteredDataPositions(ScatteredDataPosition, p_objLogRecordParams);
                            if (objBinRedr != null)
                            {
                                // Caches the first candidate that validates. Later candidates are
                                // not examined.
                                p_objLogRecordParams.ScatterdDataPosition = ScatteredDataPosition;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Rechecks a cached position without searching again. If it no longer
                    // validates, the method returns null and does not fall back to a search.
                    objBinRedr = ValidateScatteredDataPositions(p_objLogRecordParams.ScatterdDataPosition, p_objLogRecordParams);
                    if (objBinRedr != null)
                        return objBinRedr;
                }

            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Error(e1.Message);
                ObjectHolder.m_objLogFile.Error(e1.StackTrace);
            }
            return objBinRedr;
        }

        /// <summary>
        /// Checks whether ScatteredDataPosition begins a scattered-data block and, if so, reads the
        /// block's data through CheckTaggedColumnsPresent. A nonzero size and a nonzero sequence
        /// number are both required. Any failed check returns null, and exceptions are logged and
        /// also give null.
        /// </summary>
        private BinaryReader ValidateScatteredDataPositions(int ScatteredDataPosition, LogRecordParams p_objLogRecordParams)
        {
          
            string filePath = p_objLogRecordParams.FilePath;
            byte[] readNextBytes = null;
            int dataSize = 0, scatteredMarkerSequenceNo = 0;
            BinaryReader objBinRedr = null;
            int tempScatteredDataPosition = 0;
            try
            {
                // When stop is raised nothing is read and null is returned.
                if (!m_appVariables.isStopEventRaised)
                {
                    tempScatteredDataPosition = ScatteredDataPosition;
                    // The marker is expected 20 bytes after the candidate. For a candidate at
                    // 4000, the marker is read from 4020 to 4027, the size from 4028, the sequence
                    // number from 4030, two bytes at 4032 are skipped, and the data starts at
                    // 4034.
                    ScatteredDataPosition += 20;
                    readNextBytes = EdbLogCommon.readData(filePath, ScatteredDataPosition, 8);
                    ScatteredDataPosition += 8;
                    if (EdbLogCommon.Compare(readNextBytes, p_objLogRecordParams.MSGRecordMarker))
                    {
                        readNextBytes = EdbLogCommon.readData(filePath, ScatteredDataPosition, 2);
                        // A size of zero or below ends validation with null before any data is
                        // read.
                        dataSize = EdbLogCommon.ConvertHexToDecimalVal(readNextBytes);
                        ScatteredDataPosition += 2;
                        if (dataSize <= 0)
                            return objBinRedr;
                        readNextBytes = EdbLogCommon.readData(filePath, ScatteredDataPosition, 2);
                        scatteredMarkerSequenceNo = EdbLogCommon.ConvertHexToDecimalVal(readNextBytes);
                        ScatteredDataPosition += 2;
                        // The sequence number must be positive for the block to be accepted.
                        if (scatteredMarkerSequenceNo <= 0)
                            return objBinRedr;

                        ScatteredDataPosition += 2;

                        readNextBytes = EdbLogCommon.readData(filePath, ScatteredDataPosition, dataSize);
                        // Receives the block bytes plus their file position and path, and returns
                        // the reader that the callers use.
                        objBinRedr = CheckTaggedColumnsPresent(readNextBytes, dataSize, ScatteredDataPosition,filePath);
                    }
                    else // new scattered data implementation start
                    {
                        // When no marker sits at the fixed offset, the 512 bytes from the
                        // candidate are searched for the marker. Each hit is accepted only if the
                        // four bytes 32 before it match the record's page number.
                        readNextBytes = EdbLogCommon.readData(filePath, tempScatteredDataPosition, 512);
                        List<int> indexPositions = BoyerMoore.LocatePos(readNextBytes, p_objLogRecordParams.MSGRecordMarker, m_appVariables.isStopEventRaised);
                        foreach (int indexOf in indexPositions)
                        {
                            if (!m_appVariables.isStopEventRaised)
                            {
                                int readScatterdPosition = indexOf + tempScatteredDataPosition;
                                // Example: a hit at buffer offset 100 from candidate 1000 puts the
                                // marker at 1100, so the page number is read at 1068.
                                readScatterdPosition = readScatterdPosition - (4 + 28);  //4-byte marker Offset, 28-Bytes to Validate
                                readNextBytes = EdbLogCommon.readData(filePath, readScatterdPosition, 4);// Pno of Scattered Data
                                readScatterdPosition += (4 + 28); //4-byte marker Offset, 28-Bytes to Validate
                                // The first hit whose page number matches ends the search. Its
                                // result is returned even when the helper gives null, and no
                                // further hits are tried.
                                if (EdbLogCommon.Compare(readNextBytes, p_objLogRecordParams.EdbPageNo))
                                {
                                    // Steps over the 8-byte marker, as in the first branch. From a
                                    // marker at 1100, the size is read at 1108, the sequence
                                    // number at 1110, two bytes are skipped, and the data starts
                                    // at 1114.
                                    readScatterdPosition += 8;
                                    readNextBytes = EdbLogCommon.readData(filePath, readScatterdPosition, 2);
                                    dataSize = EdbLogCommon.ConvertHexToDecimalVal(readNextBytes);
                                    readScatterdPosition += 2;
                                    if (dataSize <= 0)
                                        return objBinRedr;
                                    readNextBytes = EdbLogCommon.readData(filePath, readScatterdPosition, 2);
                                    scatteredMarkerSequenceNo = EdbLogCommon.ConvertHexToDecimalVal(readNextBytes);
                                    readScatterdPosition += 2;
                                    if (scatteredMarkerSequenceNo <= 0)
                                        return objBinRedr;

                                    readScatterdPosition += 2;

                                    readNextBytes = EdbLogCommon.readData(filePath, readScatterdPosition, dataSize);
                                    objBinRedr = CheckTaggedColumnsPresent(readNextBytes, dataSize, readScatterdPosition, filePath);
                                    return objBinRedr;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    } // new scattered data implementation end
                }
            }
            catch (Exception e2)
            {
                ObjectHolder.m_objLogFile.Error(e2.Message);
                ObjectHolder.m_objLogFile.Error(e2.StackTrace);
            }
            // Null unless the first branch's marker matched and CheckTaggedColumnsPresent produced
            // a reader.
            return objBinRedr;
        }
        #endregion

    }

}
