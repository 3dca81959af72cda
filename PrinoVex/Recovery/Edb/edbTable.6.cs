/*
 * Recovers tagged-column values of table records from a log file. CheckTaggedColumnsPresent slides
 * through a byte block looking for a plausible tag directory, meaning ascending tag IDs of at
 * least 256 with one tolerated drop, and returns a reader parked at it. GetTaggedLogColumnValues
 * parses a tag directory at its reader's position and decodes each tag the catalog knows through
 * GetColumnValue, getExchange2010Categories or GatherLogLongValueDataArray. It then swaps in the
 * record's scattered-data reader from ReadRecordScatterdData, parses that with
 * GetScatteredTaggedLogColumnValues, and merges new tags. Every loop stops early once
 * m_appVariables.isStopEventRaised is set.
 */
using EdbLogReader;
using System;
using System.Collections;
using System.IO;

namespace PrinoVex.Recovery.Edb
{
    partial class EdbTable
    {
        /// <summary>
        /// Check Tagged cloumns for possible values
        /// </summary>
        /// <param name="p_objdata"></param>
        /// <param name="p_iSizeOfScatteredData"></param>
        /// <param name="p_iStartOfScatteredData"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private BinaryReader CheckTaggedColumnsPresent(Byte[] p_objdata, int p_iSizeOfScatteredData, int p_iStartOfScatteredData, string p_strLogFilePath)
        {

            // Scans p_objdata for the start of a plausible tag directory and returns the reader
            // positioned there. If the scan runs out, is stopped or throws, the reader comes back
            // wherever it stood. If p_objdata is null, the MemoryStream constructor throws, the
            // catch swallows it and null is returned. Most rejection paths leave the next try
            // starting one byte after the rejected candidate, so nearly every offset is tried.
            short size = 0;
            BinaryReader binaryReader = null;
            long lngStartOfColumn = 0;
            byte[] buffer = null;
            // blnSequence and sequenceCount are declared outside the outer loop and reset for each
            // candidate, so the one tolerated drop in tag order is counted per candidate.
            bool blnSequence = false;
            int sequenceCount = 0;

            try
            {

                // The reader wraps only p_objdata. Confirmation reads go to the file through
                // EdbLogCommon.readData at p_iStartOfScatteredData plus the reader's position, so
                // a position in p_objdata is paired with the file offset p_iStartOfScatteredData
                // higher.
                binaryReader = new BinaryReader(new MemoryStream(p_objdata));

                while (binaryReader.BaseStream.Position != binaryReader.BaseStream.Length)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    // Remembered so the whole directory can be re-read from here and so an
                    // accepted candidate can be returned with the reader on its first byte.
                    lngStartOfColumn = binaryReader.BaseStream.Position;

                    // ReadInt16 throws when fewer than two bytes remain, and the catch then ends
                    // the whole scan.
                    size = binaryReader.ReadInt16();
                    // The first word must be 256 to 999 and below p_iSizeOfScatteredData. For
                    // example, 0x0105 (261) passes when the scattered data is larger, while 0x00FF
                    // (255) or 0x03E8 (1000) is rejected.
                    if ((size >= 256) && (size < p_iSizeOfScatteredData) && (size < 1000))
                    {
                        // The next word, masked to 14 bits and rounded down to a multiple of 4, is
                        // the number of bytes read for the directory check. For example, 0x4123
                        // masks to 0x0123 = 291, and 291 / 4 * 4 = 288.
                        int rowEndsCheck = (int)((binaryReader.ReadUInt16() & 0x3fff) / 4) * 4;

                        if (rowEndsCheck >= p_iSizeOfScatteredData || rowEndsCheck == 0)
                        {
                            // Four bytes were read; stepping back three makes the next try begin
                            // one byte past this candidate.
                            binaryReader.BaseStream.Position -= 3;
                        }
                        else
                        {
                            // Rewind to the candidate so the file read below begins at its first
                            // tag word.
                            binaryReader.BaseStream.Position = lngStartOfColumn;

                            // Reads rowEndsCheck bytes from the file for this candidate. The walk
                            // below treats them as 4-byte entries: a 16-bit tag, then 2 skipped
                            // bytes.
                            buffer = EdbLogCommon.readData(p_strLogFilePath, p_iStartOfScatteredData + (int)binaryReader.BaseStream.Position, rowEndsCheck);

                            BinaryReader subBinRead = new BinaryReader(new MemoryStream(buffer));
                            // sequenceOrgnCheck holds the last accepted tag, starting at 0.
                            // blnCheckForSequence turns false only when the walk rejects the
                            // candidate.
                            int sequenceCheck = 0;
                            int sequenceOrgnCheck = 0;
                            bool blnCheckForSequence = true;
                            blnSequence = false;
                            sequenceCount = 0;

                            while (subBinRead.BaseStream.Position != subBinRead.BaseStream.Length)
                            {
                                if (m_appVariables.isStopEventRaised)
                                    break;
                                // ReadInt16 is signed, so words of 0x8000 and above read as
                                // negative numbers. They therefore count as a drop below the
                                // previous tag and fail the test for 256 or more.
                                sequenceCheck = subBinRead.ReadInt16();

                                // A zero word is treated as padding. Reading two bytes and
                                // stepping back one moves the walk forward a single byte, so zeros
                                // are skipped byte by byte without ending the check.
                                if (sequenceCheck == 0)
                                {
                                    subBinRead.BaseStream.Position -= 1;
                                    continue;
                                }

                                // Any word below the last accepted tag counts as a drop;
                                // sequenceCount rises once per drop.
                                if (sequenceCheck < sequenceOrgnCheck)
                                {
                                    sequenceCount += 1;
                                    blnSequence = true;
                                }

                                // An ascending tag of at least 256 is accepted and its 2-byte
                                // partner skipped. For example, 0x0100, 0x0105 and 0x0200 pass
                                // this test in turn.
                                if ((sequenceCheck >= 256) && (sequenceCheck > sequenceOrgnCheck))
                                {
                                    sequenceOrgnCheck = sequenceCheck;
                                    subBinRead.BaseStream.Position += 2;
                                }
                                else
                                {
                                    // Exactly one drop is tolerated. After 0x0105, a 0x0103 gives
                                    // sequenceCount 1 and becomes the new baseline; a second drop
                                    // makes the count 2 and rejects the candidate. While the count
                                    // stays at 1, later words that fail the ascending test (equal,
                                    // or below 256) are accepted here too.
                                    if (blnSequence && sequenceCount == 1)
                                    {
                                        sequenceOrgnCheck = sequenceCheck;
                                        subBinRead.BaseStream.Position += 2;
                                    }
                                    else
                                    {
                                        // Rejection: the outer reader, rewound to the candidate
                                        // earlier, moves one byte past it and the walk stops.
                                        blnCheckForSequence = false;
                                        binaryReader.BaseStream.Position += 1; //start of first 00
                                        break;
                                    }
                                }
                            }

                            // Entered when the walk consumed the buffer or the stop flag cut it
                            // short, and also when the rejecting word was the last in the buffer.
                            // The last two entries' second words then give a record length for a
                            // final bound check.
                            if (blnCheckForSequence == true || subBinRead.BaseStream.Position == subBinRead.BaseStream.Length)
                            {
                                // After a normal finish the walk sits at the buffer's end, so two
                                // bytes back is the last entry's second word, read from the file
                                // as rowEnd.
                                subBinRead.BaseStream.Position -= 2;

                                buffer = EdbLogCommon.readData(p_strLogFilePath, p_iStartOfScatteredData + (int)binaryReader.BaseStream.Position + (int)subBinRead.BaseStream.Position, 2);

                                ushort rowEnd = 0;
                                ushort rowStart = 0;

                                //JET format L16 L8
                                if (m_appVariables.m_intPageSize != 0x4000 && m_appVariables.m_intPageSize != 0x8000)
                                {
                                    // Only for page sizes other than 16K (0x4000) and 32K (0x8000)
                                    // is the word masked to 14 bits and kept. On those two sizes
                                    // rowEnd and rowStart stay 0.
                                    rowEnd = (ushort)((EdbLogCommon.ConvertHexToDecimalVal(buffer)) & 0x3fff);
                                }

                                // Four bytes before rowEnd's word is the previous entry's second
                                // word, read as rowStart.
                                subBinRead.BaseStream.Position -= 4; //set pointer previous of rowEnd to go previous

                                buffer = EdbLogCommon.readData(p_strLogFilePath, p_iStartOfScatteredData + (int)binaryReader.BaseStream.Position + (int)subBinRead.BaseStream.Position, 2);

                                if (m_appVariables.m_intPageSize != 0x4000 && m_appVariables.m_intPageSize != 0x8000)
                                {
                                    rowStart = (ushort)((EdbLogCommon.ConvertHexToDecimalVal(buffer)) & 0x3fff);
                                }

                                // The subtraction happens in int and is then cast to ushort, so it
                                // wraps when rowEnd < rowStart: 48 - 32 gives 16, but 32 - 48
                                // gives 65520.
                                ushort sequenceRecSize = (ushort)(rowEnd - rowStart);

                                subBinRead.BaseStream.Position += 2; //set pointer at 00 00 or 00 01
                                subBinRead.BaseStream.Position += 4;
                                // The candidate is accepted if the stream can hold the record
                                // length plus rowEnd past the candidate. For example, rowStart 32,
                                // rowEnd 48 and a candidate at 100 need a length of at least 164.
                                // On 16K and 32K pages both values are 0, so the test reduces to
                                // Length >= position, and the first candidate passing the tag walk
                                // is accepted.
                                if (binaryReader.BaseStream.Length >= ((long)sequenceRecSize + binaryReader.BaseStream.Position + (long)rowEnd))
                                {
                                    // The reader is handed back on the candidate's first byte.
                                    binaryReader.BaseStream.Position = lngStartOfColumn;
                                    break;
                                }
                                else
                                {
                                    // The bound failed, so the next try starts one byte after the
                                    // candidate.
                                    binaryReader.BaseStream.Position += 1; //start of first 00
                                }
                            }
                        }
                    }
                    else
                    {
                        // Only two bytes were read, so stepping back one advances the scan by one
                        // byte.
                        binaryReader.BaseStream.Position -= 1;
                    }
                }
            }
            catch (Exception)
            {
            }

