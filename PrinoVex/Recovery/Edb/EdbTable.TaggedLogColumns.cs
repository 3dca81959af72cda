/*
 * Scans a byte buffer from an edb log record for a tagged-column array, then decodes each tagged
 * column in it into a hashtable keyed by tag id. The scan walks the buffer one byte at a time. It
 * checks each candidate array against bytes read again from the log file through
 * EdbLogCommon.readData, and returns a reader left at the first candidate it accepts. The two
 * decoders read tag ids and offsets, split the value bytes by offset differences, and resolve
 * long-value ids through GatherLogLongValueDataArray. Values whose tag ids arrive out of ascending
 * order go into the caller's p_hshOrgTable. The first decoder then fetches the record's scattered
 * data and hands it to the second, whose result becomes the return value.
 */
using System;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using EdbLogReader;

namespace PrinoVex.Recovery.Edb
{
    //---------------------------[Table]---------------------------
    partial class EdbTable
    {
        #region Remover for Datablocks  Defect No 655800 && 701834
        /// <summary>
        /// Searches p_objdata for the start of a tagged-column array and returns a reader over
        /// p_objdata placed on it. Each position is tried as a tag id plus offset word. A candidate
        /// passes if its entries in the log file (at p_iStartOfScatteredData plus the position)
        /// have rising tag ids of at least 256. Its last value length plus offset must also fit in
        /// the buffer. A failed candidate moves the search forward by a single byte, so arrays at
        /// odd positions are found too.
        /// </summary>
        private BinaryReader CheckTaggedColumnsPresent(byte[] p_objdata, int p_iSizeOfScatteredData, int p_iStartOfScatteredData, string p_strLogFilePath)
        {
            Int16 linkTagId;
            BinaryReader objBinRead = null;
            UInt16 wordValue;
            // Start of the candidate being tested; restored on success so the caller reads the tag
            // array from its first entry.
            long stopPosition = 0;
            // Set once a tag id in the current candidate is smaller than the one before it; reset
            // for each candidate together with errorCount.
            bool isTagIdReversed = false;
            // Counts how often a tag id was smaller than the one before it within one candidate;
            // only the first such drop is tolerated. Both are reset for each candidate.
            int errorCount = 0;
            try
            {
                // A null p_objdata makes the MemoryStream constructor throw; the catch below then
                // returns the still-null reader.
                MemoryStream ms = new MemoryStream(p_objdata);
                objBinRead = new BinaryReader(ms);
                // Every rejected candidate leaves the stream exactly one byte past stopPosition,
                // so this loop walks the buffer byte by byte until its end.
                while (objBinRead.BaseStream.Position != objBinRead.BaseStream.Length)
                {
                    // A raised stop event ends the scan at once and returns the reader wherever it
                    // stands.
                    if(!m_appVariables.isStopEventRaised)
                    { 
                   stopPosition = objBinRead.BaseStream.Position;
                   linkTagId = objBinRead.ReadInt16();
                    // Only ids from 256 up to one less than both p_iSizeOfScatteredData and 1000
                    // are treated as possible first tags. For example, 300 passes when the size is
                    // 500, but 600 does not.
                    if (linkTagId >= 256 && linkTagId < p_iSizeOfScatteredData && linkTagId<1000)// Exchange 2010 check
                    {
                        wordValue = (UInt16)objBinRead.ReadInt16();
                        // The low 14 bits hold the first value's offset, which equals the byte
                        // length of the tag array; for example 0x400C becomes 12.
                        wordValue = (UInt16)(wordValue & 0x3FFF);
                        int count = wordValue / 4;
                        // Rounds down to whole 4-byte entries, so a masked offset of 14 gives
                        // count 3 and tagArraySize 12.
                        int tagArraySize = count * 4;

                        ///Added to avoid Error/Invalid Tag Record
                        if (tagArraySize >=p_iSizeOfScatteredData || tagArraySize == 0)
                        {
                            // Four bytes were read from stopPosition, so stepping back three
                            // leaves the stream one byte past the candidate start.
                            objBinRead.BaseStream.Position = objBinRead.BaseStream.Position - 3;
                            continue;
                        }
                        // Rewinds so the log-file read below starts at the candidate's first
                        // entry.
                        objBinRead.BaseStream.Position = stopPosition;

                        // Validation reads the candidate again from the log file at its absolute
                        // position, not from p_objdata; tagArraySize bytes cover all entries.
                        byte[] data = EdbLogReader.EdbLogCommon.readData(p_strLogFilePath, (int)(p_iStartOfScatteredData + objBinRead.BaseStream.Position), tagArraySize);



                        MemoryStream m = new MemoryStream(data);
                        BinaryReader rb = new BinaryReader(m);
                        // nextArgs holds the last accepted tag id; starting at 0 lets the first id
                        // of 256 or more pass the rising check.
                        int currentArgs = 0;
                        int nextArgs = 0;
                        bool foundError = true;
                        isTagIdReversed = false;
                        errorCount = 0;

                        // Each accepted entry consumes four bytes: the two-byte tag id read here
                        // and the offset word skipped below.
                        while (rb.BaseStream.Position != rb.BaseStream.Length)
                        {
                            if(!m_appVariables.isStopEventRaised)
                            { 
                            
                            currentArgs = rb.ReadInt16();
                            if (currentArgs == 0)
                            {
                                // A zero word is stepped over by one byte only, which shifts the
                                // reading alignment within the array by one.
                                rb.BaseStream.Position -= 1;
                                continue;
                            }
                            // Any drop below the previous id is counted; only a first drop can
                            // still be accepted by the branch below.
                            if (currentArgs < nextArgs)
                            {
                                errorCount++;
                                isTagIdReversed = true;
                            }
                            if (currentArgs >= 256 && currentArgs > nextArgs)
                            {
                                nextArgs = currentArgs;
                                // Skips the entry's offset word; offsets are checked only after
                                // the loop.
                                rb.BaseStream.Position += 2;
                            }
                            else if (isTagIdReversed && errorCount == 1)
                            {
                                // Tolerates exactly one drop: the lower id becomes the new
                                // reference, and a second drop makes errorCount 2 and rejects the
                                // candidate.
                                nextArgs = currentArgs;
                                rb.BaseStream.Position += 2;
                            }
                            else
                            {
                                // Rejection clears foundError and moves the outer stream one byte
                                // past stopPosition, where the outer loop tries the next
                                // candidate.
                                foundError = false;
                                objBinRead.BaseStream.Position += 1;
                                break;
                            } 
                            }
                            else
                            {
                                // A stop event here leaves foundError true, so the checks below
                                // still run on the entries read so far.
                                break;
                            }
                        }




                        // Reached when no entry was rejected or the whole array was consumed; the
                        // last two offset words are then compared.
                        if (foundError || rb.BaseStream.Position == rb.BaseStream.Length)
                        {
                            // Steps back to the offset word of the last entry read; for a 12-byte
                            // array that is position 10.
                            rb.BaseStream.Position -= 2;

                            // objBinRead is at stopPosition here, so the sum addresses that offset
                            // word inside the log file.
                            data = EdbLogReader.EdbLogCommon.readData(p_strLogFilePath, (int)(p_iStartOfScatteredData + objBinRead.BaseStream.Position + rb.BaseStream.Position), 2);





                            UInt16 offset = 0;
                            UInt16 prevOffset = 0;
                            // For 16 KB and 32 KB pages both offsets stay 0. The fit test below
                            // then compares Length with stopPosition, which always holds, so any
                            // candidate that passed the id checks is accepted.
                            if (m_appVariables.m_intPageSize != 16384 && m_appVariables.m_intPageSize != 32768)
                            {
                                Int16 value = EdbLogCommon.ConvertHexToDecimalVal(data);
                                offset = (UInt16)(value & 0x3FFF);
                            }
                            // Moves four more bytes back, to the offset word of the entry before
                            // the last one.
                            rb.BaseStream.Position -= 4;


                            data = EdbLogReader.EdbLogCommon.readData(p_strLogFilePath, (int)(p_iStartOfScatteredData + objBinRead.BaseStream.Position + rb.BaseStream.Position), 2);
                            if (m_appVariables.m_intPageSize != 16384 && m_appVariables.m_intPageSize != 32768)
                            {
                                Int16 value = EdbLogCommon.ConvertHexToDecimalVal(data);
                                prevOffset = (UInt16)(value & 0x3FFF);
                            }

                            // Length of the value before the last entry: offsets 20 and 27 give 7.
                            // The UInt16 arithmetic wraps if prevOffset exceeds offset.
                            UInt16 lenghtlargetbydata = (UInt16)(offset - prevOffset);
                            // Restores rb to the end of the array after the two steps back of 2
                            // and 4.
                            rb.BaseStream.Position += 6;
                            // Accepts when the buffer holds the bytes from the candidate start
                            // through the length plus offset. With stopPosition 100, length 7 and
                            // offset 27, Length must be at least 134.
                            if (objBinRead.BaseStream.Length >= (objBinRead.BaseStream.Position + lenghtlargetbydata + offset))
                            {
                                // Leaves the returned reader on the candidate's first tag id,
                                // ready for GetTaggedLogColumnValues to read.
                                objBinRead.BaseStream.Position = stopPosition;
                                break;
                            }
                            // The offsets do not fit, so the search continues one byte after
                            // stopPosition.
                            objBinRead.BaseStream.Position += 1;
                        }
                    }
                    else
                    {
                        // The id was out of range after two bytes were read; stepping back one
                        // gives a net advance of a single byte.
                        objBinRead.BaseStream.Position -= 1;
                    }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                /* do not log as most exceptions are invalid data and is expected*/
            }
            // Returns the reader at the accepted candidate, or at the buffer end if none passed.
            // After an exception it is wherever reading stopped, or null if it was never created.
            return objBinRead;
        }
        #endregion


        #region GetTaggedLogColumnValues
        /// <summary>
        /// Handles tagged columns that are not fixed in size:
        ///     Long Value/Text/Binary: 
        ///         The column in the record is a byte array containing a 4 byte identifier of where the 
        ///     long value is stored
        ///     
        /// </summary>
        /// <param name="p_objBinRead"></param>
        /// <param name="p_objTable"></param>
        /// <param name="p_hshOrgTable"></param>
        /// <param name="p_i16Size"></param>
        /// <param name="p_objLogRecordParams"></param>
        /// <returns></returns>
        private Hashtable GetTaggedLogColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref Int16 p_i16Size, LogRecordParams p_objLogRecordParams)
        {
            object obj = EdbLogCommon.IsReadData;
            UInt16 ui16TagID = 0;
            UInt16 ui16Offset = 0;
            int intInitialOffset = 0;

            //For a hashtable with key using unique id
            Hashtable hshLogColVal = EdbLogCommon.HashtableInstance;
           

            try
            {
                // The reader must sit on the first tag entry. This start position is the base for
                // the last value's length, and the first entry's offset gives the entry count.
                intInitialOffset = (int)(p_objBinRead.BaseStream.Position);
                //Get Current Tag Id
                ui16TagID = p_objBinRead.ReadUInt16();
                //Get Offset Of Next Tag
                ui16Offset = p_objBinRead.ReadUInt16();
                // Falls back to a fresh table when EdbLogCommon supplies none.
                if (hshLogColVal == null)
                    hshLogColVal = new Hashtable();

                // The first offset, minus its two flag bits, equals the tag array length, so
                // 0x400C gives 12 bytes and count 3 entries.
                ui16Offset = (ushort)(ui16Offset & 0x3FFF);
                int count = ui16Offset / 4;
                //go back to the start of the tag array
                p_objBinRead.BaseStream.Seek((p_objBinRead.BaseStream.Position - 4), SeekOrigin.Begin);


                // Each entry is four bytes, a tag id then an offset word. The whole array is read
                // first because a value's length needs the next entry's offset.
                EdbTaggedColumn[] objarrTaggedCol = new EdbTaggedColumn[count];
                for (int iTaIt = 0; iTaIt < count; iTaIt++)
                {
                    // A stop event leaves the remaining entries null; the decoding loop below
                    // checks the same flag before touching them.
                    if(!m_appVariables.isStopEventRaised)
                    { 
                    objarrTaggedCol[iTaIt] = new EdbTaggedColumn();
                    objarrTaggedCol[iTaIt].m_ui16TagID = p_objBinRead.ReadUInt16();
                    objarrTaggedCol[iTaIt].m_ui16Offset = p_objBinRead.ReadUInt16();
                    // Bit 0x4000 of the offset word marks a value that begins with a one-byte
                    // flag.
                    if ((ushort)(objarrTaggedCol[iTaIt].m_ui16Offset & 0x4000) == (0x4000))
                        objarrTaggedCol[iTaIt].m_blTagFlgPresent = true;
                    // For 16 KB and 32 KB pages the raw word is kept, flag bits included, and
                    // lengths below are taken from those raw words.
                    if (m_appVariables.m_intPageSize != 0x4000 && m_appVariables.m_intPageSize != 0x8000) objarrTaggedCol[iTaIt].m_ui16Offset = (UInt16)(objarrTaggedCol[iTaIt].m_ui16Offset & 0x3FFF);
                    }
                    else
                    {
                        break;
                    }
                }

                int intLengthOfColValue = 0;
                int intPositionStart = 0;
                string strLogColValue = "";
                byte[] btLogValue = null;

                // Tracks the largest tag id seen so far. Once any later id is smaller,
                // blHasOffsetOutOfOrder stays true for every remaining entry, and their values go
                // to p_hshOrgTable.
                UInt16 LastObjarrTaggedColTagId = 0;
                bool blHasOffsetOutOfOrder = false;
                for (int iTaIt = 0; iTaIt < count; iTaIt++)
                {
                    if(!m_appVariables.isStopEventRaised)
                    { 
                    if (objarrTaggedCol[iTaIt].m_ui16TagID > LastObjarrTaggedColTagId)
                        LastObjarrTaggedColTagId = objarrTaggedCol[iTaIt].m_ui16TagID;
                    else if (objarrTaggedCol[iTaIt].m_ui16TagID < LastObjarrTaggedColTagId)
                        blHasOffsetOutOfOrder = true;
                    intPositionStart = (int)p_objBinRead.BaseStream.Position;
                    if (iTaIt != count - 1)
                    {
                        // Value length is the gap to the next entry's offset; offsets 12, 20 and
                        // 27 give lengths 8 and 7 for the first two entries.
                        intLengthOfColValue = (int)objarrTaggedCol[iTaIt + 1].m_ui16Offset -
                            objarrTaggedCol[iTaIt].m_ui16Offset;
                    }
                    else
                    {
                        // The last value runs to p_i16Size measured from the array start: size 40,
                        // start 0 and offset 27 give 13 bytes.
                        intLengthOfColValue = p_i16Size - (intInitialOffset + objarrTaggedCol[iTaIt].m_ui16Offset);
                    }

                    //In case the log to page calculation does not work
                    if (intLengthOfColValue < 0) intLengthOfColValue = (int)(p_objBinRead.BaseStream.Length - p_objBinRead.BaseStream.Position);
                    // Values are read one after another from the current position, so the offsets
                    // are used only for lengths, never for seeking. Near the stream end, ReadBytes
                    // returns fewer bytes.
                    byte[] arrByte = p_objBinRead.ReadBytes(intLengthOfColValue);


                    // Tag ids unknown to p_objTable still consume their bytes but add nothing to
                    // either table.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)objarrTaggedCol[iTaIt].m_ui16TagID))
                    {
                        EdbColumn objColInfo = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                        // A flag byte is assumed when bit 0x4000 was set, and always on 32 KB
                        // pages.
                        if (objarrTaggedCol[iTaIt].m_blTagFlgPresent || m_appVariables.m_intPageSize == 32768)
                        {
                            // An empty value has no flag byte and is skipped.
                            if (arrByte.Length != 0) objarrTaggedCol[iTaIt].m_intTagFlagId = arrByte[0];
                            else continue;
                            // arrByteCpy is the value without its leading flag byte; an arrByte of
                            // one byte gives an empty copy.
                            byte[] arrByteCpy = new byte[arrByte.Length - 1];
                            System.Array.Copy(arrByte, 1, arrByteCpy, 0, arrByte.Length - 1);
                            bool blSeparated = false;

                            // Instance field left holding the flag byte of the most recent flagged
                            // column processed.
                            m_iColumnFlagId = objarrTaggedCol[iTaIt].m_intTagFlagId;
                            // Flag bit 0x02 marks the value as separated, which is passed on to
                            // the decoders.
                            if ((objarrTaggedCol[iTaIt].m_intTagFlagId & 0x02) == 0x02)
                            {
                                blSeparated = true;
                            }
                            // Flag bit 0x04 means the value holds a four-byte long-value id
                            // instead of the data itself.
                            if ((objarrTaggedCol[iTaIt].m_intTagFlagId & 0x04) == 0x04)
                            {

                                // BitConverter uses machine byte order. Fewer than four bytes
                                // throw, and the outer catch then ends decoding for the whole
                                // record.
                                ulong ulLogValueID = (BitConverter.ToUInt32(arrByteCpy, 0));
                                if (objColInfo.m_strColType == "JET_coltypLongBinary" ||
                                        objColInfo.m_strColType == "JET_coltypBinary")
                                {

                                    strLogColValue = "";
                                    if (ulLogValueID != 0)
                                    {
                                        // Long binary types store the gathered bytes under the tag
                                        // id; an id of 0 stores nothing.
                                        btLogValue = GatherLogLongValueDataArray(ulLogValueID, objColInfo.m_strColType, blSeparated, objColInfo.m_strColName, p_objLogRecordParams.FilePath);
                                        // A tag id that is already present keeps its earlier value.
                                        if (!hshLogColVal.ContainsKey((int)(objarrTaggedCol[iTaIt].m_ui16TagID)))
                                            hshLogColVal.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), btLogValue);
                                    }

                                }
                                else
                                {
                                    strLogColValue = "";
                                    if (ulLogValueID != 0)
                                    {
                                        //gather the byte array of the known LV id
                                        btLogValue = GatherLogLongValueDataArray(ulLogValueID, objColInfo.m_strColType, blSeparated, objColInfo.m_strColName, p_objLogRecordParams.FilePath);
                                        if (!hshLogColVal.ContainsKey((int)(objarrTaggedCol[iTaIt].m_ui16TagID)))
                                            hshLogColVal.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), btLogValue);
                                    }

                                }


                                if (strLogColValue != "")
                                {
                                    try
                                    {
                                        if (blHasOffsetOutOfOrder)
                                        {
                                            try
                                            {
                                                EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByteCpy, objCol.m_strColType, blSeparated));
                                            }
                                            catch (Exception e)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                                            }
                                        }
                                        else
                                        {
                                            hshLogColVal.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), strLogColValue);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        if (e.Message.Contains("Item has already been added"))
                                        {
                                            if (p_objTable.m_hshAllColumns.ContainsKey(((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                            {
                                                try
                                                {
                                                    EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByteCpy, objCol.m_strColType, blSeparated));

                                                }
                                                catch (Exception ex)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                                }
                                            }

                                        }
                                        else
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace.ToString());
                                        }
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // In the Exchange 2010 format, column MS8003 (name compared in
                                    // upper case) is decoded by getExchange2010Categories; all
                                    // other columns go through GetColumnValue by column type.
                                    if ((this.m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode()) && (objColInfo.m_strColName.ToUpper() == "MS8003"))
                                        strLogColValue = this.getExchange2010Categories(arrByteCpy);
                                    else
                                        strLogColValue = GetColumnValue(arrByteCpy, objColInfo.m_strColType, blSeparated);

                                    // Out-of-order values go into the caller's p_hshOrgTable,
                                    // decoded with the type recorded in this table's
                                    // m_hshAllColumns.
                                    if (blHasOffsetOutOfOrder)
                                    {
                                        try
                                        {
                                            EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByteCpy, objCol.m_strColType, blSeparated));
                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                                        }
                                    }
                                    else
                                    {
                                        // Hashtable.Add throws ArgumentException for a tag id
                                        // already present, which the catch below handles.
                                        hshLogColVal.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), strLogColValue);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A duplicate key is recognised by the exception message. The
                                    // value then goes to p_hshOrgTable if this table knows the
                                    // column, and any other failure is dropped.
                                    if (e.Message.Contains("Item has already been added"))
                                    {
                                        if (m_hshAllColumns.ContainsKey(((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                        {
                                            try
                                            {
                                                EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByteCpy, objCol.m_strColType, blSeparated));

                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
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
                                // Without a flag byte the whole value is decoded, always as not
                                // separated.
                                strLogColValue = GetColumnValue(arrByte, objColInfo.m_strColType, false);

                                if (blHasOffsetOutOfOrder)
                                {
                                    try
                                    {
                                        EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                        p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByte, objCol.m_strColType, false));
                                    }
                                    catch (Exception e)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                                    }
                                }
                                else
                                {
                                    hshLogColVal.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), strLogColValue);
                                }
                            }
                            catch (Exception e)
                            {
                                // Duplicate tag ids end up in p_hshOrgTable here as well, so a
                                // later copy of a column does not overwrite the first.
                                if (e.Message.Contains("Item has already been added"))
                                {
                                    if (m_hshAllColumns.ContainsKey(((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                    {
                                        try
                                        {
                                            EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByte, objCol.m_strColType, false));
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }

                                }
                            }
                        }
                    }
                   }
                    else
                    {
                        break;
                    }
                }


                // After the tag array, the record's scattered data is loaded. Because the
                // parameter is by ref, the caller's reader is replaced too, even when the new one
                // is null.
                p_objBinRead = ReadRecordScatterdData(p_objLogRecordParams);
                if (p_objBinRead != null && p_objBinRead.BaseStream.Position < p_objBinRead.BaseStream.Length)
                {
                    // The whole scattered stream length, cast to Int16, becomes the size used for
                    // its last value's length.
                    Int16 logSize = (Int16)p_objBinRead.BaseStream.Length;
                    // The scattered decoder's table replaces the one built above as this method's
                    // result.
                    hshLogColVal = GetScatteredTaggedLogColumnValues(ref p_objBinRead, ref p_objTable, ref p_hshOrgTable, ref logSize, p_objLogRecordParams);
                }
            }
            catch (Exception e)
            {
                // Any unexpected failure stops decoding and is logged as an error; the entries
                // added so far are still returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return hshLogColVal;
        }
        #endregion

        #region GetScatteredTaggedLogColumnValues
        /// <summary>
        /// Handles tagged columns that are not fixed in size (scattered):
        ///     Long Value/Text/Binary: 
        ///         The column in the record is a byte array containing a 4 byte identifier of where the 
        ///     long value is stored
        ///     
        /// </summary>
        /// <param name="p_objBinRead"></param>
        /// <param name="p_objTable"></param>
        /// <param name="p_hshOrgTable"></param>
        /// <param name="p_i16Size"></param>
        /// <param name="p_objLogRecordParams"></param>
        /// <returns></returns>
        private Hashtable GetScatteredTaggedLogColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref Int16 p_i16Size, LogRecordParams p_objLogRecordParams)
        {
            UInt16 ui16TagID = 0;
            UInt16 ui16Offset = 0;
            int intInitialOffset = 0;
            //For a hashtable with key using unique id
            Hashtable hshLogColValScattered = EdbLogCommon.HashtableInstance;
            
            try
            {
                // Uses the same tag-array layout as GetTaggedLogColumnValues, starting from the
                // reader's current position. This version checks Contains before each Add, so the
                // first value for a tag id wins and later copies are skipped silently. It also
                // fetches no further data.
                intInitialOffset = (int)(p_objBinRead.BaseStream.Position);
                //Get Current Tag Id
                ui16TagID = p_objBinRead.ReadUInt16();
                //Get Offset Of Next Tag
                ui16Offset = p_objBinRead.ReadUInt16();
                if (hshLogColValScattered == null)
                    hshLogColValScattered = new Hashtable();

                // Masked first offset over 4 gives the entry count, for example 16 gives 4
                // entries.
                ui16Offset = (ushort)(ui16Offset & 0x3FFF);
                int count = ui16Offset / 4;
                // Rewinds over the four bytes just read so the loop below reads the first entry
                // again.
                p_objBinRead.BaseStream.Seek((p_objBinRead.BaseStream.Position - 4), SeekOrigin.Begin);

                // Entries are read in order; a stop event leaves the rest of the array null.
                EdbTaggedColumn[] objarrTaggedCol = new EdbTaggedColumn[count];
                for (int iTaIt = 0; iTaIt < count; iTaIt++)
                {
                    if(!m_appVariables.isStopEventRaised)
                    { 
                    objarrTaggedCol[iTaIt] = new EdbTaggedColumn();
                    objarrTaggedCol[iTaIt].m_ui16TagID = p_objBinRead.ReadUInt16();
                    objarrTaggedCol[iTaIt].m_ui16Offset = p_objBinRead.ReadUInt16();
                    // Bit 0x4000 set means the value starts with a flag byte.
                    if ((ushort)(objarrTaggedCol[iTaIt].m_ui16Offset & 0x4000) == (0x04000))
                        objarrTaggedCol[iTaIt].m_blTagFlgPresent = true;
                    // Offsets are masked to 14 bits only for page sizes other than 16 KB and 32
                    // KB.
                    if (m_appVariables.m_intPageSize != 0x04000 && m_appVariables.m_intPageSize!=0x8000) objarrTaggedCol[iTaIt].m_ui16Offset = (UInt16)(objarrTaggedCol[iTaIt].m_ui16Offset & 0x3FFF);
                    }
                    else
                    {
                        break;
                    }
                }
                
                int intLengthOfColValue = 0;
                int intPositionStart = 0;
                string strLogColValue = "";
                byte[] btLogValue = null;

                // Once a tag id falls below the largest seen so far, every later value goes to
                // p_hshOrgTable.
                UInt16 LastObjarrTaggedColTagId = 0;
                bool blHasOffsetOutOfOrder = false;
                for (int iTaIt = 0; iTaIt < count; iTaIt++)
                {
                    if(!m_appVariables.isStopEventRaised)
                    { 
                    if (objarrTaggedCol[iTaIt].m_ui16TagID > LastObjarrTaggedColTagId)
                        LastObjarrTaggedColTagId = objarrTaggedCol[iTaIt].m_ui16TagID;
                    else if (objarrTaggedCol[iTaIt].m_ui16TagID < LastObjarrTaggedColTagId)
                        blHasOffsetOutOfOrder = true;

                    intPositionStart = (int)p_objBinRead.BaseStream.Position;
                    if (iTaIt != count - 1)
                    {
                        // Length comes from consecutive offsets: 16 and 30 give a 14-byte value.
                        intLengthOfColValue = (int)objarrTaggedCol[iTaIt + 1].m_ui16Offset -
                            objarrTaggedCol[iTaIt].m_ui16Offset;
                    }
                    else
                    {
                        // p_i16Size is the scattered stream length, so the last value takes what
                        // remains after its offset from the start position.
                        intLengthOfColValue = p_i16Size - (intInitialOffset + objarrTaggedCol[iTaIt].m_ui16Offset);
                    }
                    //In case the log to page calculation does not work
                    if (intLengthOfColValue < 0) intLengthOfColValue = (int)(p_objBinRead.BaseStream.Length - p_objBinRead.BaseStream.Position);

                    // A negative computed length falls back to the rest of the stream; ReadBytes
                    // advances the reader past the value.
                    byte[] arrByte = p_objBinRead.ReadBytes(intLengthOfColValue);

                    // Values whose tag id is not a tagged column of p_objTable are read and
                    // discarded.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)objarrTaggedCol[iTaIt].m_ui16TagID))
                    {
                        EdbColumn objColInfo = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                        // The flag byte is assumed on 32 KB pages even when bit 0x4000 is clear.
                        if (objarrTaggedCol[iTaIt].m_blTagFlgPresent || m_appVariables.m_intPageSize == 32768)
                        {
                            // An empty value is skipped because there is no flag byte to read.
                            if (arrByte.Length != 0) objarrTaggedCol[iTaIt].m_intTagFlagId = arrByte[0];
                            else continue;
                            byte[] arrByteCpy = new byte[arrByte.Length - 1];
                            System.Array.Copy(arrByte, 1, arrByteCpy, 0, arrByte.Length - 1);
                            bool blSeparated = false;

                            // Overwrites the shared flag field for the column now being processed.
                            m_iColumnFlagId = objarrTaggedCol[iTaIt].m_intTagFlagId;
                            if ((objarrTaggedCol[iTaIt].m_intTagFlagId & 0x02) == 0x02)
                            {
                                blSeparated = true;
                            }
                            if ((objarrTaggedCol[iTaIt].m_intTagFlagId & 0x04) == 0x04)
                            {

                                // The first four bytes after the flag byte are the long-value id;
                                // fewer bytes throw and end this method through the outer catch.
                                ulong ulLogValueID = (BitConverter.ToUInt32(arrByteCpy, 0));
                                if (objColInfo.m_strColType == "JET_coltypLongBinary" ||
                                        objColInfo.m_strColType == "JET_coltypBinary")
                                {

                                    strLogColValue = "";
                                    if (ulLogValueID != 0)
                                    {
                                        // A nonzero id is resolved from the log file given in
                                        // p_objLogRecordParams.FilePath.
                                        btLogValue = GatherLogLongValueDataArray(ulLogValueID, objColInfo.m_strColType, blSeparated, objColInfo.m_strColName, p_objLogRecordParams.FilePath);
                                        if (!hshLogColValScattered.Contains((int)(objarrTaggedCol[iTaIt].m_ui16TagID)))
                                            hshLogColValScattered.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), btLogValue);
                                    }

                                }
                                else
                                {
                                    strLogColValue = "";
                                    if (ulLogValueID != 0)
                                    {
                                        btLogValue = GatherLogLongValueDataArray(ulLogValueID, objColInfo.m_strColType,
                                            blSeparated, objColInfo.m_strColName, p_objLogRecordParams.FilePath);
                                        // The gathered bytes are kept only if the tag id has no
                                        // entry yet.
                                        if (!hshLogColValScattered.Contains((int)(objarrTaggedCol[iTaIt].m_ui16TagID)))
                                            hshLogColValScattered.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), btLogValue);
                                    }

                                }


                                if (strLogColValue != "")
                                {
                                    try
                                    {
                                        if (blHasOffsetOutOfOrder)
                                        {
                                            try
                                            {
                                                EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByteCpy, objCol.m_strColType, blSeparated));
                                            }
                                            catch (Exception e)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                                            }
                                        }
                                        else
                                        {
                                            if (!(hshLogColValScattered.Contains((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                                hshLogColValScattered.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), strLogColValue);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        if (e.Message.Contains("Item has already been added"))
                                        {
                                            if (p_objTable.m_hshAllColumns.ContainsKey(((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                            {
                                                try
                                                {
                                                    EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByteCpy, objCol.m_strColType, blSeparated));
                                                }
                                                catch (Exception ex)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace.ToString());
                                        }
                                        // Already added columns cannot be tracked, so they are skipped
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // MS8003 in Exchange 2010 format uses the category decoder;
                                    // others decode by column type with the separated flag.
                                    if ((this.m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode()) && (objColInfo.m_strColName.ToUpper() == "MS8003"))
                                        strLogColValue = this.getExchange2010Categories(arrByteCpy);
                                    else
                                        strLogColValue = GetColumnValue(arrByteCpy, objColInfo.m_strColType, blSeparated);

                                    // Out-of-order values go to p_hshOrgTable, typed by this
                                    // table's m_hshAllColumns.
                                    if (blHasOffsetOutOfOrder)
                                    {
                                        try
                                        {
                                            EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByteCpy, objCol.m_strColType, blSeparated));
                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                                        }
                                    }
                                    else
                                    {
                                        // An existing entry for the tag id is kept and the new
                                        // value is dropped without error.
                                        if (!(hshLogColValScattered.Contains((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                            hshLogColValScattered.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), strLogColValue);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Because of the Contains checks, a duplicate key can still
                                    // arise from p_hshOrgTable. In that case the value is offered
                                    // to p_hshOrgTable again, and a further duplicate is logged at
                                    // Info level.
                                    if (e.Message.Contains("Item has already been added"))
                                    {
                                        if (m_hshAllColumns.ContainsKey(((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                        {
                                            try
                                            {
                                                EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByteCpy, objCol.m_strColType, blSeparated));
                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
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
                                // With no flag byte, the raw bytes are decoded as not separated.
                                strLogColValue = GetColumnValue(arrByte, objColInfo.m_strColType, false);

                                if (blHasOffsetOutOfOrder)
                                {
                                    try
                                    {
                                        EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                        p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByte, objCol.m_strColType, false));
                                    }
                                    catch (Exception e)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                                    }
                                }
                                else
                                {
                                    // The first decoded value for a tag id is kept.
                                    if (!(hshLogColValScattered.Contains((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                        hshLogColValScattered.Add((int)(objarrTaggedCol[iTaIt].m_ui16TagID), strLogColValue);
                                }
                            }
                            catch (Exception e)
                            {
                                // Decoding failures that are not duplicate keys are dropped
                                // without logging.
                                if (e.Message.Contains("Item has already been added"))
                                {
                                    if (m_hshAllColumns.ContainsKey(((int)(objarrTaggedCol[iTaIt].m_ui16TagID))))
                                    {
                                        try
                                        {
                                            EdbColumn objCol = (EdbColumn)m_hshAllColumns[(int)objarrTaggedCol[iTaIt].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objarrTaggedCol[iTaIt].m_ui16TagID, GetColumnValue(arrByte, objCol.m_strColType, false));
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                }
                            }
                        }
                    }
                  }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures here are logged at Info level, unlike the Error level used by
                // GetTaggedLogColumnValues, and the partial table is returned.
                EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
            }

            // The result becomes the return value of GetTaggedLogColumnValues.
            return hshLogColValScattered;
        }
        #endregion
    }
}
