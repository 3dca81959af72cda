/*
 * Turns the raw bytes of a table record into readable column values and reassembles long values
 * that are stored apart from the record. GetTaggedColumnValues walks a record's tag array and
 * takes each value's bytes from the offsets between entries. It then either decodes them with
 * GetColumnValue or getExchange2010Categories or, when the value's flag byte marks a long-value
 * reference, follows the key through GatherLongValueData or GatherLongValueDataArray.
 * GetVariableColumnValues does the same for the variable-length section using its cumulative
 * end-offset array. The long-value gatherers share one key scheme (a 32-bit id in the upper half,
 * the running byte count in the lower half), searched either in the tree rooted at
 * m_i32LongValueRoot or, through ValidateLongKeyValuePositions, in raw log file bytes.
 * GetTaggedColumnValues leaves each flag byte in m_iColumnFlagId for GetColumnValue to read.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Class encapsulating the actual information within the table.
    /// This class parses the actual data from the tables.
    /// </summary>
    internal partial class EdbTable
    {
        #region Private Methods

        /// <summary>
        /// This method parses out all the tagged columns for a table.
        /// Tagged columns are ones shared between different topologies of the tree under a node page.
        /// </summary>
        /// <param name="p_objBinRead">Binary Reader object</param>
        /// <param name="p_objTable">Templale Page which gives the column definition of the table</param>
        /// <param name="p_hshOrgTable"> </param>
        /// <param name="p_i16Size"> </param>
        /// <returns> a hash table containing the name and values of the tagged columns</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Hashtable GetTaggedColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref short p_i16Size)
        {
            // Stays null if a read fails before the table is created, so callers can get null as
            // well as a partly filled table; failures below are logged or swallowed rather than
            // thrown.
            Hashtable hshTab = null;
            int i32RecordPosition = 0;
            try
            {
                // Start of the tagged area; the last value's length is measured from this
                // position.
                i32RecordPosition = (int)p_objBinRead.BaseStream.Position;
                // These first four bytes are the first tag entry: its tag id, then its data
                // offset.
                ushort i16DataIdx = p_objBinRead.ReadUInt16();
                ushort i16NoTag = p_objBinRead.ReadUInt16();
                hshTab = new Hashtable();

                // The first entry's offset, with its two flag bits masked off, points just past
                // the tag array, and each entry takes four bytes, so it also gives the entry
                // count: an offset of 12 means 12 / 4 = 3 entries.
                int iTagCount = (ushort)(i16NoTag & 0x3FFF) / 4;
                // Step back over the entry just peeked so the loop below reads every entry, the
                // first included, from the start of the array.
                p_objBinRead.BaseStream.Seek(p_objBinRead.BaseStream.Position - 4, SeekOrigin.Begin);
                EdbTaggedColumn[] arrTaggedCol = new EdbTaggedColumn[iTagCount];

                int iVal = 0;
                string result = "";
                byte[] data = null;
                ushort prevTagID = 0;
                bool isUnorderdTags = false;

                // First pass reads all entries so each value's length can later be taken from the
                // next entry's offset.
                for (int iLoopCount = 0; iLoopCount < iTagCount; iLoopCount++)
                {
                    // A raised stop event breaks out of either pass, returning whatever values
                    // were stored so far.
                    if (m_appVariables.isStopEventRaised) break;
                    arrTaggedCol[iLoopCount] = new EdbTaggedColumn();
                    arrTaggedCol[iLoopCount].m_ui16TagID = p_objBinRead.ReadUInt16();
                    arrTaggedCol[iLoopCount].m_ui16Offset = p_objBinRead.ReadUInt16();
                    // Bit 0x4000 of the offset marks a value that begins with a flag byte, which
                    // the second pass strips before decoding.
                    if ((ushort)(arrTaggedCol[iLoopCount].m_ui16Offset & 0x4000) == 0x4000)
                    {
                        //Flag is present meaning that the column value is compressed
                        arrTaggedCol[iLoopCount].m_blTagFlgPresent = true;
                    }
                    if (m_appVariables.m_intPageSize != 16384 && m_appVariables.m_intPageSize != 32768)
                    {
                        //on 16K and 32K pages the offset keeps its upper bits
                        arrTaggedCol[iLoopCount].m_ui16Offset = (ushort)(arrTaggedCol[iLoopCount].m_ui16Offset & 0x3FFF);
                    }
                }
                long l64OffsetVal = p_objBinRead.BaseStream.Position;
                // After the first pass the stream sits just past the tag array, at the first
                // value, and this pass reads the values one after another from here rather than
                // seeking to each offset.
                for (int iLoopCount = 0; iLoopCount < iTagCount; iLoopCount++)
                {
                    if (m_appVariables.isStopEventRaised) break;

                    #region Check

                    // Validate case occurrence of Tag Id Drop down. In this case, the tag id is not dropped eventually.
                    // This is an attempt to identify the exceptional cases
                    if (arrTaggedCol[iLoopCount].m_ui16TagID > prevTagID)
                    {
                        // prevTagID keeps the highest id seen so far; equal ids change nothing.
                        prevTagID = arrTaggedCol[iLoopCount].m_ui16TagID;
                    }
                    else if (arrTaggedCol[iLoopCount].m_ui16TagID < prevTagID)
                    {
                        // Once any later id is lower, isUnorderdTags stays set for the rest of the
                        // record, and every later value except a binary long value goes to
                        // p_hshOrgTable instead of the returned table.
                        isUnorderdTags = true;
                    }
                    #endregion

                    if (iLoopCount != iTagCount - 1)
                    {
                        // A value's length is the gap to the next entry's offset: offsets 12, 20
                        // and 25 give 8 bytes for the first value and 5 for the second.
                        iVal = arrTaggedCol[iLoopCount + 1].m_ui16Offset - arrTaggedCol[iLoopCount].m_ui16Offset;
                    }
                    else
                    {
                        // The last value runs up to p_i16Size as a stream position: with the area
                        // starting at 100, an offset of 25 and p_i16Size 140, the value is 140 -
                        // (100 + 25) = 15 bytes.
                        iVal = p_i16Size - (i32RecordPosition + arrTaggedCol[iLoopCount].m_ui16Offset);
                    }
                    // validate case of Unordered Tag Ids
                    if (iVal < 0)
                    {
                        // A negative length, as when offsets do not rise with the entries, makes
                        // the value take everything left in the stream.
                        iVal = (int)p_objBinRead.BaseStream.Length - (int)p_objBinRead.BaseStream.Position;
                    }
                    // Bytes are consumed even for unknown tag ids so the stream stays at the start
                    // of the next value.
                    byte[] arrColVal = p_objBinRead.ReadBytes(iVal);

                    // Only ids defined as tagged columns in the template table are decoded; the
                    // bytes of other ids are dropped.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)arrTaggedCol[iLoopCount].m_ui16TagID))
                    {
                        EdbColumn _objCol = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)arrTaggedCol[iLoopCount].m_ui16TagID];
                        // On 32K pages every tagged value is treated as starting with a flag byte,
                        // whether or not bit 0x4000 is set.
                        if (arrTaggedCol[iLoopCount].m_blTagFlgPresent || m_appVariables.m_intPageSize == 32768)
                        {
                            arrTaggedCol[iLoopCount].m_intTagFlagId = arrColVal[0];

                            // newTemp is the value without its flag byte; a one-byte value leaves
                            // it empty.
                            byte[] newTemp = new byte[arrColVal.Length - 1];
                            try
                            {
                                Array.Copy(arrColVal, 1, newTemp, 0, arrColVal.Length - 1);
                            }
                            catch (Exception) { }

                            bool is2010Windows = false;
                            // m_iColumnFlagId keeps this flag byte after the loop moves on;
                            // GetColumnValue checks it in its long binary branch when
                            // f_blIsCompressed is false, including for later values that have no
                            // flag byte of their own.
                            m_iColumnFlagId = arrTaggedCol[iLoopCount].m_intTagFlagId;
                            // Flag bit 0x02 is passed on to the decoders as their compressed
                            // argument.
                            if ((arrTaggedCol[iLoopCount].m_intTagFlagId & 0x02) == 0x02)
                                is2010Windows = true;


                            // Flag bit 0x04 means the value is a reference: its first four bytes
                            // form the long-value id whose chunks are gathered from the long-value
                            // tree.
                            if ((arrTaggedCol[iLoopCount].m_intTagFlagId & 0x04) == 0x04)
                            {
                                UInt64 i64Temp = System.BitConverter.ToUInt32(newTemp, 0);
                                // Binary long values are stored as joined raw bytes rather than a
                                // string; result is reset so the string handling after this branch
                                // skips them.
                                if (_objCol.m_strColType == "JET_coltypLongBinary" || _objCol.m_strColType == "JET_coltypBinary")
                                {
                                    result = "";
                                    data = GatherLongValueDataArray(i64Temp, _objCol.m_strColType, is2010Windows, _objCol.m_strColName);
                                    try
                                    {
                                        hshTab.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID, data);
                                    }
                                    catch (ArgumentException)
                                    {
                                        // A repeated tag id keeps this value in p_hshOrgTable, as the other paths do.
                                        try
                                        {
                                            p_hshOrgTable.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID, data);
                                        }
                                        catch (Exception ex1)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex1.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex1.StackTrace);
                                        }
                                    }
                                }
                                else
                                    result = GatherLongValueData(i64Temp, _objCol.m_strColType, is2010Windows, _objCol.m_strColName);
                                // An empty gathered string, as when no long-value chunk was found,
                                // is not stored at all.
                                if (result != "")
                                {
                                    try
                                    {
                                        #region Code to handle Tagged Columns value

                                        if (isUnorderdTags)
                                        {
                                            // Unordered Tag Ids
                                            try
                                            {
                                                EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)arrTaggedCol[iLoopCount].m_ui16TagID];
                                                // Out-of-order values are stored in the caller's
                                                // p_hshOrgTable under their tag id; a repeat of an
                                                // id already there is logged as an error and
                                                // dropped.
                                                p_hshOrgTable.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID,
                                                    result);
                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                            }
                                        }
                                        else
                                            hshTab.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID, result);

                                        #endregion
                                    }
                                    catch (Exception ex)
                                    {
                                        // A duplicate key in the returned table is recognised by
                                        // the exception message; the value then moves to
                                        // p_hshOrgTable if the id is a known column, and any other
                                        // failure is only logged.
                                        if (ex.Message.Contains("Item has already been added"))
                                        {
                                            if (p_objTable.m_hshAllColumns.ContainsKey((int)arrTaggedCol[iLoopCount].m_ui16TagID))
                                            {
                                                try
                                                {
                                                    EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)arrTaggedCol[iLoopCount].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID,
                                                        result);
                                                }
                                                catch (Exception ex1)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex1.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex1.StackTrace);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                                        }
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // For the Exchange 2010 format, the column named MS8003 is
                                    // decoded by getExchange2010Categories instead of by its type.
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2010
                                        && _objCol.m_strColName.ToUpper() == "MS8003")
                                    {
                                        result = getExchange2010Categories(newTemp);
                                    }
                                    else
                                    {
                                        // Other flagged values are decoded by column type from the
                                        // bytes after the flag byte.
                                        result = GetColumnValue(newTemp, _objCol.m_strColType, is2010Windows);
                                    }

                                    #region Code to handle Tagged Columns value

                                    if (isUnorderdTags)
                                    {
                                        // Unordered Tag Ids
                                        try
                                        {
                                            EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)arrTaggedCol[iLoopCount].m_ui16TagID];
                                            // Here the value is decoded again with the column type
                                            // taken from m_hshAllColumns rather than the
                                            // template's tagged column, and the Exchange 2010
                                            // category handling is not applied.
                                            p_hshOrgTable.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID,
                                                GetColumnValue(newTemp, objCol.m_strColType, is2010Windows));
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                        }
                                    }
                                    else
                                        hshTab.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID, result);

                                    #endregion

                                }
                                catch (Exception ex)
                                {
                                    // Same duplicate handling as the long-value path, except the
                                    // value is decoded again with the type from m_hshAllColumns
                                    // before going into p_hshOrgTable.
                                    if (ex.Message.Contains("Item has already been added"))
                                    {
                                        if (m_hshAllColumns.ContainsKey((int)arrTaggedCol[iLoopCount].m_ui16TagID))
                                        {
                                            try
                                            {
                                                EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)arrTaggedCol[iLoopCount].m_ui16TagID];
                                                p_hshOrgTable.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID,
                                                    GetColumnValue(newTemp, objCol.m_strColType, is2010Windows));
                                            }
                                            catch (Exception ex1)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex1.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex1.StackTrace);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // Values with no flag byte are decoded whole and always treated as
                                // uncompressed.
                                result = GetColumnValue(arrColVal, _objCol.m_strColType, false);

                                #region Code to handle Tagged Columns value

                                if (isUnorderdTags)
                                {
                                    // Unordered Tag Ids
                                    try
                                    {
                                        EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)arrTaggedCol[iLoopCount].m_ui16TagID];
                                        p_hshOrgTable.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID,
                                            GetColumnValue(arrColVal, objCol.m_strColType, false));
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                    }
                                }
                                else
                                    hshTab.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID, result);

                                #endregion
                            }
                            catch (Exception ex)
                            {
                                // A duplicate id moves the value, decoded again with the type from
                                // m_hshAllColumns, into p_hshOrgTable; other failures are dropped
                                // silently.
                                if (ex.Message.Contains("Item has already been added"))
                                {
                                    if (m_hshAllColumns.ContainsKey((int)arrTaggedCol[iLoopCount].m_ui16TagID))
                                    {
                                        try
                                        {
                                            EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)arrTaggedCol[iLoopCount].m_ui16TagID];
                                            p_hshOrgTable.Add((int)arrTaggedCol[iLoopCount].m_ui16TagID,
                                                GetColumnValue(arrColVal, objCol.m_strColType, false));
                                        }
                                        catch (Exception ex1)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex1.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex1.StackTrace);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure reaching here, such as running out of bytes for the tag entries,
                // ends the whole record; the values stored so far are still returned.
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return hshTab;
        }

        /// <summary>
        /// Method to read out the ExchagneServer 2010 Message categories
        /// </summary>
        /// <param name="p_btColVal">Column value</param>
        /// <returns>Categories as String</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getExchange2010Categories(byte[] p_btColVal)
        {
            try
            {
                byte[] res = null;
                string hexValue = BitConverter.ToString(p_btColVal).Replace("-", "");
                BinaryReader br = new BinaryReader(new MemoryStream(p_btColVal));
                // The value carries a 16-bit offset at bytes 2 and 3 that points at the category
                // text inside the same value.
                br.BaseStream.Position = 2;
                UInt16 uiOffset = br.ReadUInt16();
                br.BaseStream.Position = uiOffset;
                // Everything from that offset to the end is the text: a 10-byte value with offset
                // 6 yields bytes 6 to 9, while an offset at or past the end reads nothing and
                // returns an empty string.
                if (br.BaseStream.Length - br.BaseStream.Position > 0)
                {
                    res = br.ReadBytes((int)(br.BaseStream.Length - br.BaseStream.Position));
                }
                br.Close();
                if (null != res)
                {
                    // IsUnicode chooses between UTF-16 and ASCII decoding of the category bytes.
                    if (m_appVariables.m_objHelper.IsUnicode(ref res))
                        return new UnicodeEncoding().GetString(res);
                    else
                        return new ASCIIEncoding().GetString(res);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // A value shorter than four bytes fails reading the offset and ends here, yielding
                // an empty string.
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return string.Empty;

        }

        /// <summary>
        /// Method for getting the variable column values.
        /// This method takes the variable column offsets and the size offsets from the table page data
        /// and reads the value from the file stream.
        /// </summary>
        /// <param name="p_objBinRead"> </param>
        /// <param name="p_objTable">Templale Page which gives the column definition of the table</param>
        /// <param name="p_i32DDHOff"> </param>
        /// <param name="p_i16VarOff"> </param>
        /// <param name="p_i16NoOfVarCols"> </param>
        /// <returns> an array holding the variable column values.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string[] GetVariableColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref int p_i32DDHOff, ref ushort p_i16VarOff, ref ushort p_i16NoOfVarCols)
        {
            string[] strVarColValues = null;
            ushort[] varSizes = null;
            try
            {
                // One slot per variable column; the loop index into these arrays also indexes
                // m_arlVarColIdx.
                strVarColValues = new string[p_i16NoOfVarCols];
                varSizes = new ushort[p_i16NoOfVarCols];
                // The offset array sits p_i16VarOff bytes into the record that starts at
                // p_i32DDHOff.
                p_objBinRead.BaseStream.Seek(p_i32DDHOff + p_i16VarOff, SeekOrigin.Begin);
                ushort tempOff = 0;
                ushort prevOff = 0;
                for (int iLoopCount = 0; iLoopCount < p_i16NoOfVarCols; iLoopCount++)
                {
                    if (m_appVariables.isStopEventRaised) break;
                    // Each entry is the end offset of its value within the data area, so sizes are
                    // the differences between successive entries.
                    tempOff = p_objBinRead.ReadUInt16();
                    if ((ushort)(tempOff & 0x8000) != 0x8000)
                    {
                        //Value having zero length is a null column value which is automatically
                        //skipped.
                        if (iLoopCount != 0)
                        {
                            // Offsets 6, 0x8006 and 10 give sizes 6, 0 and 4: the null entry keeps
                            // size 0 and does not move prevOff, so the next size is measured from
                            // the last non-null end.
                            varSizes[iLoopCount] = (ushort)(tempOff - prevOff);
                        }
                        else
                            varSizes[iLoopCount] = tempOff;
                        prevOff = tempOff;
                    }
                }
                // The data area follows the offset array directly, so values are read in order
                // from where the first loop left the stream.
                UnicodeEncoding ue = new UnicodeEncoding();
                for (int iLoopCount = 0; iLoopCount < p_i16NoOfVarCols; iLoopCount++)
                {
                    if (m_appVariables.isStopEventRaised) break;
                    // The i-th offset belongs to the column whose key is the i-th entry of
                    // m_arlVarColIdx.
                    EdbColumn objCol = (EdbColumn)p_objTable.m_hshVarColumns[p_objTable.m_arlVarColIdx[iLoopCount]];
                    if (objCol.m_strColType == "JET_coltypText")
                    {
                        byte[] data = p_objBinRead.ReadBytes(varSizes[iLoopCount]);

                        // Text is decoded as UTF-16; a null column reads zero bytes and gives an
                        // empty string.
                        strVarColValues[iLoopCount] = ue.GetString(data);
                    }
                    else if (objCol.m_strColType == "JET_coltypBinary")
                    {
                        byte[] data = p_objBinRead.ReadBytes(varSizes[iLoopCount]);

                        // Binary values become uppercase hex with the separators removed.
                        strVarColValues[iLoopCount] = BitConverter.ToString(data);
                        strVarColValues[iLoopCount] = strVarColValues[iLoopCount].Replace("-", "");
                    }
                    else if (objCol.m_strColType == "JET_coltypLongBinary" ||
                        objCol.m_strColType == "JET_coltypLongText" ||
                        objCol.m_strColType == "JET_coltypSLV")
                    {
                        // Long types get a fixed placeholder naming the type instead of their
                        // bytes.
                        strVarColValues[iLoopCount] = objCol.m_strColType + " datain Variable length section";
                    }
                    else
                    {
                        strVarColValues[iLoopCount] = "Unknown";
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any failure is swallowed, leaving the remaining slots null in the returned array.
            return strVarColValues;
        }
        /// <summary>
        /// Method to convert the byte stream to corresponding colomn type string value.
        /// </summary>
        /// <param name="p_btColVal"> </param>
        /// <param name="f_strType"> </param>
        /// <param name="f_blIsCompressed"> </param>
        /// <returns> a column value as string</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetColumnValue(byte[] p_btColVal, string f_strType, bool f_blIsCompressed)
        {
            byte[] temp = null;


            // Dispatches on the column type name; fixed-size types are read from the start of the
            // array with BitConverter in the machine's byte order, and a too-short array throws to
            // the caller, which in this file always wraps the call in a try.
            switch (f_strType)
            {
                case "JET_coltypBit":
                    bool i8TemBit = BitConverter.ToBoolean(p_btColVal, 0);
                    return i8TemBit.ToString();
                case "JET_coltypUnsignedByte":
                    return p_btColVal[0].ToString(); ;
                case "JET_coltypShort":
                    Int16 i16Temp = BitConverter.ToInt16(p_btColVal, 0);
                    return i16Temp.ToString();
                case "JET_coltypLong":
                    int i32Temp = BitConverter.ToInt32(p_btColVal, 0);
                    return i32Temp.ToString();
                case "JET_coltypCurrency":
                    Int64 i64Temp = BitConverter.ToInt64(p_btColVal, 0);
                    return i64Temp.ToString();
                case "JET_coltypIEEESingle":
                    float r32Temp = BitConverter.ToSingle(p_btColVal, 0);
                    return r32Temp.ToString();
                case "JET_coltypIEEEDouble":
                    double r64Temp = BitConverter.ToDouble(p_btColVal, 0);
                    return r64Temp.ToString();
                case "JET_coltypDateTime":
                    // The 64-bit value is a Windows file time, 100-nanosecond ticks since 1601
                    // UTC, converted to local time before formatting.
                    DateTime datValue = DateTime.FromFileTime(BitConverter.ToInt64(p_btColVal, 0));
                    return datValue.ToString();
                case "JET_coltypUnsignedLong":
                    UInt32 ui32Temp = BitConverter.ToUInt32(p_btColVal, 0);
                    return ui32Temp.ToString();
                case "JET_coltypLongLong":
                    i64Temp = BitConverter.ToInt64(p_btColVal, 0);
                    return i64Temp.ToString();
                case "JET_coltypGUID":
                    // The Guid constructor needs exactly 16 bytes; any other length throws.
                    Guid objGuid = new Guid(p_btColVal);
                    return objGuid.ToString();
                case "JET_coltypUnsignedShort":
                    UInt16 ui16Temp = BitConverter.ToUInt16(p_btColVal, 0);
                    return ui16Temp.ToString();
                case "JET_coltypBinary":
                    // Compressed binary: a leading byte of 0x18 selects DecompressWin2k3, any
                    // other byte the ASCII decompression, and either result is returned as hex.
                    if (f_blIsCompressed)
                    {
                        if (p_btColVal[0] == 0x18)
                        {
                            m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out temp);
                            return BitConverter.ToString(temp).Replace("-", "");
                        }
                        string strData = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                        // The ASCII decompression returns a string, so it is turned back into
                        // ASCII bytes before hex encoding.
                        byte[] newData = (new ASCIIEncoding()).GetBytes(strData);
                        return BitConverter.ToString(newData).Replace("-", "");
                    }
                    else
                    {
                        return BitConverter.ToString(p_btColVal).Replace("-", "");
                    }
                case "JET_coltypText":
                    if (f_blIsCompressed)
                    {
                        return m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                    }
                    else
                    {
                        // With VerifyUnicode set, IsUnicode picks UTF-16 or ASCII; otherwise the
                        // bytes are always read as UTF-16.
                        if (m_appVariables.VerifyUnicode)
                        {
                            if (m_appVariables.m_objHelper.IsUnicode(ref p_btColVal))
                                return new UnicodeEncoding().GetString(p_btColVal);
                            else
                                return new ASCIIEncoding().GetString(p_btColVal);
                        }
                        else
                        {
                            return new UnicodeEncoding().GetString(p_btColVal);
                        }
                    }
                case "JET_coltypLongBinary":
                    if (f_blIsCompressed)
                    {
                        if (p_btColVal[0] == 24)
                        {
                            m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out temp);
                            return BitConverter.ToString(temp).Replace("-", "");
                        }
                        // Here the decompressed string is re-encoded: its UTF-8 bytes are tested
                        // with IsUnicode, and the string is then encoded as UTF-16 or ASCII before
                        // hex encoding.
                        string sB = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                        byte[] bytes = null;
                        byte[] toCheck = System.Text.Encoding.UTF8.GetBytes(sB);
                        if (m_appVariables.m_objHelper.IsUnicode(ref toCheck))
                        {
                            bytes = new UnicodeEncoding().GetBytes(sB);
                        }
                        else
                        {
                            bytes = new ASCIIEncoding().GetBytes(sB);
                        }
                        return BitConverter.ToString(bytes).Replace("-", "");
                    }
                    else
                    {
                        short i16DataLen = 0;
                        try
                        {
                            // Bytes 1 and 2 are read as a length; a value of fewer than three
                            // bytes leaves it at 0, which fails the length test below.
                            i16DataLen = BitConverter.ToInt16(p_btColVal, 1);
                        }
                        catch { }
                        // DecompressWin2k3 runs only when the last flag byte was 5, the value
                        // starts with 24 and is no longer than that length, since && stops at the
                        // first false test; a failed decompression falls back to the raw bytes as
                        // hex.
                        if (m_iColumnFlagId == 5 && p_btColVal[0] == 24 && p_btColVal.Length <= i16DataLen
                            && m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out temp))
                        {
                            return BitConverter.ToString(temp).Replace("-", "");
                        }
                        return BitConverter.ToString(p_btColVal).Replace("-", "");
                    }
                case "JET_coltypSLV":
                    // SLV values are returned as hex without any decoding.
                    return BitConverter.ToString(p_btColVal).Replace("-", "");
                case "JET_coltypLongText":
                    if (f_blIsCompressed)
                    {
                        // A leading 24 is decompressed with DecompressWin2k3 and read as UTF-16;
                        // otherwise the ASCII decompression is used and its UTF-8 bytes are
                        // decoded as UTF-16 when IsUnicode says so, else as ASCII.
                        if (p_btColVal[0] == 24)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Assuming Unicode Text DecompressWin2k3");
                            m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out temp);
                            return (System.Text.Encoding.Unicode.GetString(temp));
                        }
                        string strData = m_appVariables.m_objHelper.
                            AsciiDeCompressionAlgorithm(ref p_btColVal);

                        byte[] p_btColValNew = p_btColVal;

                        if (m_appVariables.m_objHelper.IsUnicode(ref p_btColValNew))
                        {
                            new ASCIIEncoding().GetString(p_btColValNew);
                        }

                        var toCheck = System.Text.Encoding.UTF8.GetBytes(strData);
                        if (m_appVariables.m_objHelper.IsUnicode(ref toCheck))
                            return (new UnicodeEncoding().GetString(toCheck));
                        else
                            return (new ASCIIEncoding().GetString(toCheck));
                    }
                    else
                    {
                        // Uncompressed long text follows the same VerifyUnicode rule as short
                        // text, defaulting to UTF-16.
                        if (m_appVariables.VerifyUnicode)
                        {
                            if (m_appVariables.m_objHelper.IsUnicode(ref p_btColVal))
                                return new UnicodeEncoding().GetString(p_btColVal);
                            else
                                return new ASCIIEncoding().GetString(p_btColVal);
                        }
                        else
                        {
                            string s1 = BitConverter.ToString(p_btColVal).Replace("-", "");
                            UnicodeEncoding ue = new UnicodeEncoding();
                            string s2 = ue.GetString(p_btColVal);
                            return ue.GetString(p_btColVal);
                        }
                    }
                default:
                    // Types not listed here yield the text Empty.
                    return "Empty";
            }
        }

        #endregion

        #region Long Values

        /// <summary>
        /// This method pull the Long Value Data by using the key provided from the long value page
        /// </summary>
        /// <param name="p_i64PageKey">key as byt array</param>
        /// <param name="p_strColType">Column type</param>
        /// <param name="f_blIsCompressed">is long Value Compressed</param>
        /// <param name="p_strColName">Column Name</param>
        /// <returns>Long value as string</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GatherLongValueData(ulong p_i64PageKey, string p_strColType, bool f_blIsCompressed, string p_strColName)
        {
            ulong ui64TempKey = 0;
            int iTotalProcessed = 0;
            StringBuilder sb = new StringBuilder();
            ui64TempKey = p_i64PageKey;
            // The starting key is the long-value id in the upper 32 bits with a zero byte count
            // below: for an id that fits 32 bits, 0x1A becomes 0000001A and padding makes it
            // 0000001A00000000.
            string strKey = p_i64PageKey.ToString("X8");
            strKey = strKey.PadRight(16, '0');
            // Search for record in Long Value page
            B_PlusTree objBPlus = new B_PlusTree(m_appVariables);
            int iPgNo = objBPlus.SearchLeafPage(m_i32LongValueRoot, ref strKey);
            // A page number of 0 ends the loop, either before the first chunk or after any later
            // search.
            while (iPgNo != 0)
            {
                try
                {
                    string strVal = "";
                    int iProcessed = 0;
                    // A failed lookup or a chunk of zero bytes ends the gathering; otherwise the
                    // chunk's text is appended in key order.
                    if (!GetLongLeafPageRecGivenIdxKey(iPgNo, ref strKey, ref objBPlus, ref p_strColType, ref f_blIsCompressed, p_strColName, out iProcessed, out strVal))
                    {
                        iProcessed = 0;
                        strVal = "";
                    }
                    if (iProcessed == 0) break;
                    iTotalProcessed += iProcessed;
                    if (!String.IsNullOrEmpty(strVal)) sb.Append(strVal);
                    ui64TempKey = 0;
                    // The next key is the id shifted up 32 bits ORed with the bytes gathered so
                    // far: after 4096 bytes of id 0x1A it becomes 0000001A00001000.
                    ui64TempKey = p_i64PageKey << 32;
                    ui64TempKey |= (ulong)iTotalProcessed;
                    strKey = ui64TempKey.ToString("X16");
                    iPgNo = objBPlus.SearchLeafPage(m_i32LongValueRoot, ref strKey);
                }
                catch (Exception ex)
                {
                    // Errors are logged and end the loop, returning the text gathered up to then.
                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                    break;
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Pulls the Long Value data for the given key out of a transaction log file.
        /// </summary>
        /// <param name="p_i64PageKey">Long value key</param>
        /// <param name="p_strColType">Column type</param>
        /// <param name="f_blIsCompressed">is long Value Compressed</param>
        /// <param name="p_strColName">Column Name</param>
        /// <param name="p_strLogFileName">Log file to search</param>
        /// <returns>Long value as byte array</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GatherLogLongValueDataArray(ulong p_i64PageKey, string p_strColType, bool f_blIsCompressed, string p_strColName, string p_strLogFileName)
        {
            ulong ui64TempKey = 0;
            ArrayList byteList = new ArrayList();
            int iTotalProcessed = 0;
            ui64TempKey = p_i64PageKey;
            // Same key scheme as GatherLongValueData, but chunks are found by searching the raw
            // bytes of the log file instead of the long-value tree.
            string strKey = p_i64PageKey.ToString("X8");
            strKey = strKey.PadRight(16, '0');
            byte[] val = null;
            byte[] kVal = null;
            List<int> storePosLst = null;
            int keyLen = 0;

            try
            {
                while (true)
                {
                    if (m_appVariables.isStopEventRaised) break;
                    // The hex key is turned into bytes to search for, and its length tells
                    // ValidateLongKeyValuePositions how far past the key the data starts.
                    kVal = EdbLogReader.EdbLogCommon.StringToByteArray(strKey);
                    if (kVal != null)
                        keyLen = kVal.Length;
                    // Search for the key in the log file
                    storePosLst = EdbLogReader.BoyerMoore.LocatePos(File.ReadAllBytes(p_strLogFileName), kVal, m_appVariables.isStopEventRaised);
                    if (storePosLst == null || storePosLst.Count == 0)
                    {
                        break;
                    }
                    else
                    {
                        // ValidateLongKeyValuePositions returns the data of the first position
                        // whose record marker matches, or null when none does.
                        val = ValidateLongKeyValuePositions(p_strLogFileName, storePosLst, keyLen);
                    }
                    // If it returned null, reading its length throws and the empty catch ends the
                    // loop, while the finally block still joins the chunks gathered so far.
                    iTotalProcessed += val.Length;
                    ui64TempKey = 0;
                    ui64TempKey = p_i64PageKey << 32;
                    ui64TempKey |= (ulong)iTotalProcessed;
                    // Next key: id in the upper half and running total in the lower half, exactly
                    // as in the tree search.
                    strKey = ui64TempKey.ToString("X16");

                    byteList.Add(val);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    val = null;
                    int len = 0;
                    // Chunks are joined in the order found: their non-null lengths are summed
                    // first, then each is copied after the previous one.
                    foreach (byte[] b in byteList)
                    {
                        if (b != null)
                            len += b.Length;
                    }
                    val = new byte[len];
                    len = 0;
                    foreach (byte[] b in byteList)
                    {
                        if (b != null)
                        {
                            Buffer.BlockCopy(b, 0, val, len, b.Length);
                            len = len + b.Length;
                        }
                    }
                    byteList = null;
                }
                catch (Exception)
                {
                }
            }
            // With no chunk found the result is an empty array rather than null.
            return val;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] ValidateLongKeyValuePositions(string p_strLogFileName, List<int> p_objPositionList, int p_iKeyDataLength)
        {
            int iPos = 0;
            Int16 recordLength = 0;
            byte[] retval = null;
            int i32Root = 0;
            byte[] markfDataBytearr = null;
            try
            {
                i32Root = m_i32LongValueRoot;
                // The marker expected before a long-value record is built from this table's
                // long-value id and root page.
                markfDataBytearr = EdbLogReader.EdbLogCommon.CreateRecordMarker(m_i32LongValueId, i32Root);
                foreach (int iCount in p_objPositionList)
                {
                    if (m_appVariables.isStopEventRaised) break;
                    iPos = iCount;

                    // For a key at position p the layout checked is 8 marker bytes at p-14, 4
                    // skipped bytes at p-6, a 2-byte length at p-2, then the key and the data; a
                    // key at 1000 reads the marker at 986, the length at 998 and the data from
                    // 1000 plus the key length.
                    iPos -= (12 + 2);
                    byte[] temp = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, iPos, 8);
                    iPos += 8;

                    if (EdbLogReader.EdbLogCommon.Compare(temp, markfDataBytearr))
                    {
                        iPos += 4;
                        byte[] len = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, iPos, 2);
                        iPos += 2;

                        // ConvertHexToDecimalVal turns the two length bytes into the number of
                        // data bytes to read.
                        recordLength = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(len);


                        // A zero length rejects the position; a length up to 5242880 (5 x 1024 x
                        // 1024) accepts it, and the first accepted position ends the search.
                        if (recordLength != 0 && recordLength <= 5242880)
                        {
                            iPos += p_iKeyDataLength;
                            retval = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, iPos, recordLength);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            { }
            // Null when no position has a matching marker and a usable length, or when a read
            // fails.
            return retval;
        }

        /// <summary>
        /// Converts the given value when running on a little endian machine; otherwise returns 0.
        /// </summary>
        /// <param name="p_iVal">value to convert</param>
        /// <returns>converted value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int ConvertLittleEndianVal(int p_iVal)
        {
            int iRetVal = 0;
            // On a little-endian machine GetBytes and ToInt32 share the same byte order, so the
            // value comes back unchanged, e.g. 0x01020304 stays 0x01020304; on a big-endian
            // machine the result is 0.
            if (BitConverter.IsLittleEndian)
            {
                iRetVal = BitConverter.ToInt32(BitConverter.GetBytes(p_iVal), 0);
            }


            return iRetVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GatherLongValueDataArray(ulong p_i64PageKey, string p_strColType, bool f_blIsCompressed, string p_strColName)
        {
            ulong ui64TempKey = 0;
            ArrayList byteList = new ArrayList();
            int iTotalProcessed = 0;
            bool blLongKeyValue = false;
            byte[] val = null;

            ui64TempKey = p_i64PageKey;
            // Starting key as in GatherLongValueData: the id in the upper 32 bits and 0 below.
            string strKey = p_i64PageKey.ToString("X8");
            strKey = strKey.PadRight(16, '0');


            // Search for record in Long Value page

            B_PlusTree objBPlus = new B_PlusTree(m_appVariables);
            int iPgNo = objBPlus.SearchLeafPage(m_i32LongValueRoot, ref strKey);

            // objPage caches the last loaded page and i32Index holds its number, so consecutive
            // chunks on the same page do not reload it.
            EdbPage objPage = default(EdbPage);
            int i32Index = 0;
            while (iPgNo != 0)
            {
                if (m_appVariables.isStopEventRaised) break;
                try
                {
                    if (i32Index != iPgNo)
                        objPage = m_appVariables.m_objHelper.GetEdbPageInstance(iPgNo, m_appVariables);
                    i32Index = iPgNo;
                    string strVal = "";
                    int iProcessed = 0;
                    // blLongKeyValue is false only for the first lookup and true once a chunk has
                    // been gathered; the chunk's bytes come back through val.
                    if (!GetLongLeafPageRecGivenIdxKey(ref objPage, iPgNo, ref strKey, ref objBPlus, ref p_strColType, ref f_blIsCompressed, p_strColName, out iProcessed, out strVal, out val, blLongKeyValue))
                    {
                        iProcessed = 0;
                        strVal = "";
                        // If the record is not on the page the search returned, the next page in
                        // the leaf chain is tried once before giving up.
                        iPgNo = objPage.m_pgHead.NextPageNumber;
                        objPage = m_appVariables.m_objHelper.GetEdbPageInstance(iPgNo, m_appVariables);
                        if (!GetLongLeafPageRecGivenIdxKey(ref objPage, iPgNo, ref strKey, ref objBPlus, ref p_strColType, ref f_blIsCompressed, p_strColName, out iProcessed, out strVal, out val, blLongKeyValue))
                        {
                            iProcessed = 0;
                            strVal = "";
                        }
                    }
                    // Zero bytes processed ends the gathering; otherwise the chunk is kept and the
                    // running total grows by its size.
                    if (iProcessed == 0) break;
                    iTotalProcessed += iProcessed;
                    byteList.Add(val);
                    ui64TempKey = 0;
                    ui64TempKey = p_i64PageKey << 32;
                    ui64TempKey |= (ulong)iTotalProcessed;
                    // Next key follows the same scheme of id in the upper half and running total
                    // in the lower half.
                    strKey = ui64TempKey.ToString("X16");
                    blLongKeyValue = true;
                    iPgNo = objBPlus.SearchLeafPage(m_i32LongValueRoot, ref strKey);
                }
                catch (Exception ex)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                    // Errors are logged and stop the loop; chunks already gathered are still
                    // joined below.
                    break;
                }
            }

            try
            {
                val = null;
                int len = 0;
                // Joined as in GatherLogLongValueDataArray: non-null chunk lengths summed, then
                // copied in order, so no chunks gives an empty array.
                foreach (byte[] b in byteList)
                {
                    if (b != null)
                        len += b.Length;
                }
                val = new byte[len];
                len = 0;
                foreach (byte[] b in byteList)
                {
                    if (b != null)
                    {
                        Buffer.BlockCopy(b, 0, val, len, b.Length);
                        len = len + b.Length;
                    }
                }
                byteList = null;

            }
            catch (Exception)
            { }

            // Null only if the joining itself fails.
            return val;
        }
        #endregion
    }
}
