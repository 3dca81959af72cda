/*
 * Decodes the column values of a JET-style database record and rebuilds long values stored apart
 * from the record. GetTaggedColumnValues splits a record's tagged area into one value per tag. It
 * decodes each inline value with GetColumnValue. For values held elsewhere, it reads a long-value
 * id and passes it to GatherLongValueData or GatherLongValueDataArray. Those methods walk the
 * long-value B+ tree from m_i32LongValueRoot chunk by chunk, keying each chunk by id and running
 * byte offset. GatherLogLongValueDataArray and ValidateLongKeyValuePositions rebuild the same
 * chunk chain by searching a log file's raw bytes. GetTaggedColumnValues stores each flag byte in
 * m_iColumnFlagId, which GetColumnValue then reads, and most loops stop early once
 * m_appVariables.isStopEventRaised is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;
using PrinoVex;
using System.Security.Cryptography;
using System.Text;

namespace PrinoVex.Recovery.Edb
{
    partial class EdbTable
    {        
        /// <summary>
        /// Reads the tag array at the reader's current position and returns a Hashtable keyed by
        /// tag id. Values are text from GetColumnValue or GatherLongValueData, or byte arrays from
        /// GatherLongValueDataArray. p_i16Size is taken as the stream position where the tagged
        /// area ends. Values found after the tag ids stop ascending, or under a tag id already
        /// used, go into p_hshOrgTable instead of the returned table.
        /// </summary>
        private Hashtable GetTaggedColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref Int16 p_i16Size)
        {
            Hashtable hshTaggedColValues = null;
            UInt16 ui16FirstTag = 0, ui16FirstOffset = 0;
            int i32FirstTaggedPos = 0;
            try
            {
                // The start of the tag array is kept because the last value's length is measured
                // from it against p_i16Size.
                i32FirstTaggedPos = (int)p_objBinRead.BaseStream.Position;
                ///Reading First Tag Value
                /*Bit 13-0: Offset of the value in bytes
                * Bit 15-14: Reserved*/
                ui16FirstTag = p_objBinRead.ReadUInt16();
                // Only the first entry's offset is needed here to size the array; both fields are
                // read again in the loop below.
                ui16FirstOffset = p_objBinRead.ReadUInt16();        // Bit 15-14:RESERVED                
                hshTaggedColValues = new Hashtable();
                byte[] btOptmisedLongBinaryColumn;

                // Keeps bits 0 to 13. The first value starts right after the array, so its offset
                // is also the array's byte length.
                ui16FirstOffset &= 16383;
                // Each tag entry is four bytes (id and offset), so a first offset of 12 gives 3
                // entries.
                Int32 iFirstCount = ui16FirstOffset / 4;                
                // Steps back over the four bytes just read so the loop reads the first entry again
                // with the others.
                p_objBinRead.BaseStream.Seek(p_objBinRead.BaseStream.Position - 4, SeekOrigin.Begin);
                EdbTaggedColumn[] arrEdbTaggedColumn = new EdbTaggedColumn[iFirstCount];
                for (int iIter = 0; iIter < iFirstCount; iIter++)
                {
                    // On a stop request the remaining entries stay null; the second loop checks
                    // the same flag before touching them.
                    if (m_appVariables.isStopEventRaised)
                    { break; }
                    arrEdbTaggedColumn[iIter] = new EdbTaggedColumn();
                    arrEdbTaggedColumn[iIter].m_ui16TagID = p_objBinRead.ReadUInt16(); 
                    arrEdbTaggedColumn[iIter].m_ui16Offset = p_objBinRead.ReadUInt16();
                    
                    // Bit 14 marks a value that begins with one flag byte, which the decoding step
                    // below strips off.
                    if ((UInt16)(arrEdbTaggedColumn[iIter].m_ui16Offset & 16384) == 16384)
                        arrEdbTaggedColumn[iIter].m_blTagFlgPresent = true;

                    // Offsets are masked to 14 bits only for page sizes other than 16384 and
                    // 32768; on those two sizes the raw 16-bit offset is kept.
                    if(m_appVariables.m_intPageSize!=16384 && m_appVariables.m_intPageSize!=32768)
                        arrEdbTaggedColumn[iIter].m_ui16Offset = (UInt16)(arrEdbTaggedColumn[iIter].m_ui16Offset & 16383);
                }
                int i32FirstPos = (int)p_objBinRead.BaseStream.Position;
                int i32MultiVal = 0;
                string strLongValue = "";
                UInt16 ui16MaxTagId = 0;
                // blIsReset turns true at the first tag id lower than an earlier one and never
                // turns back. From then on every value is routed to p_hshOrgTable.
                Boolean blIsReset = false;
                for (int iIter = 0; iIter < iFirstCount; iIter++)
                {
                    if (m_appVariables.isStopEventRaised)
                    { break; }
                    if (arrEdbTaggedColumn[iIter].m_ui16TagID > ui16MaxTagId)
                        ui16MaxTagId = arrEdbTaggedColumn[iIter].m_ui16TagID;
                    else if (arrEdbTaggedColumn[iIter].m_ui16TagID < ui16MaxTagId)
                        blIsReset = true;
                    // A value's length is the gap to the next offset; for example, offsets 12 and
                    // 20 give 8 bytes. The last value runs to p_i16Size: with a start of 150,
                    // offset 20 and size 200 it is 30 bytes.
                    if (iIter != iFirstCount - 1)
                        i32MultiVal = arrEdbTaggedColumn[iIter + 1].m_ui16Offset - arrEdbTaggedColumn[iIter].m_ui16Offset;
                    else i32MultiVal = p_i16Size - (i32FirstTaggedPos + arrEdbTaggedColumn[iIter].m_ui16Offset);
                    // A negative length, from unordered offsets or a size smaller than the
                    // position, is replaced by everything left in the stream.
                    if (i32MultiVal < 0) i32MultiVal = (int)(p_objBinRead.BaseStream.Length - p_objBinRead.BaseStream.Position);
                    // Values are read one after another from the end of the array. The bytes of a
                    // tag with no known column are still read here, so the reader stays aligned
                    // for the next tag.
                    byte[] btRead = p_objBinRead.ReadBytes(i32MultiVal);
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)arrEdbTaggedColumn[iIter].m_ui16TagID))
                    {
                        EdbColumn objColumn = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)arrEdbTaggedColumn[iIter].m_ui16TagID];
                        // On 32768-byte pages every value is treated as having a flag byte, even
                        // when bit 14 is clear.
                        if (arrEdbTaggedColumn[iIter].m_blTagFlgPresent || m_appVariables.m_intPageSize == 32768)
                        {                   
                            // An empty value makes this index throw. The outer catch then ends the
                            // whole method, and the values collected so far are returned.
                            arrEdbTaggedColumn[iIter].m_intTagFlagId = btRead[0];
                            byte[] btColVal = new byte[btRead.Length - 1];
                            try
                            {
                                // The flag byte is dropped; for a one-byte value btColVal is
                                // empty.
                                Array.Copy(btRead, 1, btColVal, 0, btRead.Length - 1);
                            }
                            catch (Exception)
                            {
                                
                            }

                            Boolean isCompressed = false;
                            // GetColumnValue reads this shared field when it decodes long binary
                            // data, so it must be set before any decode call for this tag.
                            m_iColumnFlagId = arrEdbTaggedColumn[iIter].m_intTagFlagId;
                            // Flag bit 2 marks compressed data, and the flag is handed on to every
                            // decoder.
                            if ((arrEdbTaggedColumn[iIter].m_intTagFlagId & 2) == 2)
                            {
                                isCompressed = true;
                            }

                            // Flag bit 4 means the value is not inline: its first four bytes are
                            // the long-value id, fetched from the long-value tree.
                            if ((arrEdbTaggedColumn[iIter].m_intTagFlagId & 4) == 4)
                            {
                                
                                UInt64 ulTagVal = (UInt64)BitConverter.ToUInt32(btColVal, 0);
                                // Binary types are gathered as a raw byte array; other types are
                                // gathered as text.
                                if (objColumn.m_strColType == "JET_coltypLongBinary" || objColumn.m_strColType == "JET_coltypBinary")
                                {
                                    strLongValue = "";
                                    // strLongValue is cleared first so the text-storing block
                                    // below is skipped for this tag.
                                    btOptmisedLongBinaryColumn = GatherLongValueDataArray(ulTagVal, objColumn.m_strColType, isCompressed, objColumn.m_strColName);
                                    // A tag already present, or any tag after blIsReset, goes to
                                    // p_hshOrgTable. A failed add there is logged and the value is
                                    // dropped.
                                    if (blIsReset || hshTaggedColValues.ContainsKey((int)arrEdbTaggedColumn[iIter].m_ui16TagID))
                                    {
                                        try
                                        {
                                            p_hshOrgTable.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, btOptmisedLongBinaryColumn);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                        }
                                    }
                                    else
                                        hshTaggedColValues.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, btOptmisedLongBinaryColumn);
                                }                                    
                                else
                                {
                                    // GatherLongValueData returns an empty string when no chunk is
                                    // found, and then nothing is stored for this tag.
                                    strLongValue = GatherLongValueData(ulTagVal, objColumn.m_strColType, isCompressed, objColumn.m_strColName);
                                }

                                if (strLongValue != "")
                                {
                                    try
                                    {
                                        // The existing note refers to p_hshOrgTable. In this
                                        // branch the text is stored as gathered, without being
                                        // decoded again.
                                        if (blIsReset)
                                        {
                                            try
                                            {
                                                EdbColumn objOrgColumn = (EdbColumn)m_hshAllColumns[(int)arrEdbTaggedColumn[iIter].m_ui16TagID];                                                
                                                // This stores the rebuilt long-value text, not the
                                                // four-byte long-value key in btColVal.
                                                p_hshOrgTable.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, strLongValue);
                                            }
                                            catch (Exception ex)
                                            {
                                               
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                            }
                                        }
                                        else
                                            hshTaggedColValues.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, strLongValue);
                                    }
                                    catch (Exception ex)
                                    {
                                        // Hashtable.Add throws on a duplicate key. Duplicates are
                                        // recognised by the exception's message text and moved to
                                        // p_hshOrgTable; other errors are only logged.
                                        if (ex.Message.Contains("Item has already been added"))
                                        {
                                            // The duplicate is moved only when the tag is known in
                                            // p_objTable.m_hshAllColumns; otherwise the value is
                                            // dropped.
                                            if (p_objTable.m_hshAllColumns.ContainsKey((int)arrEdbTaggedColumn[iIter].m_ui16TagID))
                                            {
                                                try
                                                {
                                                    EdbColumn objOrgColumn = (EdbColumn)m_hshAllColumns[(int)arrEdbTaggedColumn[iIter].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, strLongValue);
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
                                    // In the Exchange 2010 format, a column whose name upper-cases
                                    // to MS8003 is decoded by getExchange2010Categories instead of
                                    // by type.
                                    if (m_appVariables.m_formatVersion == (Int32)EdbEngine.FormatVersion.EXCHANGE2010 && objColumn.m_strColName.ToUpper() == "MS8003")
                                        strLongValue = getExchange2010Categories(btColVal);
                                    else
                                        strLongValue = GetColumnValue(btColVal, objColumn.m_strColType, isCompressed);
                                    // After a reset, the bytes are decoded again using the column
                                    // type held in m_hshAllColumns. If the tag is missing there,
                                    // the null cast makes the type lookup throw, and the catch
                                    // logs it.
                                    if (blIsReset)
                                    {
                                        try
                                        {
                                            EdbColumn objOrgColumn = (EdbColumn)m_hshAllColumns[(int)arrEdbTaggedColumn[iIter].m_ui16TagID];
                                            p_hshOrgTable.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, GetColumnValue(btColVal, objOrgColumn.m_strColType, isCompressed));
                                        }
                                        catch (Exception ex)
                                        {
                                           
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                        }
                                    }
                                    else
                                        hshTaggedColValues.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, strLongValue);
                                }
                                catch (Exception ex)
                                {
                                    // Same duplicate-key routing as above, with the value decoded
                                    // again using the type from m_hshAllColumns.
                                    if (ex.Message.Contains("Item has already been added"))
                                    {
                                        if (m_hshAllColumns.ContainsKey((int)arrEdbTaggedColumn[iIter].m_ui16TagID))
                                        {
                                            try
                                            {
                                                EdbColumn objOrgColumn = (EdbColumn)m_hshAllColumns[(int)arrEdbTaggedColumn[iIter].m_ui16TagID];
                                                p_hshOrgTable.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, GetColumnValue(btColVal, objOrgColumn.m_strColType, isCompressed));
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
                                // Without a flag byte, all the bytes read are the value and are
                                // decoded as uncompressed.
                                strLongValue = GetColumnValue(btRead, objColumn.m_strColType, false);
                                if (blIsReset)
                                {
                                    try
                                    {
                                        EdbColumn objOrgColumn = (EdbColumn)m_hshAllColumns[(int)arrEdbTaggedColumn[iIter].m_ui16TagID];
                                        p_hshOrgTable.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, GetColumnValue(btRead, objOrgColumn.m_strColType, false));
                                    }
                                    catch (Exception ex)
                                    {
                                       
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                    }
                                }
                                else
                                    hshTaggedColValues.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, strLongValue);
                              

                            }
                            catch (Exception ex)
                            {
                                // Duplicate tags for values without a flag byte are routed the
                                // same way as flagged ones.
                                if (ex.Message.Contains("Item has already been added"))
                                {
                                    if (m_hshAllColumns.ContainsKey((int)arrEdbTaggedColumn[iIter].m_ui16TagID))
                                    {
                                        try
                                        {
                                            EdbColumn objOrgColumn = (EdbColumn)m_hshAllColumns[(int)arrEdbTaggedColumn[iIter].m_ui16TagID];
                                            p_hshOrgTable.Add((int)arrEdbTaggedColumn[iIter].m_ui16TagID, GetColumnValue(btRead, objOrgColumn.m_strColType, false));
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
            catch (Exception e)
            {
                // An error at any step ends the method. Values stored before it are kept, and the
                // result is null only if the first two reads failed.
                EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
            }
            return hshTaggedColValues;
        }

        /// <summary>
        /// Will return the clean category string from bytes saved
        /// </summary>
        /// <param name="p_btColVal"></param>
        /// <returns></returns>
        private string getExchange2010Categories(byte[] p_btColVal)
        {
            // Both try levels end in an empty string on failure, so callers always get a string
            // back.
            try
            {
                try
                {
                    byte[] btColVal = null;
                    string strSample = BitConverter.ToString(p_btColVal).Replace("-", "");
                    MemoryStream objMemStream = new MemoryStream(p_btColVal);
                    BinaryReader objBinReader = new BinaryReader(objMemStream);
                    // Bytes 2 and 3 hold a little-endian offset to the text. For example, a
                    // 20-byte value holding offset 8 yields the last 12 bytes.
                    objBinReader.BaseStream.Position = 2;
                    UInt16 newOffSet = objBinReader.ReadUInt16();
                    objBinReader.BaseStream.Position = newOffSet;
                    // If the offset is at or past the end, nothing is read and the result is an
                    // empty string. An input shorter than four bytes throws on the read, is
                    // logged, and also gives an empty string.
                    if (objBinReader.BaseStream.Length - objBinReader.BaseStream.Position > 0)
                        btColVal = objBinReader.ReadBytes((int)(objBinReader.BaseStream.Length - objBinReader.BaseStream.Position));
                    objBinReader.Close();
                    if (btColVal != null)
                    {
                        // IsUnicode chooses between UTF-16 and ASCII decoding of the trailing
                        // bytes.
                        if (m_appVariables.m_objHelper.IsUnicode(ref btColVal))
                        {
                            UnicodeEncoding objEncoder = new UnicodeEncoding();
                            return objEncoder.GetString(btColVal);
                        }
                        else
                        {
                            ASCIIEncoding objEncoder = new ASCIIEncoding();
                            return objEncoder.GetString(btColVal);
                        }
                    }
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;

        }

        /// <summary>
        /// Decodes the variable-size columns of a record whose offset array starts at p_i32DDHOff
        /// plus p_i16VarOff. The values follow the array directly. It returns one string per
        /// column, in the order of p_objTable.m_arlVarColIdx.
        /// </summary>
        private string[] GetVariableColumnValues(ref BinaryReader p_objBinRead, 
            ref EdbTable p_objTable, ref Int32 p_i32DDHOff, ref UInt16 p_i16VarOff, ref UInt16 p_i16NoOfVarCols)
        {
            string[] arrVarColValues = null;
            UInt16[] arrVarLength = null;
            try
            {
                // Null columns, columns skipped after a stop request and columns left after an
                // exception keep a null entry.
                arrVarColValues = new string[p_i16NoOfVarCols];
                arrVarLength = new UInt16[p_i16NoOfVarCols];
                p_objBinRead.BaseStream.Seek(p_i32DDHOff + p_i16VarOff, SeekOrigin.Begin);
                UInt16 ui16ColOffset = 0, ui16ColOldOffset = 0;
                for (int iIter = 0; iIter < p_i16NoOfVarCols; iIter++)
                {
                    if (m_appVariables.isStopEventRaised)
                    { break; }
                    // Each entry is the end offset of its column's data, measured from the start
                    // of the data area.
                    ui16ColOffset = p_objBinRead.ReadUInt16();
                    // Bit 15 marks a null column. Its length stays 0, and the previous end offset
                    // is kept for the next column.
                    if ((UInt16)(ui16ColOffset & 32768) == 32768)//Checking offset is NULL Column
                    {
                        //Column value is NULL
                        continue;
                    }
                    else
                    {
                        // Lengths are gaps between end offsets. For example, entries 10, a null
                        // entry, then 18 give lengths 10, 0 and 8.
                        if (iIter != 0)
                            arrVarLength[iIter] = (UInt16)(ui16ColOffset - ui16ColOldOffset);
                        else
                            arrVarLength[iIter] = ui16ColOffset;
                        ui16ColOldOffset = ui16ColOffset;
                    }
                }

                UnicodeEncoding objEncoder = new UnicodeEncoding();
                // The second pass reads data sequentially from where the offset array ended, so
                // lengths must be applied in column order.
                for (int iIter = 0; iIter < p_i16NoOfVarCols; iIter++)
                {
                    if (m_appVariables.isStopEventRaised)
                    { break; }
                    // The column's type comes from m_hshVarColumns, looked up through the index
                    // list at the same position.
                    EdbColumn objColumn = (EdbColumn)p_objTable.m_hshVarColumns[p_objTable.m_arlVarColIdx[iIter]];
                    if (objColumn.m_strColType == "JET_coltypText")
                    {
                        // Text is decoded as UTF-16 without a Unicode check.
                        byte[] btRead = p_objBinRead.ReadBytes(arrVarLength[iIter]);
                        arrVarColValues[iIter] = objEncoder.GetString(btRead);
                    }
                    else if (objColumn.m_strColType == "JET_coltypBinary")
                    {
                        // Binary data becomes upper-case hex without dashes; for example, bytes 0A
                        // FF give 0AFF.
                        byte[] btRead = p_objBinRead.ReadBytes(arrVarLength[iIter]);
                        arrVarColValues[iIter] = BitConverter.ToString(btRead);
                        arrVarColValues[iIter] = arrVarColValues[iIter].Replace("-", "");
                    }
                    else if (objColumn.m_strColType == "JET_coltypLongBinary"
                        || objColumn.m_strColType == "JET_coltypLongText" || objColumn.m_strColType == "JET_coltypSLV")
                    {
                        // Long and SLV types get a fixed placeholder string naming the type
                        // instead of their data.
                        arrVarColValues[iIter] = objColumn.m_strColType + " datain Variable length section";
                    }
                    else
                        arrVarColValues[iIter] = "Unknown";
                }
            }
            catch (Exception ex)
            {
               
            }
            // Any exception is swallowed, and the partly filled array is returned.
            return arrVarColValues;
        }
     
        /// <summary>
        /// Turns raw column bytes into display text according to the JET type name in f_strType.
        /// Fixed-size types read from byte 0 with BitConverter in the host byte order. An array too
        /// short for the type throws, and this method does not catch that; the callers' catch
        /// blocks do.
        /// </summary>
        private string GetColumnValue(byte[] p_btColVal, string f_strType, Boolean f_blIsCompressed)
        {
            byte[] btOrg;
            switch (f_strType)
            {

                // BitConverter.ToBoolean is true when byte 0 is not zero.
                case "JET_coltypBit":
                    {
                        Boolean blColVal = BitConverter.ToBoolean(p_btColVal, 0);
                        return blColVal.ToString();
                    }
                case "JET_coltypUnsignedByte":
                    {
                        return p_btColVal[0].ToString();

                    }
                case "JET_coltypShort":
                    {
                        return BitConverter.ToInt16(p_btColVal, 0).ToString();

                    }
                case "JET_coltypLong":
                    {
                        return BitConverter.ToInt32(p_btColVal, 0).ToString();

                    }
                case "JET_coltypCurrency":
                    {
                        return BitConverter.ToInt64(p_btColVal, 0).ToString();
                    }
                case "JET_coltypIEEESingle":
                    {
                        return BitConverter.ToSingle(p_btColVal, 0).ToString();
                    }
                case "JET_coltypIEEEDouble":
                    {
                        return BitConverter.ToDouble(p_btColVal, 0).ToString();
                    }
                // The eight bytes are read as a Windows file time and converted to local time by
                // DateTime.FromFileTime.
                case "JET_coltypDateTime":
                    {
                        DateTime objTmpDate = DateTime.FromFileTime(BitConverter.ToInt64(p_btColVal, 0));
                        return objTmpDate.ToString();
                    }
                case "JET_coltypUnsignedLong":
                    {
                        uint ui32ColVal = BitConverter.ToUInt32(p_btColVal, 0);
                        return ui32ColVal.ToString();
                    }
                case "JET_coltypLongLong":
                    {
                        return BitConverter.ToInt64(p_btColVal, 0).ToString();
                    }
                // The Guid constructor needs exactly 16 bytes and throws for any other length.
                case "JET_coltypGUID":
                    {
                        Guid objGUID = new Guid(p_btColVal);
                        return objGUID.ToString();
                    }
                case "JET_coltypUnsignedShort":
                    {

                        return (BitConverter.ToUInt16(p_btColVal, 0)).ToString();
                    }
                // Binary output is always hex text, whether or not the data was decompressed
                // first.
                case "JET_coltypBinary":
                    {

                        if (f_blIsCompressed)
                        {
                            // Compressed data whose first byte is 24 goes through
                            // DecompressWin2k3. Any other compressed data goes through the ASCII
                            // decompressor, and the resulting text is turned back into bytes.
                            if (p_btColVal[0] == 24)
                            {
                                m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out btOrg);                                
                                return BitConverter.ToString(btOrg).Replace("-", "");
                            }
                            else
                            {
                                // The decompressed string is encoded back as ASCII so it can be
                                // shown as hex like the other branches.
                                string strComRed = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                                byte[] encodedBytes = new ASCIIEncoding().GetBytes(strComRed);
                                return BitConverter.ToString(encodedBytes).Replace("-", "");
                            }
                        }
                        else
                        {
                            return BitConverter.ToString(p_btColVal).Replace("-", "");
                        }
                    }
                // Compressed text is returned straight from the ASCII decompressor, without an
                // encoding check.
                case "JET_coltypText":
                    {
                        if (f_blIsCompressed)
                        {
                            return m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                        }
                        // Only when VerifyUnicode is set does IsUnicode choose between UTF-16 and
                        // ASCII; otherwise UTF-16 is assumed.
                        if (m_appVariables.VerifyUnicode)
                        {
                            if (m_appVariables.m_objHelper.IsUnicode(ref p_btColVal))
                            {
                                UnicodeEncoding objEncoder = new UnicodeEncoding();
                                return objEncoder.GetString(p_btColVal);
                            }
                            else
                            {
                                ASCIIEncoding objEncoder = new ASCIIEncoding();
                                return objEncoder.GetString(p_btColVal);
                            }
                        }
                        else
                        {
                            UnicodeEncoding objEncoder = new UnicodeEncoding();
                            return objEncoder.GetString(p_btColVal);
                        }
                    }
                // The compressed paths match JET_coltypBinary, except that the ASCII-decompressed
                // text is re-encoded as UTF-16 or ASCII depending on IsUnicode.
                case "JET_coltypLongBinary":
                    {
                        if (f_blIsCompressed)
                        {
                            if (p_btColVal[0] == 24)
                            {
                                m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out btOrg);                                
                                return BitConverter.ToString(btOrg).Replace("-", "");
                            }
                            else
                            {
                                // The UTF-8 bytes of the decompressed string are used only for the
                                // IsUnicode test; the hex comes from the encoding chosen by that
                                // test.
                                string strComRed = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                                byte[] encodedBytes = null;
                                byte[] btstrComRed = System.Text.Encoding.UTF8.GetBytes(strComRed);
                                if (m_appVariables.m_objHelper.IsUnicode(ref btstrComRed))
                                    encodedBytes = new UnicodeEncoding().GetBytes(strComRed);
                                else
                                    encodedBytes = new ASCIIEncoding().GetBytes(strComRed);
                                return BitConverter.ToString(encodedBytes).Replace("-", "");
                            }
                           
                        }
                        // Bytes 1 and 2 are read as a length. An array shorter than three bytes
                        // leaves it at 0, so the decompression test below fails.
                        Int16 i16CompressedLength = 0;
                        try
                        {
                            i16CompressedLength = BitConverter.ToInt16(p_btColVal, 1);
                        }
                        catch
                        {
                        }
                        // Uncompressed long binary is still decompressed when all four conditions
                        // hold. The conditions are: m_iColumnFlagId equals 5, byte 0 is 24, the
                        // array is no longer than the stored length, and DecompressWin2k3
                        // succeeds. The order matters: decompression is tried only after the
                        // cheaper checks pass.
                        if (m_iColumnFlagId == 5 && p_btColVal[0] == 24 && p_btColVal.Length <= i16CompressedLength
                            && m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out btOrg))
                        {
                            return BitConverter.ToString(btOrg).Replace("-", "");
                        }
                        return BitConverter.ToString(p_btColVal).Replace("-", "");
                    }
                // Compressed long text is decoded in one of two ways, chosen by its first byte.
                case "JET_coltypLongText":
                    {
                        if (f_blIsCompressed)
                        {
                            // A first byte other than 24 uses the ASCII decompressor.
                            if (p_btColVal[0] != 24)
                            {
                                string strComRed = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                                byte[] btFinalVal = p_btColVal;
                                m_appVariables.m_objHelper.IsUnicode(ref btFinalVal);
                                // The decompressed string is turned into UTF-8 bytes, and those
                                // same bytes are decoded as UTF-16 or ASCII depending on
                                // IsUnicode.
                                byte[] btstrComRed = System.Text.Encoding.UTF8.GetBytes(strComRed);
                                if (m_appVariables.m_objHelper.IsUnicode(ref btstrComRed))
                                {
                                    UnicodeEncoding objEncoder = new UnicodeEncoding();
                                    return objEncoder.GetString(btstrComRed);
                                }
                                else
                                {
                                    ASCIIEncoding objEncoder = new ASCIIEncoding();
                                    return objEncoder.GetString(btstrComRed);
                                }
                            }

                            // A first byte of 24 goes through DecompressWin2k3, and the output is
                            // always decoded as UTF-16.
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Assuming Unicode Text DecompressWin2k3");
                            m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out btOrg);
                            return Encoding.Unicode.GetString(btOrg);
                        }
                        // Uncompressed long text follows the same VerifyUnicode rule as
                        // JET_coltypText.
                        if (m_appVariables.VerifyUnicode)
                        {
                            if (m_appVariables.m_objHelper.IsUnicode(ref p_btColVal))
                            {
                                UnicodeEncoding objEncoder = new UnicodeEncoding();

                                return objEncoder.GetString(p_btColVal);
                            }
                            else
                            {
                                ASCIIEncoding objEncoder = new ASCIIEncoding();
                                return objEncoder.GetString(p_btColVal);
                            }
                        }
                        else
                        {
                            string strValue = BitConverter.ToString(p_btColVal).Replace("-", "");
                            UnicodeEncoding objEncoder = new UnicodeEncoding();

                            string tempString = objEncoder.GetString(p_btColVal);
                            return objEncoder.GetString(p_btColVal);
                        }
                    }
                // SLV data is shown as hex without decoding.
                case "JET_coltypSLV":
                    {
                        return BitConverter.ToString(p_btColVal).Replace("-", "");
                    }
                // Any type name not listed returns the literal text Empty.
                default:
                    {
                        return "Empty";
                    }
            }
        }
        
        /// <summary>
        /// Rebuilds a long value as text by fetching its chunks in order from the long-value tree
        /// rooted at m_i32LongValueRoot. The chunk strings are joined in the order they were read.
        /// The result is an empty string when the first lookup finds nothing.
        /// </summary>
        public string GatherLongValueData(UInt64 p_i64PageKey, string p_strColType, Boolean f_blIsCompressed, string p_strColName)
        {            
            UInt64 ui64TmpKey = 0;
            int i32SumOfKeyData = 0, i32BytesRead = 0;
            StringBuilder objLongValueData = new StringBuilder();
            short strTotSize = 0;
            short strChunks = 0;
            short strlast = 0;
            ui64TmpKey = p_i64PageKey;
            // The first key is the id in the high 32 bits and offset 0 in the low 32 bits, as 16
            // hex digits. For example, id 0x1A gives 0000001A00000000.
            string strSample = p_i64PageKey.ToString("X8");
            strSample = strSample.PadRight(16, '0');
            B_PlusTree objLVBTree = new B_PlusTree(m_appVariables);
            int i32TmpPgNo = 0;            
            // SearchLeafPage returns 0 when no leaf page is found for the key, which ends the
            // walk.
            for (i32TmpPgNo = objLVBTree.SearchLeafPage(m_i32LongValueRoot, ref strSample); i32TmpPgNo != 0; i32TmpPgNo = objLVBTree.SearchLeafPage(m_i32LongValueRoot, ref strSample))
            {
                try
                {
                    string strReadVal = "";
                    int i32ReadN = 0;
                    // A failed record lookup counts as zero bytes read, which ends the walk at the
                    // next check.
                    if (!GetLongLeafPageRecGivenIdxKey(i32TmpPgNo, ref strSample, ref objLVBTree, ref p_strColType, ref f_blIsCompressed, p_strColName, out i32ReadN, out strReadVal))
                    {
                        i32ReadN = 0;
                        strReadVal = "";                       
                    }
                    if (i32ReadN == 0)
                    {
                        break;
                    }

                    // i32SumOfKeyData is the byte offset of the next chunk inside the long value.
                    i32SumOfKeyData += i32ReadN;
                    if (!string.IsNullOrEmpty(strReadVal))
                        objLongValueData.Append(strReadVal);
                    ui64TmpKey = 0;
                    // The next key is the id shifted into the high 32 bits, joined with the
                    // running offset. For example, id 0x1A after 1000 bytes gives
                    // 0000001A000003E8.
                    ui64TmpKey = p_i64PageKey << 32;
                    ui64TmpKey = ui64TmpKey | (UInt64)i32SumOfKeyData;
                    strSample = ui64TmpKey.ToString("X16");                    
                }
                catch (Exception ex)
                {
                   // An exception is logged and ends the walk; the text gathered so far is still
                   // returned.
                   EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                   EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                   break;
                }                

            }
            return objLongValueData.ToString();
        }

        /// <summary>
        /// Collects the long value data of the given key from a log file.
        /// </summary>
        /// <param name="p_i64PageKey"></param>
        /// <param name="p_strColType"></param>
        /// <param name="f_blIsCompressed"></param>
        /// <param name="p_strColName"></param>
        /// <param name="p_strLogFileName"></param>
        /// <returns></returns>
        public byte[] GatherLogLongValueDataArray(UInt64 p_i64PageKey, string p_strColType,
            Boolean f_blIsCompressed, string p_strColName, string p_strLogFileName)
        {
            // Rebuilds a long value as bytes by searching a log file for each chunk's key instead
            // of walking the tree. It returns the chunks joined in order, and an empty array when
            // none are found.
            UInt64 ui64TmpKey = 0;
            ArrayList arlLogLongValueData = new ArrayList();
            int i32SumOfKeyData = 0;
            Byte[] btReadVal = null;
            Byte[] btLongValue = null;
            string strReadVal = "";
            byte[] btPattern = null;
            byte[] btLogHexData = null;
            List<int> LongKeyValuesPositionList = null;
            int iKeyValLength = 0;
            ui64TmpKey = p_i64PageKey;
            // The first key has offset 0, built in the same way as in GatherLongValueData.
            string strSample = p_i64PageKey.ToString("X8");
            strSample = strSample.PadRight(16, '0');
            try
            {
                while (true)
                {
                    if (!m_appVariables.isStopEventRaised)
                    {
                        //convert plaintext to hex format for searching
                        //find positions of the search string
                        btPattern = EdbLogReader.EdbLogCommon.StringToByteArray(strSample);
                        // The key's byte length is kept because ValidateLongKeyValuePositions
                        // skips over it to reach the data.
                        if (btPattern != null) iKeyValLength = btPattern.Length;
                        // The whole log file is read again on every pass, once for each chunk.
                        btLogHexData = File.ReadAllBytes(p_strLogFileName);
                        // The stop flag is passed by value, so the search sees its state at the
                        // moment of the call.
                        LongKeyValuesPositionList = EdbLogReader.BoyerMoore.LocatePos(btLogHexData, btPattern,m_appVariables.isStopEventRaised);
                        // No match for the current key means there are no more chunks, which ends
                        // the loop.
                        if (LongKeyValuesPositionList == null || LongKeyValuesPositionList.Count == 0)
                        {
                            break;
                        }
                        btLongValue = ValidateLongKeyValuePositions(p_strLogFileName, LongKeyValuesPositionList, iKeyValLength);
                        // A null chunk throws here. The empty catch then ends the loop, and the
                        // finally block still joins what was found.
                        i32SumOfKeyData += btLongValue.Length;

                        ui64TmpKey = 0;
                        // The next key uses the running byte total as its offset, as in
                        // GatherLongValueData.
                        ui64TmpKey = p_i64PageKey << 32;
                        ui64TmpKey = ui64TmpKey | (UInt64)i32SumOfKeyData;
                        strSample = ui64TmpKey.ToString("X16");
                        arlLogLongValueData.Add(btLongValue);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Runs even after an error, so chunks found before the failure are still returned.
                try
                {
                    btReadVal = null;
                    int count = 0;
                    // The first pass sizes the output from the non-null chunks; the second pass
                    // copies them in order.
                    foreach (byte[] array in arlLogLongValueData)
                    {
                        if (array != null)
                        {
                            count += array.Length;
                        }
                    }

                    // Create new array.
                    btReadVal = new byte[count];

                    count = 0;
                    foreach (byte[] array in arlLogLongValueData)
                    {
                        if (array != null)
                        {
                            Buffer.BlockCopy(array, 0, btReadVal, count, array.Length);
                            count += array.Length;
                        }

                    }
                    arlLogLongValueData = null;
                }
                catch (Exception ex)
                {
                    
                }
            }

            // Null only if the joining itself failed; otherwise an array, possibly of length zero.
            return btReadVal;
        }

       
        /// <summary>
        /// After finding the poisitions as list, the keydata and colval needs to be validated
        /// </summary>
        /// <param name="p_strLogFileName"></param>
        /// <param name="p_objPositionList"></param>
        /// <returns></returns>
        private Byte[] ValidateLongKeyValuePositions(string p_strLogFileName, List<int> p_objPositionList, int p_iKeyDataLength)
        {
            
            // Checks each search hit against the record marker built from m_i32LongValueId and
            // m_i32LongValueRoot. It returns the data after the key for the first hit that
            // matches, or null if none does.
            int iPos = 0;            
            Byte[] btColValue = null;
            Boolean isRightKeyValData = false;
            Byte[] hexDataLength = null;
            short dataLength = 0;
            Byte[] btColValue1 = null;
            byte[] hexPageNumber = null;
            byte[] headerBytes = null;
            int pageNumber = 0;
            int columnID = 0;
            byte[] keybytes = null;
            try
            {
                pageNumber = m_i32LongValueRoot;
                columnID = m_i32LongValueId;
                // The marker is built once; every hit's eight header bytes are compared against
                // it.
                keybytes = EdbLogReader.EdbLogCommon.CreateRecordMarker(columnID, pageNumber);
                //first locate position of the key then try to validate position in record marker for exact match
                foreach (int objPosition in p_objPositionList)
                {
                    if (!m_appVariables.isStopEventRaised)
                    {
                        // Each hit is where the key starts. The header is read 14 bytes earlier,
                        // and the length is read from the 2 bytes just before the key.
                        iPos = objPosition;
                        //move back 14 bytes
                        iPos -= 14;
                        headerBytes = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, iPos, 8);
                        // For example, for a hit at 1000, the header spans 986 to 993, the length
                        // is read at 998, and with an 8-byte key the data starts at 1008.
                        iPos += 8;
                        //check for CPUID|Pagenumber
                        if (EdbLogReader.EdbLogCommon.Compare(headerBytes, keybytes))
                        {
                            iPos += 4;
                            hexDataLength = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, iPos, 2);
                            iPos += 2;
                            dataLength = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(hexDataLength);
                            // A length of zero is skipped, and the next hit is tried.
                            if (dataLength == 0 || dataLength > 5242880) { continue; }
                            // The data starts right after the key bytes themselves.
                            iPos += p_iKeyDataLength;
                            btColValue1 = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, iPos, dataLength);
                            break;
                        }
                        // A hit whose header does not match is skipped; the break above stops at
                        // the first hit that matches.
                        continue;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {

               
            }
           

            // Exceptions are swallowed, so the result is null unless a matching hit was fully
            // read.
            return btColValue1;
        }

        /// <summary>
        /// On a little-endian host, GetBytes followed by ToInt32 returns p_iVal unchanged; on a
        /// big-endian host the method returns 0.
        /// </summary>
        private static int ConvertLittleEndianVal(int p_iVal)
        {
            int i32Res = 0;
            if (BitConverter.IsLittleEndian)
            {
                byte[] btArr = BitConverter.GetBytes(p_iVal);
                i32Res = BitConverter.ToInt32(btArr, 0);
            }
            return i32Res;
        }

        /// <summary>
        /// Rebuilds a long value as bytes from the long-value tree. It keeps the current page
        /// loaded between chunks and follows the next-page link once when a chunk is missing from
        /// its leaf. The chunks are joined in key order, and an empty array is returned when
        /// nothing is found.
        /// </summary>
        public Byte[] GatherLongValueDataArray(UInt64 p_i64PageKey, string p_strColType,
            Boolean f_blIsCompressed, string p_strColName)
        {
            UInt64 ui64TmpKey = 0;
            ArrayList arlLongValueData = new ArrayList();
            int i32SumOfKeyData = 0;
            Boolean isCompressFail = false;
            Byte[] btReadVal = null;
            string strReadVal = "";
            ui64TmpKey = p_i64PageKey;
            // The first key is the id followed by offset 0, as 16 hex digits.
            string strSample = p_i64PageKey.ToString("X8");
            strSample = strSample.PadRight(16, '0');
            B_PlusTree objLVBTree = new B_PlusTree(m_appVariables);
            int i32TmpPgNo = 0;
            // A result of 0 means no leaf page holds the key, and the while loop does not run.
            i32TmpPgNo = objLVBTree.SearchLeafPage(m_i32LongValueRoot, ref strSample);
            EdbPage objEdbPage = default(EdbPage);
            int iPageNumber = 0;
            while (i32TmpPgNo != 0)
            {
                if (m_appVariables.isStopEventRaised)
                { break; }
                try
                {
                    // The page is loaded again only when the leaf number changes. Consecutive
                    // chunks on the same page reuse objEdbPage, which starts null and so is always
                    // loaded on the first pass.
                    if (iPageNumber != i32TmpPgNo)
                                        objEdbPage = m_appVariables.m_objHelper.GetEdbPageInstance(i32TmpPgNo,m_appVariables);
                    iPageNumber = i32TmpPgNo;
                    string strReadVal1 = "";
                    int i32ReadN = 0;
                    // isCompressFail is false only for the first chunk and true for every later
                    // one.
                    if (!GetLongLeafPageRecGivenIdxKey(ref objEdbPage, i32TmpPgNo, ref strSample, ref objLVBTree, ref p_strColType, ref f_blIsCompressed, p_strColName, out i32ReadN, out strReadVal1, out btReadVal, isCompressFail))
                    {
                        i32ReadN = 0;
                        strReadVal1 = "";
                        // If the record is not on the leaf found, the next leaf from the page
                        // header is loaded and tried once, since a run of keys can continue on the
                        // sibling page.
                        i32TmpPgNo = objEdbPage.m_pgHead.NextPageNumber;
                        objEdbPage = m_appVariables.m_objHelper.GetEdbPageInstance(i32TmpPgNo, m_appVariables);
                        iPageNumber = i32TmpPgNo;
                        //Get data from next page
                        if (!GetLongLeafPageRecGivenIdxKey(ref objEdbPage, i32TmpPgNo, ref strSample, ref objLVBTree, ref p_strColType, ref f_blIsCompressed, p_strColName, out i32ReadN, out strReadVal1, out btReadVal, isCompressFail))
                        {
                            i32ReadN = 0;
                            strReadVal1 = "";
                        }
                    }
                    // Zero bytes read, including two failed lookups in a row, ends the walk.
                    if (i32ReadN == 0)
                    {
                        break;
                    }

                    // The running total becomes the offset in the next chunk's key, as in
                    // GatherLongValueData.
                    i32SumOfKeyData += i32ReadN;
                    arlLongValueData.Add(btReadVal);
                    ui64TmpKey = 0;
                    ui64TmpKey = p_i64PageKey << 32;
                    ui64TmpKey = ui64TmpKey | (UInt64)i32SumOfKeyData;
                    strSample = ui64TmpKey.ToString("X16");
                    isCompressFail = true;
                    // Each chunk gets a fresh tree search with the new key; a result of 0 ends the
                    // loop.
                    i32TmpPgNo = objLVBTree.SearchLeafPage(m_i32LongValueRoot, ref strSample);
                }
                catch (Exception ex)
                {
                   EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                   EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                   break;
                }

            }
            
            // Null chunks are skipped both when sizing and when copying, so the output length is
            // the sum of the non-null chunk lengths.
            try
            {
                btReadVal = null;
                int count = 0;
                foreach (byte[] array in arlLongValueData)
                {
                    if (array != null)
                    {
                        count += array.Length;
                    }
                }

                // Create new array.
                btReadVal = new byte[count];

                count = 0;
                foreach (byte[] array in arlLongValueData)
                {
                    if (array !=null)
                    {
                        Buffer.BlockCopy(array, 0, btReadVal, count, array.Length);
                        count += array.Length;
                    }

                }
                arlLongValueData = null;
            }
            catch (Exception ex)
            {
               
            }
            // An error while joining leaves btReadVal null or only partly filled.
            return btReadVal;
        }
    }
}
