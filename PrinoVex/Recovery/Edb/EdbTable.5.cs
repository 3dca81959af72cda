/*
 * Decodes table records whose columns use JET column types into per-column value lists and passes
 * them to CreatePublicObject. GetTableRecord reads a record from a database page; GetLogRecord
 * reads one from a BinaryReader already positioned on record bytes. Both read the same header,
 * call the variable-column and tagged-column readers, rewind to the first fixed column and then
 * walk the column list in m_arlColIdx order, so fixed columns are read back to back and variable
 * values are used in sequence. A table with a template name takes its column layout from the
 * template table and adds its own columns in a second pass. ReadRecordScatterdData and
 * ValidateScatteredDataPositions search a log file for record bytes and cache a confirmed position
 * in the LogRecordParams.
 */
namespace PrinoVex.Recovery.Edb
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.IO;
    using TORTEZA.DalvoNix;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Data;
    using EdbEngine;

    #endregion

    internal partial class EdbTable
    {
        #region Private Methods

        /// <summary>
        /// Get a Record for the Mailbox Tables
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetTableRecord(ref EdbPage objEdbPg,
             ref short p_intRecOffset,
             ref short p_i16TagFlg,
             ref short p_i16Size,
             ref string p_strType,
             int p_pgNo)
        {
            // Return value of GetTableRecord. It becomes true only after CreatePublicObject has
            // run without throwing. An unmapped template or any exception leaves it false.
            bool isUnSupportPstFile = false;
            bool isNewMailboxIdFormat = false;
            EdbColumn objCol = null;
            int intPos = 0;
            int intAfterValuePos = 0;
            ushort m_usnVariableColSize = 0;
            // The whole page body is wrapped in a stream so the record can be cut out of it by
            // offset and size below.
            Stream objStreamPageBody = new MemoryStream(objEdbPg.pageBody);
            Stream objStreamRecordBody = null;
            BinaryReader bPageBody = new BinaryReader(objStreamPageBody);
            BinaryReader bRecord = null;
            string strValue = null;
            string[] arlVarCols = null;
            string[] ScatteredDataArray = null;
            Hashtable htbTaggedCols = null;
            Hashtable htbTempTaggedCols = null;
            ArrayList arlColValues = new ArrayList();
            ArrayList arlVarOffsets = new ArrayList();
            ArrayList arlTagOffsets = new ArrayList();
            long lngAfterRowIdPosition = 0;
            EdbTable objEdbTable = null;
            EdbTable objTempEdbTable = null;
            Dictionary<string, ArrayList> dicContents = new Dictionary<string, ArrayList>();
            short i16fix = 0;
            byte usFixedColEnd = 0;
            ushort m_usnTagColEnd = 0;
            try
            {
                // objTempEdbTable is the table whose column list drives decoding. It stays this
                // table unless a template table replaces it below; objEdbTable always stays this
                // table.
                objTempEdbTable = objEdbTable = this;
                // When strMailboxIdFor2013 is set, the variable-column and tagged-column readers
                // are skipped. Tagged columns then decode as "Null" and variable columns as "Null"
                // too.
                if (!string.IsNullOrEmpty(strMailboxIdFor2013))
                {
                    isNewMailboxIdFormat = true;
                }

                // A table that names a template decodes with the template's columns. If
                // m_hshTabNameMap has no entry for that name, the record is skipped and false is
                // returned.
                if (m_strTemplateTabName != null)
                {
                    if (!m_appVariables.m_hshTabNameMap.Contains(m_strTemplateTabName))
                        return isUnSupportPstFile;

                    // htbTempTaggedCols exists only in the template case, and the second column
                    // pass near the end reads from it. The template table is found by mapping its
                    // name to an index into m_hshEDBTable.
                    htbTempTaggedCols = new Hashtable();
                    int intIndex = (int)m_appVariables.m_hshTabNameMap[m_strTemplateTabName];
                    objTempEdbTable = (EdbTable)m_appVariables.m_hshEDBTable[intIndex];
                }

                // The record is copied out of the page into its own stream. From here on, every
                // position is counted from the start of the record, and reads cannot run past
                // p_i16Size bytes.
                bPageBody.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                objStreamRecordBody = new MemoryStream(bPageBody.ReadBytes(p_i16Size));
                bRecord = new BinaryReader(objStreamRecordBody);

                // For 16 KB and 32 KB pages, the tag flag is taken from the record's first ushort,
                // and the caller's p_i16TagFlg is overwritten through ref. The stream then steps
                // back 2 bytes so the same bytes are read again as the prefix or key size below.
                if (m_appVariables.m_intPageSize == 32768 || m_appVariables.m_intPageSize == 16384)
                {
                    ushort i16PageTagFlag = bRecord.ReadUInt16();
                    p_i16TagFlg = (short)GetPageTagFlag(ref i16PageTagFlag);
                    bRecord.BaseStream.Position = bRecord.BaseStream.Position - 2;
                }

                // Flag bit 0x0004 means a 2-byte prefix comes before the key size, so it is read
                // and discarded.
                if ((p_i16TagFlg & 0x0004) == 0x0004)
                {
                    bRecord.ReadInt16();
                }

                // Key size
                i16fix = bRecord.ReadInt16();
                
                // Only the low 13 bits hold the key length. For example, 0x2010 masks to 0x0010,
                // so 16 key bytes are skipped next.
                i16fix = (short)(i16fix & 0x1fff);

                if (i16fix < 0)
                {
                    throw new EdbException(0xE0000004, "Invalid key-size value in record");
                }

                // Read Key
                bRecord.ReadBytes(i16fix);

                // Fixed Cols End
                usFixedColEnd = bRecord.ReadByte();

                // Variable Cols Count
                m_usnVariableColSize = (ushort)(bRecord.ReadByte() + 1 - 128);

                //Ending of Fixed Columns
                m_usnTagColEnd = bRecord.ReadUInt16();

                // intAfterValuePos is the record offset of the byte just after the key, which is
                // where the fixed-column-end byte sits. With the flag set and a 16-byte key it is
                // 2+2+16 = 20; without the flag it is 2+16 = 18.
                if ((p_i16TagFlg & 0x0004) == 0x0004)
                {
                    intAfterValuePos = 4 + (int)i16fix;
                }
                else
                {
                    intAfterValuePos = 2 + (int)i16fix;
                }

                // This is the position after the 4-byte column header, where the first fixed
                // column starts. The loop below seeks back here because the variable and tagged
                // readers move the stream.
                lngAfterRowIdPosition = bRecord.BaseStream.Position;

                // In this format only the fixed-column part of the record is decoded.
                if (isNewMailboxIdFormat == false)
                {
                    // For handling Long value Columns
                    if (m_usnVariableColSize > 0)
                    {
                        // GetVariableColumnValues receives the reader, table, offsets and count by
                        // ref. It returns the variable values in the order the loop below uses
                        // them, and leaves the stream where it stopped.
                        arlVarCols = GetVariableColumnValues(ref bRecord, ref objTempEdbTable, ref intAfterValuePos, ref m_usnTagColEnd, ref m_usnVariableColSize);
                    }

                    // m_usnVariableColSize is a ushort, so this test is true only when it is zero.
                    if (m_usnVariableColSize <= 0)
                    {
                        // With no variable columns, the tagged area starts at the ushort read
                        // above, counted from the byte after the key. For example, 18 + 40 = 58.
                        intPos = intAfterValuePos + m_usnTagColEnd;
                        bRecord.BaseStream.Position = intPos;
                    }
                    else
                    {
                        // With variable columns, tagged data is taken to start where
                        // GetVariableColumnValues left the stream.
                        intPos = (int)bRecord.BaseStream.Position;
                    }

                    // Tagged columns are parsed only when their start lies inside the record.
                    // Otherwise htbTaggedCols stays null and every tagged column decodes as
                    // "Null".
                    if (intPos < p_i16Size)
                    {
                        htbTaggedCols = GetTaggedColumnValues(ref bRecord, ref objTempEdbTable, ref htbTempTaggedCols, ref p_i16Size);

                    }
                }

                // Get cols Records
                ScatteredDataArray = new string[objTempEdbTable.m_intColCnt];
                // Rewinds to the first fixed column so the fixed-width reads below line up with
                // the record layout.
                bRecord.BaseStream.Seek(lngAfterRowIdPosition, SeekOrigin.Begin);
                // intLimit is the next unused index into arlVarCols. It advances once for each
                // variable column met in column-index order.
                short intLimit = 0;
                // ScatteredDataArray is indexed by loop position, not by column order, so entry
                // intCnt belongs to the intCnt-th column in m_arlColIdx.
                for (int intCnt = 0; intCnt < objTempEdbTable.m_hshAllColumns.Count; intCnt++)
                {
                    // Stopping ends the loop early, but execution still falls through to
                    // CreatePublicObject with the columns decoded so far.
                    if (m_appVariables.isStopEventRaised)
                        break;
                    objCol = (EdbColumn)objTempEdbTable.m_hshAllColumns[objTempEdbTable.m_arlColIdx[intCnt]];

                    // Tagged columns consume no bytes here. Their values come from the hashtable
                    // keyed by column order, and the column default is used when the record has no
                    // value for that column.
                    if (objCol.m_blIsTagged)
                    {// for column catergory Tagged
                        if (htbTaggedCols == null)
                        {
                            ScatteredDataArray[intCnt] = "Null";
                        }
                        else if (htbTaggedCols.Contains(objCol.m_i32ColOrder))
                        {
                            ScatteredDataArray[intCnt] = htbTaggedCols[objCol.m_i32ColOrder].ToString();
                        }
                        else
                        {
                            ScatteredDataArray[intCnt] = objCol.m_strDefualt;
                        }
                    }
                    else if (objCol.m_i32ColOrder >= 1 &&
                       objCol.m_i32ColOrder < 128 &&
                       objCol.m_i32ColOrder > usFixedColEnd)
                    {
                        // A fixed column numbered above the record's last fixed column is not
                        // stored in this record. It takes its default and reads nothing, which
                        // keeps the following fixed-column reads aligned.
                        ScatteredDataArray[intCnt] = objCol.m_strDefualt;
                    }
                    else
                    {
                        // Each case reads exactly the width of its type, so the stream moves from
                        // one fixed column to the next. A type not listed here reads nothing and
                        // leaves the entry null.
                        switch (objCol.m_strColType)
                        {
                            case "JET_coltypBit":
                                // A bit column takes one whole byte, and any nonzero byte reads as
                                // "true".
                                if (bRecord.ReadByte() != 0)
                                {
                                    ScatteredDataArray[intCnt] = "true";
                                }
                                else
                                {
                                    ScatteredDataArray[intCnt] = "false";
                                }
                                break;

                            case "JET_coltypUnsignedByte":
                                byte bytValue = bRecord.ReadByte();
                                ScatteredDataArray[intCnt] = bytValue.ToString();
                                break;

                            case "JET_coltypShort":
                                Int16 intValue = (Int16)bRecord.ReadInt16();
                                ScatteredDataArray[intCnt] = intValue.ToString();
                                break;

                            case "JET_coltypLong":
                                Int32 i32Val = bRecord.ReadInt32();
                                ScatteredDataArray[intCnt] = i32Val.ToString();
                                break;

                            case "JET_coltypCurrency":
                                Int64 i64Val = (Int64)bRecord.ReadInt64();
                                ScatteredDataArray[intCnt] = i64Val.ToString();
                                break;

                            case "JET_coltypIEEESingle":
                                float intVal = bRecord.ReadSingle();
                                ScatteredDataArray[intCnt] = intVal.ToString();
                                break;

                            case "JET_coltypIEEEDouble":
                                Double lngVal = bRecord.ReadDouble();
                                ScatteredDataArray[intCnt] = lngVal.ToString();
                                break;

                            case "JET_coltypDateTime":
                                // The 8 bytes are read before conversion, so the stream advances
                                // even when the value is invalid.
                                long longColValue = bRecord.ReadInt64();
                                try
                                {
                                    // FromFileTime throws ArgumentOutOfRangeException for negative
                                    // or out-of-range tick counts. The catch leaves the entry null
                                    // and keeps decoding the record.
                                    DateTime dt = DateTime.FromFileTime(longColValue);
                                    ScatteredDataArray[intCnt] = dt.ToString();
                                }
                                catch (Exception)
                                {
                                    
                                }
                                break;

                            case "JET_coltypUnsignedLong":
                                UInt32 u32Val = bRecord.ReadUInt32();
                                ScatteredDataArray[intCnt] = u32Val.ToString();
                                break;

                            case "JET_coltypLongLong":
                                Int64 i64Value = bRecord.ReadInt64();
                                ScatteredDataArray[intCnt] = i64Value.ToString();
                                break;

                            case "JET_coltypGUID":
                                // Reads m_i32Length bytes. The Guid constructor needs exactly 16
                                // bytes; any other length throws, which ends this record in the
                                // outer catch.
                                byte[] bnrGuidValue = bRecord.ReadBytes(objCol.m_i32Length);
                                Guid guidValue = new Guid(bnrGuidValue);
                                ScatteredDataArray[intCnt] = guidValue.ToString();
                                break;

                            case "JET_coltypUnsignedShort":
                                ushort ushValue = bRecord.ReadUInt16();
                                ScatteredDataArray[intCnt] = ushValue.ToString();
                                break;
                            case "JET_coltypBinary":
                            case "JET_coltypText":
                            case "JET_coltypLongBinary":
                            case "JET_coltypLongText":
                            case "JET_coltypSLV":
                                // Column orders below 128 are fixed columns with a stored length.
                                if (objCol.m_i32ColOrder < 128)
                                {
                                    if (objCol.m_strColType == "JET_coltypLongBinary" ||
                                        objCol.m_strColType == "JET_coltypBinary" ||
                                        objCol.m_strColType == "JET_coltypSLV")
                                    {
                                        byte[] blrgVal = bRecord.ReadBytes(objCol.m_i32Length);
                                        // Binary fixed columns become uppercase hex without
                                        // separators, so bytes 0x0A,0xFF give "0AFF".
                                        ScatteredDataArray[intCnt] = BitConverter.ToString(blrgVal).Replace("-", "");

                                    }
                                    else
                                    {
                                        // Fixed text columns are skipped by their length, so later
                                        // fixed columns stay aligned. Their entry stays null.
                                        bRecord.BaseStream.Position = bRecord.BaseStream.Position + objCol.m_i32Length;
                                    }
                                }
                                else
                                {
                                    // Column orders of 128 and above take the next variable value
                                    // in order. Once the values run out, or when none were read,
                                    // the column gets "Null".
                                    if (arlVarCols != null && intLimit < m_usnVariableColSize)
                                    {
                                        ScatteredDataArray[intCnt] = arlVarCols[intLimit];
                                        ++intLimit;
                                    }
                                    else
                                    {
                                        ScatteredDataArray[intCnt] = "Null";
                                    }
                                }
                                break;
                        }
                    }

                    // Only the first column with a given name gets a value list here. Duplicate
                    // names keep the earlier value.
                    if (dicContents.ContainsKey(objCol.m_strColName) == false)
                    {
                        ArrayList objArColValues = new ArrayList();
                        // A tagged value whose ToString gives the type name is a byte array. The
                        // raw object is stored instead of that text, looked up again by column
                        // order.
                        if (!string.IsNullOrEmpty(ScatteredDataArray[intCnt]) && ScatteredDataArray[intCnt].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            objArColValues.Add(htbTaggedCols[objCol.m_i32ColOrder]);
                        }
                        else
                        {
                            objArColValues.Add(ScatteredDataArray[intCnt]);
                        }

                        dicContents.Add(objCol.m_strColName, objArColValues);
                    }

                }

                // Second pass for a table that uses a template: this table's own columns are
                // filled from htbTempTaggedCols, falling back to each column's default.
                if (objEdbTable.m_strTemplateTabName != null)
                {
                    string strCol = "";
                    strValue += ",";
                    for (int intCnt = 0; intCnt < objEdbTable.m_hshAllColumns.Count; intCnt++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        objCol = (EdbColumn)objEdbTable.m_hshAllColumns[objEdbTable.m_arlColIdx[intCnt]];
                        if (htbTempTaggedCols.ContainsKey(objCol.m_i32ColOrder))
                        {
                            strCol = htbTempTaggedCols[objCol.m_i32ColOrder].ToString();
                        }
                        else
                        {
                            strCol = objCol.m_strDefualt;
                        }
                        strValue += strCol;

                        // A name already filled in the first pass gets a second entry, so its list
                        // holds the template value first and then this table's value.
                        if (dicContents.ContainsKey(objCol.m_strColName))
                        {
                            ArrayList objArColValues = dicContents[objCol.m_strColName];
                            objArColValues.Add(strCol);
                            dicContents[objCol.m_strColName] = objArColValues;
                        }
                        else
                        {
                            ArrayList objArColValues = new ArrayList();
                            objArColValues.Add(strCol);
                            dicContents.Add(objCol.m_strColName, objArColValues);
                        }

                        if (intCnt != objEdbTable.m_arlColumns.Count - 1)
                        {
                            strValue += ",";
                        }
                    }
                }

                // Records where the record was found (page, offset, flag, size, type, table name)
                // and passes it along with the decoded values.
                EdbMessageOffset objOffSets = new EdbMessageOffset
                        (p_pgNo, p_intRecOffset,
                                p_i16TagFlg, p_i16Size,
                                p_strType, m_strTableName);

                // p_strType is passed through to CreatePublicObject by ref.
                CreatePublicObject(ref objEdbTable, ref dicContents, ref p_strType, objOffSets);
                // Set only after CreatePublicObject returns without throwing.
                isUnSupportPstFile = true;
            }
            catch (EdbException edbEx)
            {
                // Failures are logged, not thrown, so the caller sees only the false return value.
                ObjectHolder.m_objLogFile.Error(edbEx.Message);
                ObjectHolder.m_objLogFile.Error(edbEx.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // The record and page streams and their readers are closed on every path,
                // including the early returns.
                if (objStreamRecordBody != null)
                {
                    objStreamRecordBody.Close();
                    objStreamRecordBody = null;
                }
                if (bRecord != null)
                {
                    bRecord.Close();
                    bRecord = null;
                }
                if (objStreamPageBody != null)
                {
                    objStreamPageBody.Close();
                    objStreamPageBody = null;
                }
                if (bPageBody != null)
                {
                    bPageBody.Close();
                    bPageBody = null;
                }
            }
            return isUnSupportPstFile;
        }

        /// <summary>
        /// GetLogRecord decodes a record the same way as GetTableRecord, but from a caller-supplied
        /// reader that already points at the fixed-column-end byte. It returns a
        /// GenericMessageItem, or null when stopped, when the template is unmapped, when the record
        /// is only attached to a matching DataTable row, or on error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal GenericMessageItem GetLogRecord(BinaryReader p_bReadRecordData, 
            EdbLogReader.LogRecordParams p_objLogRecordParams, DataTable p_objDataTb, bool IsProcessDt)
        {
            bool isNewMailboxIdFormat = false;
            string messageClass = string.Empty;
            EdbColumn objCol = null;
            GenericMessageItem genericMailItem = null;
            int intPos = 0;
            int intAfterValuePos = 0;
            ushort m_usnVariableColSize = 0;
            Stream objStreamRecordBody = null;
            BinaryReader bRecord = null;
            string strValue = null;
            string[] arlVarCols = null;
            string[] ScatteredDataArray = null;
            Hashtable htbTaggedCols = null;
            Hashtable htbTempTaggedCols = null;
            ArrayList arlColValues = new ArrayList();
            ArrayList arlVarOffsets = new ArrayList();
            ArrayList arlTagOffsets = new ArrayList();
            long lngAfterRowIdPosition = 0;
            EdbTable objEdbTable = null;
            EdbTable objTempEdbTable = null;
            Dictionary<string, ArrayList> dicContents = new Dictionary<string, ArrayList>();
            short i16fix = 0;
            byte usFixedColEnd = 0;
            ushort m_usnTagColEnd = 0;
            try
            {
                // A stop request before decoding returns null without reading from the reader.
                if (m_appVariables.isStopEventRaised)
                    return null;

                objTempEdbTable = objEdbTable = this;
                if (!string.IsNullOrEmpty(strMailboxIdFor2013))
                {
                    isNewMailboxIdFormat = true;
                }
                

                // Same template lookup as in GetTableRecord. An unmapped template name returns
                // null.
                if (m_strTemplateTabName != null)
                {
                    if (!m_appVariables.m_hshTabNameMap.Contains(m_strTemplateTabName))
                        return genericMailItem;

                    htbTempTaggedCols = new Hashtable();
                    int intIndex = (int)m_appVariables.m_hshTabNameMap[m_strTemplateTabName];
                    objTempEdbTable = (EdbTable)m_appVariables.m_hshEDBTable[intIndex];
                }

                // Unlike GetTableRecord, there is no prefix or key to skip here. The reader's
                // current byte is taken directly as the fixed-column-end value.
                bRecord = p_bReadRecordData;
                usFixedColEnd = bRecord.ReadByte();
                // Same count rule as for page records: a stored byte of 0x81 gives 129 + 1 - 128 =
                // 2 variable columns.
                m_usnVariableColSize = (ushort)(bRecord.ReadByte() + 1 - 128);               

                m_usnTagColEnd = bRecord.ReadUInt16();
                // i16fix is never read in this method, so it stays 0. intAfterValuePos is
                // therefore 0, and the ushort read above is used as an absolute position in the
                // reader's stream.
                intAfterValuePos = i16fix;
                lngAfterRowIdPosition = bRecord.BaseStream.Position;

                if (isNewMailboxIdFormat == false)
                {
                    if (m_usnVariableColSize > 0)
                    {
                        arlVarCols = GetVariableColumnValues(ref bRecord, ref objTempEdbTable, ref intAfterValuePos, ref m_usnTagColEnd, ref m_usnVariableColSize);
                    }

                    if (m_usnVariableColSize <= 0)
                    {
                        // With no variable columns, a stored value of 40 moves the stream to
                        // position 40.
                        intPos = intAfterValuePos + m_usnTagColEnd;
                        bRecord.BaseStream.Position = intPos;
                    }
                    else
                    {
                        intPos = (int)bRecord.BaseStream.Position;
                    }

                    // The bound comes from the log record parameters, because this reader carries
                    // no page record size.
                    if (intPos < p_objLogRecordParams.RecordSize)
                    {
                        // The tagged-log reader takes the reader by ref. The shared
                        // EdbLogCommon.HashtableInstance is cleared afterwards, and bRecord is
                        // reset to the caller's reader so the rewind below works on the right
                        // stream.
                        htbTaggedCols = GetTaggedLogColumnValues(ref bRecord, ref objTempEdbTable, ref htbTempTaggedCols, ref p_objLogRecordParams.RecordSize, p_objLogRecordParams);
                        EdbLogReader.EdbLogCommon.HashtableInstance = null;
                        bRecord = p_bReadRecordData;
                    }
                }

                // Get cols Records
                ScatteredDataArray = new string[objTempEdbTable.m_intColCnt];
                // Rewinds to the first fixed column. The column loop that follows works the same
                // way as in GetTableRecord.
                bRecord.BaseStream.Seek(lngAfterRowIdPosition, SeekOrigin.Begin);
                int intLimit = 0;
                // Columns are walked in m_arlColIdx order. Fixed columns are read in sequence, and
                // variable columns are taken in turn from arlVarCols.
                for (int intCnt = 0; intCnt < objTempEdbTable.m_hshAllColumns.Count; intCnt++)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    objCol = (EdbColumn)objTempEdbTable.m_hshAllColumns[objTempEdbTable.m_arlColIdx[intCnt]];

                    if (objCol.m_blIsTagged)
                    {// for column catergory Tagged
                        if (htbTaggedCols == null)
                        {
                            ScatteredDataArray[intCnt] = "Null";
                        }
                        else if (htbTaggedCols.Contains(objCol.m_i32ColOrder))
                        {
                            ScatteredDataArray[intCnt] = htbTaggedCols[objCol.m_i32ColOrder].ToString();
                        }
                        else
                        {
                            ScatteredDataArray[intCnt] = objCol.m_strDefualt;
                        }
                    }
                    else if (objCol.m_i32ColOrder >= 1 &&
                       objCol.m_i32ColOrder < 128 &&
                       objCol.m_i32ColOrder > usFixedColEnd)
                    {
                        ScatteredDataArray[intCnt] = objCol.m_strDefualt;
                    }
                    else
                    {
                        switch (objCol.m_strColType)
                        {
                            case "JET_coltypBit":
                                if (bRecord.ReadByte() != 0)
                                {
                                    ScatteredDataArray[intCnt] = "true";
                                }
                                else
                                {
                                    ScatteredDataArray[intCnt] = "false";
                                }
                                break;

                            case "JET_coltypUnsignedByte":
                                byte bytValue = bRecord.ReadByte();
                                ScatteredDataArray[intCnt] = bytValue.ToString();
                                break;

                            case "JET_coltypShort":
                                Int16 intValue = (Int16)bRecord.ReadInt16();
                                ScatteredDataArray[intCnt] = intValue.ToString();
                                break;

                            case "JET_coltypLong":
                                Int32 i32Val = bRecord.ReadInt32();
                                ScatteredDataArray[intCnt] = i32Val.ToString();
                                break;

                            case "JET_coltypCurrency":
                                Int64 i64Val = (Int64)bRecord.ReadInt64();
                                ScatteredDataArray[intCnt] = i64Val.ToString();
                                break;

                            case "JET_coltypIEEESingle":
                                float intVal = bRecord.ReadSingle();
                                ScatteredDataArray[intCnt] = intVal.ToString();
                                break;

                            case "JET_coltypIEEEDouble":
                                Double lngVal = bRecord.ReadDouble();
                                ScatteredDataArray[intCnt] = lngVal.ToString();
                                break;

                            case "JET_coltypDateTime":
                                long longColValue = bRecord.ReadInt64();
                                try
                                {
                                    DateTime dt = DateTime.FromFileTime(longColValue);
                                    ScatteredDataArray[intCnt] = dt.ToString();
                                }
                                catch (Exception)
                                {
                                }
                                break;

                            case "JET_coltypUnsignedLong":
                                UInt32 u32Val = bRecord.ReadUInt32();
                                ScatteredDataArray[intCnt] = u32Val.ToString();
                                break;

                            case "JET_coltypLongLong":
                                Int64 i64Value = bRecord.ReadInt64();
                                ScatteredDataArray[intCnt] = i64Value.ToString();
                                break;

                            case "JET_coltypGUID":
                                byte[] bnrGuidValue = bRecord.ReadBytes(objCol.m_i32Length);
                                Guid guidValue = new Guid(bnrGuidValue);
                                ScatteredDataArray[intCnt] = guidValue.ToString();
                                break;

                            case "JET_coltypUnsignedShort":
                                ushort ushValue = bRecord.ReadUInt16();
                                ScatteredDataArray[intCnt] = ushValue.ToString();
                                break;
                            case "JET_coltypBinary":
                            case "JET_coltypText":
                            case "JET_coltypLongBinary":
                            case "JET_coltypLongText":
                            case "JET_coltypSLV":
                                if (objCol.m_i32ColOrder < 128)
                                {
                                    if (objCol.m_strColType == "JET_coltypLongBinary" ||
                                        objCol.m_strColType == "JET_coltypBinary" ||
                                        objCol.m_strColType == "JET_coltypSLV")
                                    {
                                        byte[] blrgVal = bRecord.ReadBytes(objCol.m_i32Length);
                                        ScatteredDataArray[intCnt] = BitConverter.ToString(blrgVal).Replace("-", "");

                                    }
                                    else
                                    {
                                        bRecord.BaseStream.Position = bRecord.BaseStream.Position + objCol.m_i32Length;
                                    }
                                }
                                else
                                {
                                    // Variable values are used in order and become "Null" once
                                    // arlVarCols is exhausted.
                                    if (arlVarCols != null && intLimit < m_usnVariableColSize)
                                    {
                                        ScatteredDataArray[intCnt] = arlVarCols[intLimit];
                                        ++intLimit;
                                    }
                                    else
                                    {
                                        ScatteredDataArray[intCnt] = "Null";
                                    }
                                }
                                break;
                        }
                    }

                    if (dicContents.ContainsKey(objCol.m_strColName) == false)
                    {
                        ArrayList objArColValues = new ArrayList();
                        // As in GetTableRecord, a value that prints as the byte-array type name is
                        // replaced by the raw tagged object.
                        if (!string.IsNullOrEmpty(ScatteredDataArray[intCnt]) && ScatteredDataArray[intCnt].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            objArColValues.Add(htbTaggedCols[objCol.m_i32ColOrder]);
                        }
                        else
                        {
                            objArColValues.Add(ScatteredDataArray[intCnt]);
                        }

                        dicContents.Add(objCol.m_strColName, objArColValues);
                    }


                }

                // Template second pass, identical to the page-record version. It appends this
                // table's own column values.
                if (objEdbTable.m_strTemplateTabName != null)
                {
                    string strCol = "";
                    strValue += ",";
                    for (int intCnt = 0; intCnt < objEdbTable.m_hshAllColumns.Count; intCnt++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        objCol = (EdbColumn)objEdbTable.m_hshAllColumns[objEdbTable.m_arlColIdx[intCnt]];
                        if (htbTempTaggedCols.ContainsKey(objCol.m_i32ColOrder))
                        {
                            strCol = htbTempTaggedCols[objCol.m_i32ColOrder].ToString();
                        }
                        else
                        {
                            strCol = objCol.m_strDefualt;
                        }
                        strValue += strCol;

                        if (dicContents.ContainsKey(objCol.m_strColName))
                        {
                            ArrayList objArColValues = dicContents[objCol.m_strColName];
                            objArColValues.Add(strCol);
                            dicContents[objCol.m_strColName] = objArColValues;
                        }
                        else
                        {
                            ArrayList objArColValues = new ArrayList();
                            objArColValues.Add(strCol);
                            dicContents.Add(objCol.m_strColName, objArColValues);
                        }

                        if (intCnt != objEdbTable.m_arlColumns.Count - 1)
                        {
                            strValue += ",";
                        }
                    }
                }


                // messageClass is never assigned before this point, so every item is created with
                // class "IPM.Note".
                if (string.IsNullOrEmpty(messageClass))
                    messageClass = "IPM.Note";

                // For 16 KB and 32 KB pages only: when a DataTable is supplied, processing is
                // requested, and the record has an N67b0 column, that column's first value is
                // matched against existing rows.
                if (m_appVariables.m_intPageSize == 16384 || m_appVariables.m_intPageSize == 32768)
                {
                    if (p_objDataTb != null && dicContents.ContainsKey("N67b0") && IsProcessDt)
                    {
                        string strMessageID = Convert.ToString(dicContents["N67b0"][0]);

                        if (p_objDataTb.Rows.Count > 0)
                        {
                            // Single quotes are doubled because DataTable.Select filter syntax
                            // uses them to delimit strings. A null ID is matched as an empty
                            // string.
                            DataRow[] dataRows = p_objDataTb.Select("MailID ='" + (strMessageID ?? string.Empty).Replace("'", "''") + "' AND MailboxID ='" + Convert.ToString(p_objLogRecordParams.MailBoxID).Replace("'", "''") + "'");
                            if (dataRows != null && dataRows.Length > 0)
                            {
                                // Only the first matching row is used. If its stored parameters
                                // have no view-table parameters yet, this record's parameters are
                                // attached to that row and null is returned, so no item is created
                                // for it.
                                EdbLogReader.LogRecordParams objLogRecordParams = dataRows[0]["RecordParam"] as EdbLogReader.LogRecordParams;
                                if (objLogRecordParams.ViewTableLogRecordParams == null)
                                {
                                    objLogRecordParams.ViewTableLogRecordParams = p_objLogRecordParams;
                                    dataRows[0]["RecordParam"] = objLogRecordParams;
                                    return genericMailItem;
                                }
                            }
                        }
                    }
                }

                // When no row absorbs the record, CreatePublicObject builds the item and returns
                // it through the out parameter.
                CreatePublicObject(ref objEdbTable, ref dicContents, ref messageClass, out genericMailItem, p_objLogRecordParams);
            }
            catch (EdbException edbEx)
            {
                ObjectHolder.m_objLogFile.Error(edbEx.Message);
                ObjectHolder.m_objLogFile.Error(edbEx.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // bRecord is the caller's p_bReadRecordData, so closing it here also closes the
                // caller's underlying stream.
                if (objStreamRecordBody != null)
                {
                    objStreamRecordBody.Close();
                    objStreamRecordBody = null;
                }
                if (bRecord != null)
                {
                    bRecord.Close();
                    bRecord = null;
                }
            }
            return genericMailItem;
        }

        /// <summary>
        /// ReadRecordScatterdData finds where a record's bytes start in a log file and returns a
        /// reader over them. A position found earlier and stored in the parameters is tried
        /// directly; otherwise the key is searched for. It returns null when nothing validates or
        /// on error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BinaryReader ReadRecordScatterdData(EdbLogReader.LogRecordParams p_objLogRecordParams)
        {
            byte[] chunkKey = null;
            string filePath = string.Empty;
            int intChunkSize = 0;
            byte[] readBytes = null;
            List<int> lstLocationsFound = null;
            BinaryReader objFinalRecordData = null;
            int intReadStartingPosition = 0;
            try
            {
                chunkKey = p_objLogRecordParams.ScatteredDataKey;
                intChunkSize = p_objLogRecordParams.RecordSize;
                filePath = p_objLogRecordParams.FilePath;
                // The chunk always ends at file offset 5 MiB. For example, a search start of
                // 1,048,576 reads 5,242,880 - 1,048,576 = 4,194,304 bytes.
                intChunkSize = 5 * 1024 * 1024 - p_objLogRecordParams.ScatteredDataSearchStartPostion;

                readBytes = EdbLogReader.EdbLogCommon.readData(filePath, p_objLogRecordParams.ScatteredDataSearchStartPostion, intChunkSize);

                // A zero ScatterdDataPosition means no position has been confirmed yet, so a full
                // key search is done.
                if (p_objLogRecordParams.ScatterdDataPosition == 0)
                {
                    // The stop flag is passed by value, so LocatePos sees its state at the moment
                    // of the call.
                    lstLocationsFound = EdbLogReader.BoyerMoore.LocatePos(readBytes, chunkKey, m_appVariables.isStopEventRaised);

                    for (int intMatchCnt = 0; intMatchCnt < lstLocationsFound.Count; intMatchCnt++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        // Match indexes are relative to the chunk, so the search start is added
                        // back to get a file offset.
                        intReadStartingPosition = lstLocationsFound[intMatchCnt] + p_objLogRecordParams.ScatteredDataSearchStartPostion;

                        // Candidates are tried in match order. The first that validates is cached
                        // in the parameters so later calls skip the search.
                        objFinalRecordData = ValidateScatteredDataPositions(intReadStartingPosition, p_objLogRecordParams);
                        if (objFinalRecordData != null)
                        {
                            p_objLogRecordParams.ScatterdDataPosition = intReadStartingPosition;
                            break;
                        }                        
                    }
                }
                else
                {
                    // A cached position is validated again before use; if it fails, null is
                    // returned with no new search.
                    objFinalRecordData = ValidateScatteredDataPositions(p_objLogRecordParams.ScatterdDataPosition, p_objLogRecordParams);
                    if (objFinalRecordData != null)
                        return objFinalRecordData;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return objFinalRecordData;
        }

        /// <summary>
        /// ValidateScatteredDataPositions checks whether a record header sits at a file position
        /// and, if so, reads the record bytes and returns the result of CheckTaggedColumnsPresent.
        /// If the expected marker is not at its place, it searches the next 512 bytes for it
        /// instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BinaryReader ValidateScatteredDataPositions(int ScatteredDataPosition, EdbLogReader.LogRecordParams p_objLogRecordParams)
        {
            string filePath = p_objLogRecordParams.FilePath;
            byte[] dataBytes = null;
            int intRecordSize = 0;
            BinaryReader objFinalRecordData = null;
            int intPreviousDataPosition = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == false)
                {
                    // For a candidate P, the 8-byte marker is expected at P+20. The stored start P
                    // is kept for the fallback search.
                    intPreviousDataPosition = ScatteredDataPosition;
                    ScatteredDataPosition = ScatteredDataPosition + 20;
                    dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, ScatteredDataPosition, 8);
                    ScatteredDataPosition = ScatteredDataPosition + 8;

                    // here check whether this page is "MSG" typespage
                    if (EdbLogReader.EdbLogCommon.Compare(dataBytes, p_objLogRecordParams.MSGRecordMarker))
                    {
                        // After a marker match, the layout is P+28 size, P+30 offset, P+32 a
                        // 2-byte flag, and P+34 the record bytes.
                        dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, ScatteredDataPosition, 2);
                        intRecordSize = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(dataBytes);
                        ScatteredDataPosition = ScatteredDataPosition + 2;

                        // A zero or negative size or offset rejects the candidate and returns
                        // null.
                        if (intRecordSize <= 0)
                            return objFinalRecordData;

                        dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, ScatteredDataPosition, 2);
                        Int16 i16Offset = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(dataBytes);
                        ScatteredDataPosition = ScatteredDataPosition + 2;

                        if (i16Offset <= 0)
                            return objFinalRecordData;

                        //flag  2 bytes
                        ScatteredDataPosition = ScatteredDataPosition + 2;

                        // Reads intRecordSize bytes from P+34. CheckTaggedColumnsPresent decides
                        // whether a reader is returned.
                        dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, ScatteredDataPosition, intRecordSize);
                        objFinalRecordData = CheckTaggedColumnsPresent(dataBytes, intRecordSize, ScatteredDataPosition, filePath);                        
                    }
                    else
                    {
                        // Fallback: searches 512 bytes from the candidate for the marker itself.
                        dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, intPreviousDataPosition, 512);

                        List<int> arrMatchedPositionslist = EdbLogReader.BoyerMoore.LocatePos(dataBytes, p_objLogRecordParams.MSGRecordMarker, m_appVariables.isStopEventRaised);

                        for (int intCnt = 0; intCnt < arrMatchedPositionslist.Count; intCnt++)
                        {
                            if (m_appVariables.isStopEventRaised)
                                break;
                            // For a marker found at file offset M, the 4 bytes at M-32 must equal
                            // the expected page number. The position then returns to M.
                            int intStartPosition = arrMatchedPositionslist[intCnt] + intPreviousDataPosition;

                            intStartPosition = intStartPosition - 32;
                            dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, intStartPosition, 4);
                            intStartPosition = intStartPosition + 32;
                            if (EdbLogReader.EdbLogCommon.Compare(dataBytes, p_objLogRecordParams.EdbPageNo))
                            {
                                // The layout here also has the size right after the 8-byte marker:
                                // M+8 size, M+10 offset, M+12 flag, and M+14 data.
                                intStartPosition = intStartPosition + 8;

                                dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, intStartPosition, 2);
                                intRecordSize = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(dataBytes);
                                intStartPosition = intStartPosition + 2;

                                if (intRecordSize <= 0)
                                    return objFinalRecordData;

                                dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, intStartPosition, 2);
                                Int16 i16Offset = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(dataBytes);
                                intStartPosition = intStartPosition + 2;

                                if (i16Offset <= 0)
                                    return objFinalRecordData;

                                //flag  2 bytes
                                intStartPosition = intStartPosition + 2;

                                dataBytes = EdbLogReader.EdbLogCommon.readData(filePath, intStartPosition, intRecordSize);
                                objFinalRecordData = CheckTaggedColumnsPresent(dataBytes, intRecordSize, intStartPosition, filePath);
                                
                                // The first marker whose page number matches decides the result,
                                // even a null one; later matches are not tried.
                                return objFinalRecordData;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // Null when stopped, when no marker matches, or after a logged exception.
            return objFinalRecordData;
        }
        #endregion
    }
}