            return binaryReader;

        }

        /// <summary>
        /// Gets values for database table tagged columns in Log file
        /// </summary>
        /// <param name="p_objBinRead"></param>
        /// <param name="p_objTable"></param>
        /// <param name="p_hshOrgTable"></param>
        /// <param name="p_i16Size"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Hashtable GetTaggedLogColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref short p_i16Size, LogRecordParams p_objLogRecordParams)
        {
            // Parses a tag directory at p_objBinRead's current position and decodes each tag the
            // table's catalog knows. It then replaces p_objBinRead with the record's
            // scattered-data reader and folds those tags in. Values go into the returned tag-ID
            // table, except that tags after an out-of-order ID, or ones that hit a duplicate key,
            // go into p_hshOrgTable. Errors outside the per-column catches are logged and end
            // parsing early, returning whatever was gathered.
            bool isReadData = EdbLogCommon.IsReadData;

            int i32StartOfcolumnValue = 0;

            // The table comes from EdbLogCommon.HashtableInstance and is created here only when
            // that is null. Keys already in it make later plain Add calls throw, which routes
            // those values to p_hshOrgTable.
            Hashtable hshTaggedColumns = EdbLogCommon.HashtableInstance;

            try
            {
                // the start position
                i32StartOfcolumnValue = (int)p_objBinRead.BaseStream.Position;

                // retrieving the LastFixedSize value
                p_objBinRead.ReadUInt16();

                // retrieving the lastVariableDataType value
                ushort lastVariableDataType = p_objBinRead.ReadUInt16();

                if (hshTaggedColumns == null)
                {
                    hshTaggedColumns = new Hashtable();
                }

                // The count is the second word masked to 14 bits and divided by 4 bytes per entry.
                // For example, 0x4010 gives 0x0010 = 16, so 4 entries; integer division drops any
                // remainder, so 18 also gives 4.
                int taggedColumnCount = (int)(lastVariableDataType & 0x3fff) / 4;

                // Seeking back 4 bytes makes the two words just read also the first directory
                // entry (tag ID and offset). The first entry's offset is therefore what sized the
                // directory.
                p_objBinRead.BaseStream.Seek(p_objBinRead.BaseStream.Position - 4, SeekOrigin.Begin);

                EdbTaggedColumn[] taggedColumns = new EdbTaggedColumn[taggedColumnCount];

                // Retrieving the Tagged ID, offset and the flag denoting the tagged column flag
                for (int i = 0; i < taggedColumnCount; i++)
                {
                    // A stop request leaves later array slots null; the value loop checks the same
                    // flag before touching them.
                    if (m_appVariables.isStopEventRaised)
                        break;
                    taggedColumns[i] = new EdbTaggedColumn();
                    // Each entry is a 16-bit tag ID followed by a 16-bit offset.
                    taggedColumns[i].m_ui16TagID = p_objBinRead.ReadUInt16();
                    taggedColumns[i].m_ui16Offset = p_objBinRead.ReadUInt16();
                    // Bit 0x4000 of the raw offset marks a value that begins with a flag byte.
                    if (((taggedColumns[i].m_ui16Offset) & 0x4000) == 0x4000)
                    {
                        taggedColumns[i].m_blTagFlgPresent = true;
                    }

                    // On 16K and 32K pages the offset keeps its high bits, so the offset
                    // differences taken below include them there.
                    if (m_appVariables.m_intPageSize != 0x4000 && m_appVariables.m_intPageSize != 0x8000) // if page size is not equal to 16kb or 32kb, only then go through it
                    {
                        taggedColumns[i].m_ui16Offset = (ushort)(taggedColumns[i].m_ui16Offset & 0x3fff); // retrieving the LV Data Type
                    }
                }

                // the current position
                long startPosition = p_objBinRead.BaseStream.Position;

                // the current length of the column
                int curColumnLen = 0;
                string colValue = "";
                byte[] colValueInbytes = null;
                ushort tagPos = 0;
                bool isDecreasing = false;

                // storing the columns value
                for (int i = 0; i < taggedColumnCount; i++)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;

                    // tagPos tracks the highest tag ID seen; the first lower ID sets isDecreasing
                    // for the rest of the record, and equal IDs change nothing. For example, with
                    // IDs 256, 260, 258, 270, both 258 and 270 go to p_hshOrgTable.
                    if (taggedColumns[i].m_ui16TagID > tagPos)
                        tagPos = taggedColumns[i].m_ui16TagID;
                    else if (taggedColumns[i].m_ui16TagID < tagPos)
                        isDecreasing = true;


                    // Values are read back to back from the end of the directory. Offsets are
                    // never sought to; they are only subtracted to get each length, so offsets 16
                    // and 24 give an 8-byte value.
                    if (i != taggedColumnCount - 1)
                    {
                        curColumnLen = taggedColumns[i + 1].m_ui16Offset - taggedColumns[i].m_ui16Offset;
                    }
                    else
                    {
                        // The last value runs up to p_i16Size, measured from
                        // i32StartOfcolumnValue. With size 120, start 0 and a last offset of 100,
                        // 20 bytes are read.
                        curColumnLen = p_i16Size - (i32StartOfcolumnValue + taggedColumns[i].m_ui16Offset);
                    }

                    // A negative length, from unsorted offsets or from a size that wrapped when
                    // cast to short, falls back to everything left in the stream.
                    if (curColumnLen < 0)
                    {
                        curColumnLen = (int)(p_objBinRead.BaseStream.Length - p_objBinRead.BaseStream.Position);
                    }

                    // ReadBytes returns a shorter array if the stream ends early, and an empty one
                    // for length 0.
                    Byte[] clmnValue = p_objBinRead.ReadBytes(curColumnLen);

                    // Bytes of tags missing from the catalog are still consumed, keeping the
                    // reader in step, but nothing is stored for them.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID)) // if the tagged column exist in the catalog
                    {
                        EdbColumn column = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)taggedColumns[i].m_ui16TagID];

                        // A flag byte is assumed when the entry's 0x4000 bit is set, and for every
                        // entry on 32K (32768) pages; 16K pages rely on the bit alone.
                        if (taggedColumns[i].m_blTagFlgPresent || this.m_appVariables.m_intPageSize == 32768)
                        {
                            // A flagged but empty value is skipped, since there is no flag byte to
                            // strip.
                            if (clmnValue.Length != 0)
                            {
                                taggedColumns[i].m_intTagFlagId = clmnValue[0];
                                // singleByte is the value without its leading flag byte.
                                Byte[] singleByte = new Byte[clmnValue.Length - 1];
                                Array.Copy(clmnValue, 1, singleByte, 0, (clmnValue.Length - 1));
                                bool bSeparated = false;
                                // The instance field holds the flag of the most recent flagged
                                // value and is overwritten for each such column.
                                m_iColumnFlagId = taggedColumns[i].m_intTagFlagId;
                                // Flag bit 0x02 sets bSeparated, which is passed to every decoder
                                // for this value.
                                if ((taggedColumns[i].m_intTagFlagId & 2) == 2)
                                {
                                    bSeparated = true;
                                }

                                if ((taggedColumns[i].m_intTagFlagId & 0x04) == 0x04) // if the record contains reference for the longvalue column
                                {
                                    // The first four bytes of the value form the reference. A
                                    // value shorter than four bytes makes BitConverter throw, and
                                    // no inner catch covers it, so the outer catch logs it and the
                                    // rest of the record, including the scattered pass, is
                                    // skipped.
                                    ulong refValue = BitConverter.ToUInt32(singleByte, 0);

                                    // Both branches fetch the bytes through
                                    // GatherLogLongValueDataArray with the column's type, and a
                                    // zero reference stores nothing.
                                    if (column.m_strColType == "JET_coltypLongBinary" || column.m_strColType == "JET_coltypBinary")
                                    {
                                        colValue = "";
                                        if (refValue != 0)
                                        {
                                            // get the binary array
                                            colValueInbytes = GatherLogLongValueDataArray((ulong)refValue, column.m_strColType, bSeparated, column.m_strColName, p_objLogRecordParams.FilePath);
                                            // A tag that is already present keeps its earlier value.
                                            if (!hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                                hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValueInbytes); // store the byte array in Hash Table
                                        }
                                    }
                                    else
                                    {
                                        colValue = "";
                                        if (refValue != 0)
                                        {
                                            // get the long value data
                                            colValueInbytes = GatherLogLongValueDataArray((ulong)refValue, column.m_strColType, bSeparated, column.m_strColName, p_objLogRecordParams.FilePath);
                                            if (!hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                                hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValueInbytes); // store the long value data in Hash Table
                                        }
                                    }

                                    if (colValue != "")
                                    {
                                        try
                                        {
                                            if (isDecreasing)
                                            {
                                                try
                                                {
                                                    EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(singleByte, newcolumn.m_strColType, bSeparated));
                                                }
                                                catch (Exception ex)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                                }
                                            }
                                            else
                                                hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValue);
                                        }
                                        catch (Exception ex)
                                        {
                                            if (ex.Message.Contains("Item has already been added"))
                                            {
                                                if (p_objTable.m_hshAllColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                                {
                                                    try
                                                    {
                                                        EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                                        p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(singleByte, newcolumn.m_strColType, bSeparated));
                                                    }
                                                    catch (Exception ex2)
                                                    {
                                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex2.Message);
                                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex2.StackTrace);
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
                                        // For the Exchange 2010 format, the column whose
                                        // upper-cased name is MS8003 is decoded by
                                        // getExchange2010Categories. Every other column goes
                                        // through GetColumnValue with its catalog type.
                                        if (m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode() && column.m_strColName.ToUpper() == "MS8003")
                                        {
                                            colValue = getExchange2010Categories(singleByte);
                                        }
                                        else
                                        {
                                            colValue = GetColumnValue(singleByte, column.m_strColType, bSeparated);
                                        }
                                        // Once tags have gone out of order, the value is decoded
                                        // again with the type from m_hshAllColumns and added to
                                        // p_hshOrgTable. Errors there, including a tag missing
                                        // from m_hshAllColumns (null cast then dereferenced) or a
                                        // duplicate key, are only logged.
                                        if (isDecreasing)
                                        {
                                            try
                                            {
                                                EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                                p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(singleByte, newcolumn.m_strColType, bSeparated));
                                            }
                                            catch (Exception ex)
                                            {

                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                            }
                                        }
                                        else
                                            hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValue);
                                    }
                                    catch (Exception ex)
                                    {
                                        // Hashtable.Add throws ArgumentException on a duplicate
                                        // key, and this catch recognises that case by its message
                                        // text. The value then goes to p_hshOrgTable, so the
                                        // returned table keeps the tag's first value; any other
                                        // error here is dropped without logging.
                                        if (ex.Message.Contains("Item has already been added"))
                                        {
                                            if (m_hshAllColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                            {
                                                try
                                                {
                                                    EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(singleByte, newcolumn.m_strColType, bSeparated));
                                                }
                                                catch (Exception ex2)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex2.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex2.StackTrace);
                                                }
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
                                // Without a flag byte the whole value is decoded, never as
                                // separated.
                                colValue = GetColumnValue(clmnValue, column.m_strColType, false);
                                if (isDecreasing)
                                {
                                    try
                                    {
                                        EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                        p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(clmnValue, newcolumn.m_strColType, false));
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                    }
                                }
                                else
                                    hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValue);
                            }
                            catch (Exception ex)
                            {
                                // Same duplicate-key routing as above, applied only when
                                // m_hshAllColumns knows the tag.
                                if (ex.Message.Contains("Item has already been added") && m_hshAllColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                {
                                    try
                                    {
                                        EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                        p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(clmnValue, newcolumn.m_strColType, false));
                                    }
                                    catch (Exception ex2)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex2.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex2.StackTrace);
                                    }
                                }
                            }
                        }
                    }
                }

                // p_objBinRead is a ref parameter, so the caller ends up holding the fragment
                // reader. The fragment's values are merged into the table built above, which
                // stays the return value.
                p_objBinRead = ReadRecordScatterdData(p_objLogRecordParams);
                // Only a reader that still has unread bytes is parsed.
                if (p_objBinRead != null && (p_objBinRead.BaseStream.Position < p_objBinRead.BaseStream.Length))
                {
                    // The scattered stream's length becomes the size. Cast to short it wraps above
                    // 32767, so 40000 becomes -25536, which makes the last value's length negative
                    // and falls back to the rest of the stream.
                    short shortRecordSize = (short)p_objBinRead.BaseStream.Length;
                    Hashtable hshScattered = GetScatteredTaggedLogColumnValues(ref p_objBinRead, ref p_objTable, ref p_hshOrgTable, ref shortRecordSize, p_objLogRecordParams);
                    // When both methods received the same table from
                    // EdbLogCommon.HashtableInstance, the scattered pass has already written into
                    // it and no merge is done. Otherwise only tags not yet present are copied, so
                    // values from the main record take precedence.
                    if (hshScattered != null && hshScattered != hshTaggedColumns)
                    {
                        foreach (DictionaryEntry entry in hshScattered)
                        {
                            if (!hshTaggedColumns.ContainsKey(entry.Key))
                                hshTaggedColumns.Add(entry.Key, entry.Value);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors outside the per-column catches, such as reading past the stream end or a
                // short long-value reference, stop parsing; what was gathered so far is still
                // returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return hshTaggedColumns;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Hashtable GetScatteredTaggedLogColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref short p_i16Size, LogRecordParams p_objLogRecordParams)

        {
            // Parses one tag directory the same way as GetTaggedLogColumnValues, with two
            // differences. Every store into the returned table is guarded by ContainsKey, so
            // adding a repeated tag to it never throws, and no further scattered data is fetched.
            // Errors outside the per-column catches are logged at Info level.
            int i32StartOfcolumnValue = 0;
            // Same shared table source as in GetTaggedLogColumnValues; the caller compares
            // references to decide whether to merge.
            Hashtable hshTaggedColumns = EdbLogCommon.HashtableInstance;

            try
            {
                // the start position
                i32StartOfcolumnValue = (int)p_objBinRead.BaseStream.Position;

                // retrieving the LastFixedSize value
                p_objBinRead.ReadUInt16();

                // retrieving the lastVariableDataType value
                ushort lastVariableDataType = p_objBinRead.ReadUInt16();

                if (hshTaggedColumns == null)
                {
                    hshTaggedColumns = new Hashtable();
                }

                // Same entry-count rule: for example, 0x000C masks to 12 and gives 3 entries.
                int taggedColumnCount = (int)(lastVariableDataType & 0x3fff) / 4;

                // The two words just read are re-read as the first directory entry.
                p_objBinRead.BaseStream.Seek(p_objBinRead.BaseStream.Position - 4, SeekOrigin.Begin);

                EdbTaggedColumn[] taggedColumns = new EdbTaggedColumn[taggedColumnCount];

                // Retrieving the Tagged ID, offset and the flag denoting the tagged column flag
                for (int i = 0; i < taggedColumnCount; i++)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    taggedColumns[i] = new EdbTaggedColumn();
                    taggedColumns[i].m_ui16TagID = p_objBinRead.ReadUInt16();
                    taggedColumns[i].m_ui16Offset = p_objBinRead.ReadUInt16();
                    if (((taggedColumns[i].m_ui16Offset) & 0x4000) == 0x4000)
                    {
                        // Bit 0x4000 marks a value that begins with a flag byte.
                        taggedColumns[i].m_blTagFlgPresent = true;
                    }
                    // The mask is skipped on 16K and 32K pages, as in the main directory parse.
                    if (m_appVariables.m_intPageSize != 0x4000 && m_appVariables.m_intPageSize != 0x8000) // if page size is not equal to 16kb or 32kb, only then go through it
                    {
                        taggedColumns[i].m_ui16Offset = (ushort)(taggedColumns[i].m_ui16Offset & 0x3fff); // retrieving the LV Data Type
                    }
                }

                // the current position
                long startPosition = p_objBinRead.BaseStream.Position;

                // the current length of the column
                int curColumnLen = 0;
                string colValue = "";
                byte[] colValueInbytes = null;
                ushort tagPos = 0;
                bool isDecreasing = false;

                // storing the columns value
                for (int i = 0; i < taggedColumnCount; i++)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;

                    // isDecreasing covers only this directory; tag order from the main record does
                    // not carry over.
                    if (taggedColumns[i].m_ui16TagID > tagPos)
                        tagPos = taggedColumns[i].m_ui16TagID;
                    else if (taggedColumns[i].m_ui16TagID < tagPos)
                        isDecreasing = true;


                    if (i != taggedColumnCount - 1)
                    {
                        curColumnLen = taggedColumns[i + 1].m_ui16Offset - taggedColumns[i].m_ui16Offset;
                    }
                    else
                    {
                        // With p_i16Size set to the stream length by the caller, a stream of 200
                        // bytes, start 0 and a last offset of 150 give a 50-byte last value.
                        curColumnLen = p_i16Size - (i32StartOfcolumnValue + taggedColumns[i].m_ui16Offset);
                    }

                    // A negative length falls back to the bytes left in the stream.
                    if (curColumnLen < 0)
                    {
                        curColumnLen = (int)(p_objBinRead.BaseStream.Length - p_objBinRead.BaseStream.Position);
                    }

                    Byte[] clmnValue = p_objBinRead.ReadBytes(curColumnLen);

                    // Unknown tags are consumed but not stored.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID)) // if the tagged column exist in the catalog
                    {
                        EdbColumn column = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)taggedColumns[i].m_ui16TagID];

                        // Flag byte rule as in the main parse: the entry's 0x4000 bit, or any
                        // entry on 32K pages.
                        if (taggedColumns[i].m_blTagFlgPresent || this.m_appVariables.m_intPageSize == 32768)
                        {
                            if (clmnValue.Length != 0)
                            {
                                taggedColumns[i].m_intTagFlagId = clmnValue[0];
                                Byte[] singleByte = new Byte[clmnValue.Length - 1];
                                Array.Copy(clmnValue, 1, singleByte, 0, (clmnValue.Length - 1));
                                bool bSeparated = false;
                                m_iColumnFlagId = taggedColumns[i].m_intTagFlagId;
                                if ((taggedColumns[i].m_intTagFlagId & 2) == 2)
                                {
                                    bSeparated = true;
                                }

                                if ((taggedColumns[i].m_intTagFlagId & 0x04) == 0x04) // if the record contains reference for the longvalue column
                                {
                                    // A reference shorter than four bytes throws here, and the
                                    // outer catch returns what was collected.
                                    ulong refValue = BitConverter.ToUInt32(singleByte, 0);

                                    if (column.m_strColType == "JET_coltypLongBinary" || column.m_strColType == "JET_coltypBinary")
                                    {
                                        colValue = "";
                                        if (refValue != 0)
                                        {
                                            // get the binary array
                                            colValueInbytes = GatherLogLongValueDataArray((ulong)refValue, column.m_strColType, bSeparated, column.m_strColName, p_objLogRecordParams.FilePath);
                                            if (!hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                            {
                                                hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValueInbytes); // store the byte array in Hash Table
                                            }
                                        }
                                    }
                                    else
                                    {
                                        colValue = "";
                                        if (refValue != 0)
                                        {
                                            // get the long value data
                                            colValueInbytes = GatherLogLongValueDataArray((ulong)refValue, column.m_strColType, bSeparated, column.m_strColName, p_objLogRecordParams.FilePath);
                                            if (!hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                            {
                                                hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValueInbytes); // store the long value data in Hash Table
                                            }
                                        }
                                    }

                                    if (colValue != "")
                                    {
                                        try
                                        {
                                            if (isDecreasing)
                                            {
                                                try
                                                {
                                                    EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(singleByte, newcolumn.m_strColType, bSeparated));
                                                }
                                                catch (Exception ex)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                                }
                                            }
                                            else
                                            {
                                                if (!hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                                    hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValue);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            if (ex.Message.Contains("Item has already been added"))
                                            {
                                                if (p_objTable.m_hshAllColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                                {
                                                    try
                                                    {
                                                        EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                                        p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(singleByte, newcolumn.m_strColType, bSeparated));
                                                    }
                                                    catch (Exception ex2)
                                                    {
                                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex2.Message);
                                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex2.StackTrace);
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
                                        // Same Exchange 2010 special case for the MS8003 column.
                                        if (m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode() && column.m_strColName.ToUpper() == "MS8003")
                                        {
                                            colValue = getExchange2010Categories(singleByte);
                                        }
                                        else
                                        {
                                            colValue = GetColumnValue(singleByte, column.m_strColType, bSeparated);
                                        }
                                        // Out-of-order tags are decoded with m_hshAllColumns' type
                                        // into p_hshOrgTable, and failures are logged.
                                        if (isDecreasing)
                                        {
                                            try
                                            {
                                                EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                                p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(singleByte, newcolumn.m_strColType, bSeparated));
                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                            }
                                        }
                                        else
                                        {
                                            // A tag already in the table is left as it is; unlike
                                            // GetTaggedLogColumnValues, the repeat is not routed
                                            // to p_hshOrgTable.
                                            if (!hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                            {
                                                hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValue);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        if (ex.Message.Contains("Item has already been added"))
                                        {
                                            if (m_hshAllColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                            {
                                                try
                                                {
                                                    EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(singleByte, newcolumn.m_strColType, bSeparated));
                                                }
                                                catch (Exception ex2)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex2.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex2.StackTrace);

                                                }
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
                                // Without a flag byte the whole value is decoded, never as
                                // separated.
                                colValue = GetColumnValue(clmnValue, column.m_strColType, false);
                                if (isDecreasing)
                                {
                                    try
                                    {
                                        EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                        p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(clmnValue, newcolumn.m_strColType, false));
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);

                                    }
                                }
                                else
                                {
                                    if (!hshTaggedColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                        hshTaggedColumns.Add((int)taggedColumns[i].m_ui16TagID, colValue);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (ex.Message.Contains("Item has already been added") && m_hshAllColumns.ContainsKey((int)taggedColumns[i].m_ui16TagID))
                                {
                                    try
                                    {
                                        EdbColumn newcolumn = (EdbColumn)m_hshAllColumns[(int)taggedColumns[i].m_ui16TagID];
                                        p_hshOrgTable.Add((int)taggedColumns[i].m_ui16TagID, GetColumnValue(clmnValue, newcolumn.m_strColType, false));
                                    }
                                    catch (Exception ex2)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex2.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex2.StackTrace);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any uncaught error ends the parse; the table collected so far is still returned.
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }


            // The returned table may be the same object as EdbLogCommon.HashtableInstance, which
            // the caller checks before merging.
            return hshTaggedColumns;
        }


    }
}
