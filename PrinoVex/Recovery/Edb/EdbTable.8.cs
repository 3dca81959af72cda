/*
 * Locates records in a table's B+ tree leaf pages by hex index key and extracts long-value data
 * from them. A lookup builds a search key from the caller's index. It finds candidate leaf pages
 * either through a prebuilt leaf-page collection or by descending from the table root, then scans
 * that page's tags from the end of the page body. The first tag of a leaf page supplies a common
 * key, which later tags extend with their local key bytes via GetLocalPageKey. A match hands the
 * record to GetTableRecord or to the long-value readers, which skip the record's key header and
 * return the data as a string or as bytes, decompressing when a compression check fires. Errors
 * are logged and swallowed, so callers see false, null or an empty string rather than exceptions.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Oyster.Math;
using System.Collections.Generic;
using PrinoVex.SharedInfra;

namespace PrinoVex.Recovery.Edb
{
    partial class EdbTable
    {
        #region "Instance Methods"
        /// <summary>
        /// Extracts the data part of one long-value record at p_intRecOffset in the page and
        /// converts it with GetColumnValue according to p_strColtype, reporting a size and possibly
        /// setting p_isCompressed. On any exception it logs and returns null, leaving p_intRecSize
        /// unchanged. p_isCompressed is only ever set to true here, so a false value must come from
        /// the caller.
        /// </summary>
        private string GetLongValueRecord(ref EdbPage p_objEdbPg, ref short p_intRecOffset, ref short p_i16TagFlg, ref short p_i16Size, ref string p_strColtype, ref int p_intRecSize, ref bool p_isCompressed, string p_strColName)
        {
            byte[] bufRecord = null;
            Stream fsRecord = null;
            Stream fsRecordNew = null;
            BinaryReader objReader = null;
            BinaryReader objRecordReader = null;
            string strColValue = null;
            short s16PrefixSize = 0;

            try
            {
                // Two streams are used: the whole page body to seek to the record, then a copy of
                // just the record's p_i16Size bytes, so every position below is relative to the
                // record start.
                fsRecord = (Stream)new MemoryStream(p_objEdbPg.pageBody);
                objReader = new BinaryReader(fsRecord);
                //Skip to record start location
                objReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                // ReadBytes stops at the end of the page body, so a size running past it yields a
                // shorter record copy rather than an error.
                fsRecordNew = (Stream)new MemoryStream(objReader.ReadBytes(p_i16Size));
                objRecordReader = new BinaryReader(fsRecordNew);
                // On 16 KB and 32 KB pages the tag flag is re-derived from the record's first
                // word, overwriting the caller's value through ref. The position is then stepped
                // back two bytes because that same word is read again below.
                if (this.m_appVariables.m_intPageSize == 32768
                    || this.m_appVariables.m_intPageSize == 16384)
                {
                    ushort i16RecOffset = objRecordReader.ReadUInt16();
                    // Get unused bytes indicator
                    p_i16TagFlg = (short)this.GetPageTagFlag(ref i16RecOffset);
                    // reset the position to 0
                    objRecordReader.BaseStream.Position = objRecordReader.BaseStream.Position - 2;
                }
                // Skip the common key size if it is present
                if ((p_i16TagFlg & 4) == 4)
                {
                    // Flag value 4 is what makes the header four bytes instead of two, and the
                    // data-length computation below depends on that.
                    objRecordReader.ReadInt16();
                }
                // Reads index key 
                s16PrefixSize = objRecordReader.ReadInt16();
                // Keeps the low 13 bits of the key size word, so a raw value of 0x8010 yields a
                // key of 16 bytes to skip.
                s16PrefixSize = (short)(s16PrefixSize & 0X1FFF);
                // Skip to the data-section
                objRecordReader.BaseStream.Position = objRecordReader.BaseStream.Position + s16PrefixSize;
                // The data length is the record size minus the header and key bytes: a 100-byte
                // record with flag 4 and a 10-byte key leaves 100 - 4 - 10 = 86 data bytes.
                if ((p_i16TagFlg & 4) == 4)
                {
                    bufRecord = objRecordReader.ReadBytes(p_i16Size - 4 - s16PrefixSize);
                }
                else
                {
                    // Without flag 4 the header is only the two-byte key size, so a 60-byte record
                    // with a 6-byte key leaves 60 - 2 - 6 = 52 data bytes.
                    bufRecord = objRecordReader.ReadBytes(p_i16Size - 2 - s16PrefixSize);
                }

                // For the EXCHANGE2013 format version, the SUBOBJECTSBLOB and NATIVEBODY columns
                // (names compared after ToUpper) are marked compressed when the first data byte is
                // not 0x18 and the bytes at data offsets 8, 9, 10 and 11 each differ from 'L',
                // 'Z', 'F' and 'u' respectively. A data section shorter than 12 bytes throws here,
                // and the method then returns null.
                if (this.m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
				{
                    if (p_strColName.ToUpper() == "SUBOBJECTSBLOB" || p_strColName.ToUpper() == "NATIVEBODY")
                    {
                        if (bufRecord[0] != 0x18) 
                        {
                            if (bufRecord[8] != 'L' && bufRecord[9] != 'Z' && bufRecord[10] != 'F' && bufRecord[11] != 'u')
                            {
                                p_isCompressed = true;
                            }
                        }
                    }
                }

                // Binary, text and SLV types all go through GetColumnValue with the compression
                // flag, which receives only the data bytes after the key. Any other column type
                // yields the literal "Unknown".
                if (p_strColtype == EdbEngine.ColumnTypes.JET_coltypLongBinary.ToString() || p_strColtype == EdbEngine.ColumnTypes.JET_coltypBinary.ToString())
                {
                    strColValue = this.GetColumnValue(bufRecord, p_strColtype, p_isCompressed);
                }
                else if (p_strColtype == EdbEngine.ColumnTypes.JET_coltypLongText.ToString() || p_strColtype == EdbEngine.ColumnTypes.JET_coltypText.ToString())
                {
                    strColValue = this.GetColumnValue(bufRecord, p_strColtype, p_isCompressed);
                }
                else if (p_strColtype == EdbEngine.ColumnTypes.JET_coltypSLV.ToString())
                {
                    strColValue = this.GetColumnValue(bufRecord, p_strColtype, p_isCompressed);
                }
                else
                {
                    strColValue = "Unknown";
                }

                // The size is half the string length with integer division, counting two
                // characters per byte: an 8-character value gives 4, and "Unknown" gives 3. A null
                // value from GetColumnValue throws here, and the method then returns null.
                p_intRecSize = strColValue.Length / 2;
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            finally
            {
                // Both readers and both streams are closed whether or not parsing succeeded; the
                // returned string does not depend on them.
                bufRecord = null;
                if (fsRecord != null)
                {
                    fsRecord.Close();
                    fsRecord = null;
                }
                if (objRecordReader != null)
                {
                    objRecordReader.Close();
                    objRecordReader = null;
                }
                if (fsRecordNew != null)
                {
                    fsRecordNew.Close();
                    fsRecordNew = null;
                }
                if (objReader != null)
                {
                    objReader.Close();
                    objReader = null;
                }
            }

            return strColValue;
        }

        /// <summary>
        /// Byte-oriented variant of GetLongValueRecord. Binary and long-binary data come back
        /// through p_btLongData, with p_intRecSize set to its byte length and an empty string
        /// returned. Text columns still return a GetColumnValue string, and SLV or other types
        /// return "Unknown". When p_bIsChunkOfSameData is true the signature check never sets
        /// p_isCompressed, though a true value passed in by the caller still applies.
        /// </summary>
        private string GetLongValueRecordInBytes(ref EdbPage p_objEdbPg, ref short p_intRecOffset, ref short p_i16TagFlg, ref short p_i16Size, ref string p_strColtype, ref int p_intRecSize, ref bool p_isCompressed, string p_strColName, out byte[] p_btLongData, bool p_bIsChunkOfSameData)
        {
            byte[] bufRecord = null;
            Stream fsRecord = null;
            Stream fsRecordNew = null;
            BinaryReader objReader = null;
            BinaryReader objRecordReader = null;
            p_btLongData = null;
            string strColValue = null;
            short s16PrefixSize = 0;

            try
            {
                fsRecord = (Stream)new MemoryStream(p_objEdbPg.pageBody);
                objReader = new BinaryReader(fsRecord);
                //Skip to record start location
                objReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                fsRecordNew = (Stream)new MemoryStream(objReader.ReadBytes(p_i16Size));
                objRecordReader = new BinaryReader(fsRecordNew);
                // Header handling matches GetLongValueRecord: the flag is re-derived on 16 KB and
                // 32 KB pages, then an optional two-byte common key size and the 13-bit local key
                // are skipped, leaving only the data bytes.
                if (this.m_appVariables.m_intPageSize == 32768
                    || this.m_appVariables.m_intPageSize == 16384)
                {
                    ushort i16RecOffset = objRecordReader.ReadUInt16();
                    // Get unused bytes indicator
                    p_i16TagFlg = (short)this.GetPageTagFlag(ref i16RecOffset);
                    // reset the position to 0
                    objRecordReader.BaseStream.Position = objRecordReader.BaseStream.Position - 2;
                }
                // Skip the common key size if it is present
                if ((p_i16TagFlg & 4) == 4)
                {
                    objRecordReader.ReadInt16();
                }
                // Reads index key 
                s16PrefixSize = objRecordReader.ReadInt16();
                s16PrefixSize = (short)(s16PrefixSize & 0X1FFF);
                // Skip to the data-section
                objRecordReader.BaseStream.Position = objRecordReader.BaseStream.Position + s16PrefixSize;
                if ((p_i16TagFlg & 4) == 4)
                {
                    bufRecord = objRecordReader.ReadBytes(p_i16Size - 4 - s16PrefixSize);
                }
                else
                {
                    bufRecord = objRecordReader.ReadBytes(p_i16Size - 2 - s16PrefixSize);
                }

                if (this.m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_strColName.ToUpper() == "SUBOBJECTSBLOB" || p_strColName.ToUpper() == "NATIVEBODY")
                    {
                        if (bufRecord[0] != 0x18)
                        {
                            // Same signature check as GetLongValueRecord, with the extra condition
                            // that the caller has not marked this record as a chunk of the same
                            // data.
                            if (bufRecord[8] != 'L' && bufRecord[9] != 'Z' && bufRecord[10] != 'F' && bufRecord[11] != 'u' && !p_bIsChunkOfSameData)
                            {
                                p_isCompressed = true;
                            }
                        }
                    }
                }

                // For JET_coltypBinary, compressed data is routed by its first byte. Anything
                // other than 0x18 goes through AsciiDeCompressionAlgorithm, whose string result is
                // re-encoded as ASCII bytes, so characters above 127 become '?'. A first byte of
                // 0x18 goes through DecompressWin2k3. Uncompressed data is returned as the raw
                // buffer.
                if (p_strColtype == EdbEngine.ColumnTypes.JET_coltypBinary.ToString())
                {
                    if (p_isCompressed)
                    {
                        if (bufRecord[0] != 0x18)
                        {
                            string strDecompressedBufString = this.m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref bufRecord);
                            byte[] bytBuisClaimCompArray = new ASCIIEncoding().GetBytes(strDecompressedBufString);
                            p_btLongData = bytBuisClaimCompArray;
                        }
                        else
                        {
                            byte[] bytLongBinary = null;
                            this.m_appVariables.m_objHelper.DecompressWin2k3(ref bufRecord, out bytLongBinary);
                            p_btLongData = bytLongBinary;
                        }
                    }
                    else
                    {
                        // p_btLongData shares the buffer array here; nulling bufRecord in finally
                        // clears only the local variable, so the caller still gets the bytes.
                        p_btLongData = bufRecord;
                    }

                    // If decompression produced null, p_intRecSize keeps its previous value.
                    if (p_btLongData != null)
                    {
                        p_intRecSize = p_btLongData.Length;
                    }
                    // Returning from inside try still runs the finally block; the empty string
                    // tells the caller the data is in p_btLongData.
                    return "";
                }
                else if (p_strColtype == EdbEngine.ColumnTypes.JET_coltypLongBinary.ToString())
                {
                    // Compressed long binary follows the same first-byte routing as the binary
                    // branch above.
                    if (p_isCompressed)
                    {
                        if (bufRecord[0] != 0x18)
                        {
                            string strDecompressedBufString = this.m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref bufRecord);
                            byte[] bytBuisClaimCompArray = new ASCIIEncoding().GetBytes(strDecompressedBufString);
                            p_btLongData = bytBuisClaimCompArray;
                        }
                        else
                        {
                            byte[] bytLongBinary = null;
                            this.m_appVariables.m_objHelper.DecompressWin2k3(ref bufRecord, out bytLongBinary);
                            p_btLongData = bytLongBinary;
                        }
                    }
                    else
                    {
                        byte[] bytLongBinary = null;
                        short l_sTotalBufferSize = 0;
                        try
                        {
                            // Reads a 16-bit total size from bytes 1 and 2. A buffer shorter than
                            // three bytes makes BitConverter throw, which is swallowed and leaves
                            // the size at 0, so the decompression test below fails and the raw
                            // buffer is used.
                            l_sTotalBufferSize = BitConverter.ToInt16(bufRecord, 1);
                        }
                        catch
                        {
                        }
                        // Uncompressed long binary is still passed to DecompressWin2k3 when the
                        // column flag id is 5, the first byte is 0x18, and the buffer length does
                        // not exceed the stored total size. For example, a 200-byte buffer whose
                        // stored size is 1024 qualifies. Short-circuiting means DecompressWin2k3
                        // runs only after the first three tests pass, and a false return falls
                        // back to the raw bytes.
                        if (m_iColumnFlagId == 5 && bufRecord[0] == 0x18 && bufRecord.Length <= l_sTotalBufferSize
                            && this.m_appVariables.m_objHelper.DecompressWin2k3(ref bufRecord, out bytLongBinary))
                        {
                            p_btLongData = bytLongBinary;
                        }
                        else
                        {
                            p_btLongData = bufRecord;
                        }
                    }
                    // Get RecSize
                    if (p_btLongData != null)
                    {
                        p_intRecSize = p_btLongData.Length;
                    }
                    return "";
                }
                else if (p_strColtype == EdbEngine.ColumnTypes.JET_coltypLongText.ToString() || p_strColtype == EdbEngine.ColumnTypes.JET_coltypText.ToString())
                {
                    // Text types produce a string value and no byte output, so p_btLongData stays
                    // null.
                    strColValue = this.GetColumnValue(bufRecord, p_strColtype, p_isCompressed);
                }
                else
                {
                    // SLV lands here too, unlike in GetLongValueRecord, so it yields "Unknown".
                    strColValue = "Unknown";
                }

                // Only reached for text and unknown types, since both binary branches return
                // early; "Unknown" gives a size of 3.
                p_intRecSize = strColValue.Length / 2;
            }
            catch (Exception exp)
            {
                // Exceptions are logged and the method returns null, with p_btLongData holding
                // whatever had been assigned, which is null if the failure came before that.
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            finally
            {
                bufRecord = null;
                if (fsRecord != null)
                {
                    fsRecord.Close();
                    fsRecord = null;
                }
                if (objRecordReader != null)
                {
                    objRecordReader.Close();
                    objRecordReader = null;
                }
                if (fsRecordNew != null)
                {
                    fsRecordNew.Close();
                    fsRecordNew = null;
                }
                if (objReader != null)
                {
                    objReader.Close();
                    objReader = null;
                }
            }
            return strColValue;
        }

        /// <summary>
        /// Finds and reads the record with the given index
        /// </summary>
        /// <param name="p_strTableName">table name</param>
        /// <param name="p_strRecordIndex">Index key OR Pseudo Index value MSG ID</param>
        /// <param name="p_objParam">Query parameters</param>
        /// <param name="p_strType">data type for long values mblob type of message Id</param>
        /// <param name="p_appVariables">Application level variables</param>
        /// <returns>True if record exists and data read, false otherwise</returns>
        internal static bool FindRecord(string p_strTableName, string p_strRecordIndex, ref MsgParam p_objParam, ref string p_strType, EdbEngine.ApplicationVariables p_appVariables)
        {
            // Looks up one record of the named table by index and reads it through
            // ReadLeafPageGivenRecordKey, with p_objParam attached to the cached table object for
            // the duration of the call. Returns false if a stop was requested, the table is
            // unknown, no leaf page or key matches, or any exception occurs; both catch blocks
            // only log.
            bool blnStatus = default(bool);
            string strRecordIndex = "";
            int i32TableId = 0;
            EdbTable objEDBTable = null;
            int i32LowerPg = 0;
            int i32UpperPg = 0;
            B_PlusTree objTree = null;

            try
            {
                // A pending stop returns false before any key work or table access.
                if (p_appVariables.isStopEventRaised)
                {
                    return false;
                }
                // Keeps only the text after the last '-', so an index of "x-y-0A0B" becomes
                // "0A0B"; an index without '-' is used whole.
                if (p_strRecordIndex.Contains("-"))
                {
                    p_strRecordIndex = p_strRecordIndex.Remove(0, p_strRecordIndex.LastIndexOf("-") + 1);
                }
                // Outside format version 20, the key gets a "7F" prefix, plus an "08" suffix
                // unless the page size is 32768. So "0A0B" becomes "7F0A0B" on 32 KB pages and
                // "7F0A0B08" otherwise. Format version 20 uses the index unchanged.
                if (p_appVariables.m_formatVersion != 20)
                {
                    if (p_appVariables.m_intPageSize == 32768L ||
                        p_appVariables.m_intPageSize == 32768L)
                    {
                        strRecordIndex = "7F" + p_strRecordIndex;
                    }
                    else
                    {
                        strRecordIndex = "7F" + p_strRecordIndex + "08";
                    }
                }
                else
                {
                    strRecordIndex = p_strRecordIndex;
                }
                EdbEngine.ObjectHolder.m_objLogFile.Info("Find!!!");
                EdbEngine.ObjectHolder.m_objLogFile.Info("Wrapper Test Statement");
                EdbEngine.ObjectHolder.m_objLogFile.Info("Wrapper " + strRecordIndex);
                // Name to Id in Hash
                if (!p_appVariables.m_hshTabNameMap.Contains(p_strTableName))
                {
                    // An unknown table name raises EdbException, which the catch below logs, so
                    // the method returns false.
                    throw new EdbException((uint)EdbEngine.eState.DB_FAILED_TO_READ_TABLE_PG, "Could not find " + p_strTableName + " table");
                }
                i32TableId = (int)p_appVariables.m_hshTabNameMap[p_strTableName];
                // Table Obj by id from hash
                objEDBTable = (EdbTable)p_appVariables.m_hshEDBTable[i32TableId];
                // The tree helper is created per call. The parameters are attached next to the
                // table object held in m_hshEDBTable and detached in finally, so later lookups on
                // the same object do not see this call's parameters.
                objTree = new B_PlusTree(p_appVariables);
                // Set sender and receivers for table
                objEDBTable.m_objParam = p_objParam;
                //PgNo to search key
                if (p_appVariables.m_hshTabNameMap.Contains(p_strTableName))
                {
                    // With advance scan, the leaf-page collection prebuilt for this table id is
                    // searched with the key parsed as a hexadecimal big integer. This gives a
                    // lower and an upper candidate leaf page without any table read or tree
                    // descent.
                    if (p_appVariables.m_bIsAdvanceScan)
                    {
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Msg found!!!");
                        }
                        // leaf pg no to search key
                        ((LeafNodeDictionaryCollection<IntX, int>)p_appVariables.m_hshLeafPages[i32TableId]).Search(IntX.Parse(strRecordIndex, 16), out i32LowerPg, out i32UpperPg);
                    }
                    else
                    {
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Msg found!!!");
                        }
                        // Otherwise the table is read on every call to obtain its root page, and
                        // SearchLeafPage descends from that root to one leaf page. A result of 0
                        // means no leaf was found and is reported as
                        // DB_RECORD_WITH_INDEX_NOT_FOUND; i32UpperPg stays 0 on this path.
                        objEDBTable.ReadTable(false);
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Search root " + objEDBTable.m_i32RootPgNo.ToString());
                        i32LowerPg = objTree.SearchLeafPage(objEDBTable.m_i32RootPgNo, ref strRecordIndex);
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Rec found " + p_strTableName + " page " + i32LowerPg.ToString());
                        if (i32LowerPg == 0)
                        {
                            throw new EdbException((uint)EdbEngine.eState.DB_RECORD_WITH_INDEX_NOT_FOUND, "Could not find record with key " + p_strRecordIndex);
                        }
                    }
                    // The lower candidate is tried first and the upper one only if that fails; on
                    // the descent path the second attempt uses page 0.
                    blnStatus = objEDBTable.ReadLeafPageGivenRecordKey(i32LowerPg, ref strRecordIndex, ref objTree, ref p_strType);
                    if (!blnStatus)
                    {
                        blnStatus = objEDBTable.ReadLeafPageGivenRecordKey(i32UpperPg, ref strRecordIndex, ref objTree, ref p_strType);
                    }
                }
                else
                {
                    if (p_strTableName == "Msg")
                    {
                        throw new EdbException((uint)EdbEngine.eState.DB_FAILED_TO_READ_TABLE_PG, "Could not find " + p_strTableName + " table");
                    }
                    else
                    {
                        throw new EdbException((uint)EdbEngine.eState.DB_FAILED_TO_READ_MSG_TABLE_PG, "Could not find " + p_strTableName + " table");
                    }
                }
            }
            catch (EdbException exp)
            {
                // Both catches only log, so blnStatus stays false for any failure before a leaf
                // page has been read.
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.m_uintErrorCode.ToString() + " : " + exp.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            finally
            {
                // Detaching runs on every path, including failures, so the cached table does not
                // keep this call's parameter object.
                if (objEDBTable != null)
                {
                    objEDBTable.m_objParam = null;
                }
            }
            return blnStatus;
        }

        /// <summary>
        /// Finds and reads the record with the given index
        /// </summary>
        /// <param name="p_strTableName">table name</param>
        /// <param name="p_strRecordIndex">Index key OR Pseudo Index value MSG ID</param>
        /// <param name="p_strType">data type for long values mblob type of message Id</param>
        /// <param name="p_appVariables">Application level variables</param>
        /// <returns>True if record exists and data read, false otherwise</returns>
        internal static bool FindRecord(string p_strTableName, string p_strRecordIndex, ref string p_strType, EdbEngine.ApplicationVariables p_appVariables)
        {
            // Same lookup as the other overload but without a stop check, '-' trimming or attached
            // query parameters. When both candidate pages fail, it logs that and returns false.
            bool blStatus = default(bool);
            string strRecordIndex = "";
            int i32TableId = 0;
            EdbTable objEDBTable = null;
            int i32LowerPg = 0;
            int i32UpperPg = 0;
            B_PlusTree objTree = null;

            try
            {
                if (p_appVariables.m_formatVersion != 20)
                {
                    if (p_appVariables.m_intPageSize == 32768L ||
                        p_appVariables.m_intPageSize == 32768L)
                    {
                        strRecordIndex = "7F" + p_strRecordIndex;
                    }
                    else
                    {
                        strRecordIndex = "7F" + p_strRecordIndex + "08";
                    }
                }
                else
                {
                    strRecordIndex = p_strRecordIndex;
                }
                // Name to Id in Hash
                i32TableId = (int)p_appVariables.m_hshTabNameMap[p_strTableName];
                // Table Obj by id from hash
                objEDBTable = (EdbTable)p_appVariables.m_hshEDBTable[i32TableId];

                if (p_strTableName == "Msg")
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Wrapper " + strRecordIndex);
                }
                //PgNo to search key
                if (p_appVariables.m_hshTabNameMap.Contains(p_strTableName))
                {
                    objTree = new B_PlusTree(p_appVariables);
                    if (p_appVariables.m_bIsAdvanceScan)
                    {
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Msg found!!!");
                        }
                        i32TableId = (int)p_appVariables.m_hshTabNameMap[p_strTableName];
                        // leaf pg no to search key
                        ((LeafNodeDictionaryCollection<IntX, int>)p_appVariables.m_hshLeafPages[i32TableId]).Search(IntX.Parse(strRecordIndex, 16), out i32LowerPg, out i32UpperPg);
                    }
                    else
                    {
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Found!!!");
                        }
                        // Reading only when m_arlPages is null lets repeated lookups on one table
                        // reuse the root page found by an earlier ReadTable.
                        if (objEDBTable.m_arlPages == null)
                        {
                            objEDBTable.ReadTable(false);
                        }
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Root " + objEDBTable.m_i32RootPgNo.ToString());
                        }
                        i32LowerPg = objTree.SearchLeafPage(objEDBTable.m_i32RootPgNo, ref strRecordIndex);
                        if (i32LowerPg == 0)
                        {
                            throw new EdbException((uint)EdbEngine.eState.DB_RECORD_WITH_INDEX_NOT_FOUND, "Could not find record with key " + p_strRecordIndex);
                        }
                    }
                    blStatus = objEDBTable.ReadLeafPageGivenRecordKey(i32LowerPg, ref strRecordIndex, ref objTree, ref p_strType);
                    if (!blStatus)
                    {
                        // i32UpperPg is only set on the advance-scan path; on the descent path
                        // this second try uses page 0.
                        blStatus = objEDBTable.ReadLeafPageGivenRecordKey(i32UpperPg, ref strRecordIndex, ref objTree, ref p_strType);
                        if (!blStatus)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Record not found in second page also...");
                        }
                    }
                }
                else
                {
                    if (p_strTableName == "Msg")
                    {
                        throw new EdbException((uint)EdbEngine.eState.DB_FAILED_TO_READ_TABLE_PG, "Could not find " + p_strTableName + " table");
                    }
                    else
                    {
                        throw new EdbException((uint)EdbEngine.eState.DB_FAILED_TO_READ_MSG_TABLE_PG, "Could not find " + p_strTableName + " table");
                    }
                }
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.m_uintErrorCode.ToString() + " : " + exp.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return blStatus;
        }

        /// <summary>
        /// Reads the record with the given key from a leaf page
        /// </summary>
        /// <param name="f_intPageNo">page no</param>
        /// <param name="f_strSearchKey">search key</param>
        /// <param name="p_objTree">B-plus tree pointer</param>
        /// <param name="f_strType">column type</param>
        /// <returns>true if the record was found and read, false otherwise</returns>
        private bool ReadLeafPageGivenRecordKey(int f_intPageNo, ref string f_strSearchKey, ref B_PlusTree p_objTree, ref string f_strType)
        {
            // Loads the leaf page and walks its tags from the end of the page body, comparing each
            // record's full key with f_strSearchKey. On the first match it reads the record with
            // GetTableRecord and returns that call's result. Returns false when no tag matches or
            // a stop is requested.
            bool blnStatus = false;
            EdbPage objLeafPage = m_appVariables.m_objHelper.GetEdbPageInstance(f_intPageNo, m_appVariables);
            // Offset of the current tag counted back from the end of the page body: tag 0 sits at
            // m_intPgBodySize - 4, tag 1 at m_intPgBodySize - 8, and so on, each four bytes long.
            int i32OffSetToFirstTagBegining = 4;
            int i32RecordCounter = 0;
            short i16RecordOffset = 0, i16Size = 0, i16TagFlag = 0;
            Stream fsTemp = null;
            BinaryReader bwrReader = null;
            byte[] bufRawFourByteBuffer = new byte[sizeof(Int32)];
            byte[] bufPageBody = objLeafPage.pageBody;
            string strCommonKey = "", strPageKey = "";
            try
            {
                fsTemp = (Stream)new MemoryStream(bufPageBody);
                bwrReader = new BinaryReader(fsTemp);
                // Reads Each page tag which is at the fixed length from end - 32768 Bytes
                for (; i32RecordCounter < objLeafPage.m_pgHead.TagMicFree; i32RecordCounter++)
                {
                    // The per-tag try logs a bad tag and moves on. The offset advance after the
                    // catch still runs, so the next tag is read from the right place.
                    try
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        bwrReader.BaseStream.Seek(this.m_appVariables.m_intPgBodySize - i32OffSetToFirstTagBegining, SeekOrigin.Begin);
                        bufRawFourByteBuffer = bwrReader.ReadBytes(sizeof(Int32));
                        // ScanPageTag splits the four tag bytes into record offset, flag and size;
                        // tags it rejects, or whose offset is not below the page size, are
                        // skipped.
                        if (ScanPageTag(ref bufRawFourByteBuffer, out i16RecordOffset, out i16TagFlag, out i16Size, m_appVariables.m_intPageSize))
                        {
                            if (i16RecordOffset < m_appVariables.m_intPageSize)
                            {
                                // Tag 0 holds the page's common key, which every later tag's key
                                // is built on, so it is read before any comparison.
                                if (i32RecordCounter == 0)
                                {
                                    strCommonKey = p_objTree.GetCommonPageKey(ref bufPageBody, (short)i16RecordOffset, i16TagFlag, i16Size);
                                }
                                else
                                {
                                    // GetLocalPageKey may update i16TagFlag through ref on 16 KB
                                    // and 32 KB pages, and that updated flag is what
                                    // GetTableRecord receives on a match.
                                    strPageKey = this.GetLocalPageKey(ref objLeafPage, ref i16RecordOffset, ref i16TagFlag, ref i16Size, ref strCommonKey);
                                    // A page key exactly two characters shorter than the search
                                    // key gets "08" appended, matching the suffix FindRecord adds
                                    // on pages other than 32768 bytes. For example, "7F0A0B"
                                    // becomes "7F0A0B08" to match that search key.
                                    if (f_strSearchKey.Length == strPageKey.Length + 2)
                                    {
                                        strPageKey = strPageKey + "08";
                                    }
                                    if (f_strSearchKey == strPageKey)
                                    {
                                        // Get Data
                                        blnStatus = this.GetTableRecord(ref objLeafPage, ref i16RecordOffset, ref i16TagFlag, ref i16Size, ref f_strType, f_intPageNo);
                                        // The scan stops at the first matching key, so any later
                                        // record with the same key on this page is not read.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                    }
                    i32OffSetToFirstTagBegining += sizeof(Int32);
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            finally
            {
                if (fsTemp != null)
                {
                    fsTemp.Close();
                    fsTemp = null;
                }
                if (bwrReader != null)
                {
                    bwrReader.Close();
                    bwrReader = null;
                }
                bufRawFourByteBuffer = null;
                bufPageBody = null;
            }
            return blnStatus;
        }

        /// <summary>
        /// Gets index key 
        /// </summary>
        /// <param name="objEdbPg"></param>
        /// <param name="p_intRecOffset"></param>
        /// <param name="p_i16TagFlg"></param>
        /// <param name="p_i16Size"></param>
        /// <param name="m_strCommonKey"></param>
        /// <returns></returns>
        public string GetLocalPageKey(ref EdbPage objEdbPg, ref short p_intRecOffset, ref short p_i16TagFlg, ref short p_i16Size, ref string m_strCommonKey)
        {
            // Builds the full hex key of one record: the first common-key-size bytes of the page's
            // common key, at two hex characters per byte, followed by the record's own local key
            // bytes. For example, with common key "7F0A0BCC", a common size of 3 and local byte
            // 0xDD, the result is "7F0A0BDD". It returns an empty string for a zero-length record
            // and on any error, logging instead of throwing.
            short i16CommonKeySize = 0, i16LocalKeySize = 0;
            byte[] bufRecord = null;
            string strPrefKey = "", strPageKey = "";
            Stream fsTemp = null, fsData = null;
            BinaryReader objReader = null, objRecordreader = null;
            try
            {
                fsTemp = new MemoryStream(objEdbPg.pageBody);
                objReader = new BinaryReader(fsTemp);
                //Skip to page start location
                objReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                // ReadBytes clamps at the end of the page, so a record past the end gives a short
                // or empty buffer, and an empty one returns "".
                bufRecord = objReader.ReadBytes(p_i16Size);
                if (bufRecord.Length != 0)
                {
                    fsData = new MemoryStream(bufRecord);
                    objRecordreader = new BinaryReader(fsData);
                    // On 16 KB and 32 KB pages the flag is re-derived from the record's first
                    // word, which overwrites the caller's p_i16TagFlg through ref. The same word
                    // is then read again as a key size.
                    if (m_appVariables.m_intPageSize == 32768
                        || m_appVariables.m_intPageSize == 16384)
                    {
                        ushort i16RecOffset = objRecordreader.ReadUInt16();
                        // Get unused bytes indicator
                        p_i16TagFlg = (short)this.GetPageTagFlag(ref i16RecOffset);
                        // reset the position to 0
                        objRecordreader.BaseStream.Position -= 2;
                    }
                    // Read if  common key prefix was added to the key
                    if ((p_i16TagFlg & 0x0004) == 0x0004)
                        i16CommonKeySize = (short)(BitConverter.ToInt16(objRecordreader.ReadBytes(2), 0) & 0x1FFF);
                    // Read Prefix and Local Key infor
                    i16LocalKeySize = (short)(BitConverter.ToInt16(objRecordreader.ReadBytes(2), 0) & 0x1FFF);
                    if (i16LocalKeySize < 0)
                    {
                        throw new EdbException((uint)EdbEngine.eState.DB_INVALID_INDEX_PAGE, "Invalid key-size value in record");
                    }

                    // Some records have key-size=0. (Empty records inserted by a user?. 
                    //However priors algorithm returns 2 zero keys)
                    if (i16LocalKeySize != 0)
                    {
                        // BitConverter.ToString renders bytes as dash-separated hex pairs, so
                        // removing the dashes turns bytes 0A 1B into "0A1B". A key size of 0
                        // leaves the local part empty.
                        strPrefKey = BitConverter.ToString(objRecordreader.ReadBytes(i16LocalKeySize));
                        strPrefKey = strPrefKey.Replace("-", "");
                    }
                    // Form the whole key
                    if (i16CommonKeySize != 0)
                    {
                        // The common size counts bytes, so it is doubled to count hex characters.
                        // A common key shorter than that makes Substring throw, and the method
                        // then returns an empty string.
                        strPageKey = m_strCommonKey.Substring(0, i16CommonKeySize * 2);
                    }
                    strPageKey += strPrefKey;
                }
            }
            catch (EdbException excep)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info("Error :" + excep.m_uintErrorCode.ToString() + " " + excep.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(excep.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            finally
            {
                bufRecord = null;
                if (fsTemp != null)
                {
                    fsTemp.Close();
                    fsTemp = null;
                }
                if (objRecordreader != null)
                {
                    objRecordreader.Close();
                    objRecordreader = null;
                }
                if (fsData != null)
                {
                    fsData.Close();
                    fsData = null;
                }
                if (objReader != null)
                {
                    objReader.Close();
                    objReader = null;
                }
            }
            return strPageKey;
        }

        /// <summary>
        /// returns long data 
        /// </summary>
        /// <param name="p_intPageNo">page number of leaf page</param>
        /// <param name="p_strSearchKey">search index key</param>
        /// <param name="p_objTree">B-plus tree pointer</param>
        /// <param name="p_strColType">column type</param>
        /// <param name="p_blIsCompressed">param is Compressed specify if the data is compressed</param>
        /// <param name="p_strData">long data in hex string fomat</param>
        /// <returns>true if record found, false otherwise</returns>
        private bool GetLongLeafPageRecGivenIdxKey(int p_intPageNo, ref string p_strSearchKey, ref B_PlusTree p_objTree, ref string p_strColType, ref bool p_blIsCompressed, string p_strColName, out int p_intLongValSize, out string p_strData)
        {
            // Scans a leaf page like ReadLeafPageGivenRecordKey, but compares keys after
            // left-padding and, on a match, extracts the long value with GetLongValueRecord into
            // p_strData and p_intLongValSize. Returns true as soon as a key matches, even if the
            // extraction logged an error and gave null. Unlike ReadLeafPageGivenRecordKey, there
            // is no stop check, and an exception on any tag ends the scan because the counter and
            // offset advance inside the try.
            bool blnStatus = false;
            EdbPage objLeafPage = null;
            int i32OffSetToFirstTagBegining = 4;
            int i32RecordCounter = 0;
            short i16RecordOffset = 0, i16Size = 0, i16TagFlag = 0;
            byte[] bufRawFourByteBuffer = new byte[sizeof(Int32)];
            byte[] bufPageBody = null;
            string strCommonKey = null, strPageKey = null;
            p_strData = "";
            p_intLongValSize = 0;
            Stream fsTemp = null;
            BinaryReader bwrReader = null;

            try
            {
                // The page is loaded inside the try, so a failed load is logged and reported as
                // false.
                objLeafPage = m_appVariables.m_objHelper.GetEdbPageInstance(p_intPageNo, m_appVariables);
                bufPageBody = objLeafPage.pageBody;
                fsTemp = (Stream)new MemoryStream(bufPageBody);
                bwrReader = new BinaryReader(fsTemp);
                // Reads Each page tag which is at the fixed length from end - 32768 Bytes
                while (i32RecordCounter < objLeafPage.m_pgHead.TagMicFree)
                {
                    try

                    {
                        bwrReader.BaseStream.Seek(m_appVariables.m_intPgBodySize - i32OffSetToFirstTagBegining, SeekOrigin.Begin);
                        bufRawFourByteBuffer = bwrReader.ReadBytes(sizeof(Int32));
                        if (ScanPageTag(ref bufRawFourByteBuffer, out i16RecordOffset, out i16TagFlag, out i16Size, m_appVariables.m_intPageSize))
                        {
                            if (i16RecordOffset < m_appVariables.m_intPageSize)
                            {
                                if (i32RecordCounter == 0)
                                {
                                    // As in ReadLeafPageGivenRecordKey, tag 0 supplies the common
                                    // key used by every later key comparison.
                                    strCommonKey = p_objTree.GetCommonPageKey(ref bufPageBody, (short)i16RecordOffset, i16TagFlag, i16Size);
                                }
                                else
                                {
                                    strPageKey = this.GetLocalPageKey(ref objLeafPage, ref i16RecordOffset, ref i16TagFlag, ref i16Size, ref strCommonKey);
                                    if (this.m_strTableName == "1-23")
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Full Key ->" + strPageKey);
                                    }
                                    // Shorter page keys are left-padded with '0' to the search key
                                    // length, so "A0B" becomes "0A0B" against a four-character
                                    // search key; a longer page key is left as it is and cannot
                                    // match.
                                    if (strPageKey.Length < p_strSearchKey.Length)
                                    {
                                        while (strPageKey.Length != p_strSearchKey.Length)
                                        {
                                            strPageKey = "0" + strPageKey;
                                        }
                                    }
                                    if (p_strSearchKey == strPageKey)
                                    {
                                        // Get Data
                                        p_strData = this.GetLongValueRecord(ref objLeafPage, ref i16RecordOffset, ref i16TagFlag, ref i16Size, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName);
                                        blnStatus = true;
                                        break;
                                    }
                                }
                            }
                        }
                        i32OffSetToFirstTagBegining += sizeof(Int32);
                        i32RecordCounter++;

                    }
                    catch (Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                        // Breaking here means one bad tag abandons the rest of the page, and the
                        // method returns false unless a match was already recorded.
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            finally
            {
                if (fsTemp != null)
                {
                    fsTemp.Close();
                    fsTemp = null;
                }
                if (bwrReader != null)
                {
                    bwrReader.Close();
                    bwrReader = null;
                }

                bufRawFourByteBuffer = null;
                bufPageBody = null;
            }
            return blnStatus;
        }

        /// <summary>
        /// returns long data 
        /// </summary>
        /// <param name="p_intPageNo">page number of leaf page</param>
        /// <param name="p_strSearchKey">search index key</param>
        /// <param name="p_objTree">B-plus tree pointer</param>
        /// <param name="p_strColType">column type</param>
        /// <param name="p_blIsCompressed">param is Compressed specify if the data is compressed</param>
        /// <param name="p_strData">long data in hex string fomat</param>
        /// <returns>true if record found, false otherwise</returns>
        private bool GetLongLeafPageRecGivenIdxKey(ref EdbPage f_objLeafPg, int p_intPageNo, ref string p_strSearchKey, ref B_PlusTree p_objTree, ref string p_strColType, ref bool p_blIsCompressed, string p_strColName, out int p_intLongValSize, out string p_strData, out byte[] p_longData, bool p_bIsChunkOfSameData)
        {
            // Same scan over a page the caller has already loaded. Binary and long-binary columns
            // are read through GetLongValueRecordInBytes, so their data arrives in p_longData
            // while p_strData is empty; other types go through GetLongValueRecord.
            // p_bIsChunkOfSameData is passed through to control whether compression detection can
            // set p_blIsCompressed.
            bool blnStatus = false;
            p_strData = "";
            p_intLongValSize = 0;
            Stream fsTemp = null;
            BinaryReader bwrReader = null;
            int i32OffSetToFirstTagBegining = 4;
            int i32RecordCounter = 0;
            short i16RecordOffset = 0, i16Size = 0, i16TagFlag = 0;
            byte[] bufRawFourByteBuffer = new byte[sizeof(Int32)];
            byte[] bufPageBody = null;
            byte[] bytLongData = null;
            string strCommonKey = null, strPageKey = null;

            try
            {
                bufPageBody = f_objLeafPg.pageBody;
                fsTemp = (Stream)new MemoryStream(bufPageBody);
                bwrReader = new BinaryReader(fsTemp);
                // Reads Each page tag which is at the fixed length from end - 32768 Bytes
                while (i32RecordCounter < f_objLeafPg.m_pgHead.TagMicFree)
                {
                    try
                    {
                        bwrReader.BaseStream.Seek(m_appVariables.m_intPgBodySize - i32OffSetToFirstTagBegining, SeekOrigin.Begin);
                        bufRawFourByteBuffer = bwrReader.ReadBytes(sizeof(Int32));
                        if (ScanPageTag(ref bufRawFourByteBuffer, out i16RecordOffset, out i16TagFlag, out i16Size, m_appVariables.m_intPageSize))
                        {
                            if (i16RecordOffset < m_appVariables.m_intPageSize)
                            {
                                if (i32RecordCounter == 0)
                                {
                                    strCommonKey = p_objTree.GetCommonPageKey(ref bufPageBody, (short)i16RecordOffset, i16TagFlag, i16Size);
                                }
                                else
                                {
                                    strPageKey = this.GetLocalPageKey(ref f_objLeafPg, ref i16RecordOffset, ref i16TagFlag, ref i16Size, ref strCommonKey);
                                    if (this.m_strTableName == "1-23")
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Full Key ->" + strPageKey);
                                    }
                                    if (strPageKey.Length < p_strSearchKey.Length)
                                    {
                                        while (strPageKey.Length != p_strSearchKey.Length)
                                        {
                                            strPageKey = "0" + strPageKey;
                                        }
                                    }
                                    if (p_strSearchKey == strPageKey)
                                    {
                                        // Get Data
                                        if (p_strColType == EdbEngine.ColumnTypes.JET_coltypBinary.ToString() || p_strColType == EdbEngine.ColumnTypes.JET_coltypLongBinary.ToString())
                                        {
                                            p_strData = this.GetLongValueRecordInBytes(ref f_objLeafPg, ref i16RecordOffset, ref i16TagFlag, ref i16Size, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName, out bytLongData, p_bIsChunkOfSameData);
                                        }
                                        else
                                        {
                                            p_strData = this.GetLongValueRecord(ref f_objLeafPg, ref i16RecordOffset, ref i16TagFlag, ref i16Size, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName);
                                        }
                                        blnStatus = true;
                                        break;
                                    }
                                }
                            }
                        }
                        i32OffSetToFirstTagBegining += sizeof(Int32);
                        i32RecordCounter++;
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                        // As in the other overload, one failing tag stops the whole page scan.
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            finally
            {
                if (fsTemp != null)
                {
                    fsTemp.Close();
                    fsTemp = null;
                }
                if (bwrReader != null)
                {
                    bwrReader.Close();
                    bwrReader = null;
                }

                bufRawFourByteBuffer = null;
                bufPageBody = null;
                // p_longData is assigned in finally, so the out parameter is set on every path; it
                // is null when no key matched, the column is not binary, or no bytes were
                // produced.
                p_longData = bytLongData;
            }
            return blnStatus;
        }
        #endregion
    }
}
