/*
 * Builds the AppointmentItem in m_oCalendar from one row, given as a dictionary from column name
 * to value list. The _2003, _2007 and _2010 readers map named columns through a switch. The _2013
 * reader first decodes property blobs with SetProperties_2013 or SetProperties_2016 and then reads
 * a smaller set of columns. Attendee hex passes through ParseHexString, GetAttendees,
 * TraverseRecord and searchSpecifiedChars into m_oCalendar.To. A reader must run first, because it
 * creates m_oCalendar. SetPropertiesFromViewTable and AddItemToGlobalHash read the item
 * afterwards, and the latter files it under its folder id in a DataTable kept in the shared
 * ApplicationVariables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using EdbEngine;
using System.IO;
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;
using System.Collections;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Serializable covers the instance fields, including m_appVariables and m_oCalendar, so their
    /// types must also be serializable for binary serialization of an instance to work. The static
    /// map is not part of the serialized state.
    /// </summary>
    [Serializable]
    public class EdbCalendar
    {
        #region Members
        /// <summary>
        /// Only the constructor sets this. Every reader and parser reaches the helper
        /// (m_objHelper), the mailbox map, the folder table map and the scan flags through it. A
        /// null argument therefore makes those methods throw inside their own catch blocks, and
        /// they log instead of filling the item.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables = null;
        /// <summary>
        /// Null until one of the SetMessageTableFields methods runs. Each of them replaces it with
        /// a fresh AppointmentItem, so a second reader call discards everything the first one set.
        /// SetProperties_2013, SetProperties_2016, SetPropertiesFromViewTable and
        /// SetDatatableValues dereference it without a null check.
        /// </summary>
        public TORTEZA.DalvoNix.AppointmentItem m_oCalendar = null;
        /// <summary>
        /// Backing store for the Attachments property. The readers add parsed attachments to
        /// m_oCalendar.Attachments, not to this array.
        /// </summary>
        public EdbAttachment[] objCalenderAttachments = null;

        internal EdbMessageOffset m_edbMessageOffset = null;
        /// <summary>
        /// Used as the message id of every AttachmentOffset and, in the 2013 reader, as the
        /// appointment's calendar id. No method of this class assigns it, so it carries whatever
        /// value the instance holds when a reader runs.
        /// </summary>
        internal string m_messageID = null;
        /// <summary>
        /// Rebuilt as an empty list each time an attachment id list parses. It then gets one
        /// AttachmentOffset per kept attachment, at the same index as that attachment in
        /// m_oCalendar.Attachments. It stays null, or keeps an earlier call's list, when no
        /// attachment column parses.
        /// </summary>
        internal ArrayList m_attachOffsetList = null;
        /// <summary>
        /// A static Hashtable shared by every instance.
        /// </summary>
        internal static Hashtable m_hshCalendarMap = new Hashtable();

        #endregion

        #region Public Properties

        public EdbAttachment[] Attachments
        {
            get { return objCalenderAttachments; }
            internal set { objCalenderAttachments = value; }
        }

        string m_strAppointmentId = null;
        /// <summary>
        /// The three older readers fill this from the N67b0 column, and SetDatatableValues writes
        /// it to the Id column of the folder table.
        /// </summary>
        public string strAppointmentId
        {
            get { return m_strAppointmentId; }
            internal set { this.m_strAppointmentId = value; }
        }

        string m_mailBoxID = null;

        public string strMailBoxID
        {
            get { return m_mailBoxID; }
            internal set { m_mailBoxID = value; }
        }

        string m_strFolderId = null;
        /// <summary>
        /// AddItemToGlobalHash files the item's row under this key. The older readers set it from
        /// the Q6748 column. The 2013 reader stores its folder id in the appointment id instead and
        /// leaves this property as it was.
        /// </summary>
        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { this.m_strFolderId = value; }
        }

        string m_strSubject = null;
        public string Subject
        {
            get { return m_strSubject; }
            set { this.m_strSubject = value; }
        }
        string m_strLocation = null;
        public string Location
        {
            get { return m_strLocation; }
            internal set { m_strLocation = value; }
        }

        string m_strAllAttendees = null;
        /// <summary>
        /// The three older readers fill this from the S8186 column. The text is kept as read and is
        /// not split into attendees.
        /// </summary>
        public string AllAttendees
        {
            get { return m_strAllAttendees; }
            internal set { m_strAllAttendees = value; }
        }

        string m_strFrom = null;
        public string From
        {
            get { return this.m_strFrom; }
            internal set { this.m_strFrom = value; }
        }

        DateTime m_StartDate;
        public DateTime StartDate
        {
            get { return this.m_StartDate; }
            set { this.m_StartDate = value; }
        }

        DateTime m_EndDate;
        public DateTime EndDate
        {
            get { return this.m_EndDate; }
            set { this.m_EndDate = value; }
        }

        string m_strType = null;
        /// <summary>
        /// Set from the S1a column together with the item's MessageClass. SetDatatableValues
        /// removes NULs from it in place and uses it to decide whether the item gets a table row.
        /// </summary>
        public string strType
        {
            get { return this.m_strType; }
            internal set { this.m_strType = value; }
        }
        string m_strBody = null;
        public string Body
        {
            get { return this.m_strBody; }
            internal set { this.m_strBody = value; }
        }
        string m_strRtfBody = null;
        public string RTFBody
        {
            get { return this.m_strRtfBody; }
            internal set { this.m_strRtfBody = value; }
        }
        string m_strDate = null;
        /// <summary>
        /// SetDatatableValues writes this to the Date column only when it is not null. Otherwise
        /// that cell keeps the default of a new row.
        /// </summary>
        public string strDate
        {
            get { return this.m_strDate; }
            internal set { this.m_strDate = value; }
        }

        EdbRecipient[] m_objTo = null;
        public EdbRecipient[] To
        {
            get { return this.m_objTo; }
            internal set { this.m_objTo = value; }
        }

        EdbRecipient[] m_objCC = null;
        public EdbRecipient[] CC
        {
            get { return this.m_objCC; }
            internal set { this.m_objCC = value; }
        }

        EdbRecipient[] m_objBCC = null;
        public EdbRecipient[] BCC
        {
            get { return this.m_objBCC; }
            internal set { this.m_objBCC = value; }
        }

        string m_strCategories = null;
        /// <summary>
        /// The 2010 reader uses this as scratch space while it decodes the category column, and
        /// then copies the result to m_oCalendar.Categories.
        /// </summary>
        public string Categories
        {
            get { return this.m_strCategories; }
            internal set { this.m_strCategories = value; }
        }
        int m_iImportance = 1;
        public int Importance
        {
            get { return this.m_iImportance; }
            set { this.m_iImportance = value; }
        }

        private int m_iRecurrType = 0;
        /// <summary>
        /// Holds the value chosen by the recurrence-type step of the 2003, 2007 and 2010 readers,
        /// either 1..4 or -1, until it is copied to the item. It keeps its previous value when the
        /// chosen column has a null or empty list.
        /// </summary>
        public int RecurrenceType
        {
            get { return this.m_iRecurrType; }
            internal set { this.m_iRecurrType = value; }
        }
        string m_strRecurrPattern = null;
        /// <summary>
        /// Set in the same step that sets m_oCalendar.RecurrenceString from a recurrence-pattern
        /// column, so both hold the same text.
        /// </summary>
        public string RecurrencePattern
        {
            get { return this.m_strRecurrPattern; }
            internal set { this.m_strRecurrPattern = value; }
        }
        string m_strRecurrState = null;
        public string RecurrenceState
        {
            get { return this.m_strRecurrState; }
            internal set { this.m_strRecurrState = value; }
        }

        String m_strTimeZone = null;
        public String TimeZone
        {
            get { return this.m_strTimeZone; }
            internal set { this.m_strTimeZone = value; }
        }

        DateTime m_patternStartDate;
        public DateTime PatternStartDate
        {
            get { return this.m_patternStartDate; }
            internal set { this.m_patternStartDate = value; }
        }

        DateTime m_patternEndDate;
        public DateTime PatternEndDate
        {
            get { return this.m_patternEndDate; }
            internal set { this.m_patternEndDate = value; }
        }

        DateTime m_StartTime;
        public DateTime StartTime
        {
            get { return this.m_StartTime; }
            set { this.m_StartTime = value; }

        }

        DateTime m_EndTime;
        public DateTime EndTime
        {
            get { return this.m_EndTime; }
            set { this.m_EndTime = value; }
        }
        ArrayList m_arrAttendees = null;
        /// <summary>
        /// GetAttendees creates this list when the blob's entry count is positive, but adds nothing
        /// to it. The only place an Attendee is added is the sender fallback of the 2010 reader.
        /// Every attendee column resets the list to null before parsing.
        /// </summary>
        public ArrayList Attendees
        {
            get { return m_arrAttendees; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Importance starts at 1 whenever no column supplies another value.
        /// </summary>
        internal EdbCalendar(EdbEngine.ApplicationVariables p_appVariables)
        {
            // The instance keeps this reference for its whole life. It is the only route to the
            // helper and the shared maps.
            m_appVariables = p_appVariables;
            // A SetMessageTableFields method creates the item later. Until then, every method that
            // reads m_oCalendar throws and logs.
            m_oCalendar = null;
            m_appVariables = p_appVariables;
            Importance = 1;
        }

        /// <summary>
        /// True if any character is above U+00FF. Null or empty text gives false.
        /// </summary>
        bool IsUnicodeEncodingAlternate(string p_strText)
        {
            bool IsUnicode = false;
            try
            {
                // Null input skips the scan and gives false.
                if (p_strText != null)
                {
                    char[] chars = p_strText.ToCharArray();
                    foreach (char c in chars)
                    {
                        // Convert.ToInt32 gives the UTF-16 code unit. So 'é' (233) stays under the
                        // limit, while '€' (8364) goes above it. A character outside the Basic
                        // Multilingual Plane is stored as two surrogate code units, both above
                        // 255, so it counts as well.
                        if (Convert.ToInt32(c) > 255)
                        {
                            IsUnicode = true;
                            // The first code unit above 255 settles the answer, and the rest of
                            // the text is not scanned.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return IsUnicode;
        }

        /// <summary>
        /// Returns true when the data has an even length and contains a run of at least 10
        /// consecutive 0x3F ('?') bytes. Any other byte resets the run; odd-length data is always
        /// false.
        /// </summary>
        bool IsUnicode(ref Byte[] p_objData)
        {
            bool returnValue = false;
            int countNull = 0;
            // Data of odd length never reaches the scan, however many 0x3F bytes it holds.
            if (p_objData.Length % 2 == 0)
            {
                int length = 0;
                if (p_objData.Length > 15)
                    length = 15;
                else
                    length = p_objData.Length;
                // The scan covers the whole array one byte at a time, not only its first bytes.
                for (int i = 0; i < p_objData.Length; i += 1)
                {

                    // Example: in a 20-byte array, ten 0x3F bytes at offsets 4..13 give true when
                    // offset 13 is read. A 0x41 at offset 9 resets the count, so the run has to
                    // restart after it and ten more are then needed.
                    if (p_objData[i] == 0x3F)
                    {
                        countNull += 1;
                        if (countNull >= 10)
                        {
                            returnValue = true;
                            break;
                        }
                    }
                    else
                        countNull = 0;
                }
            }
            else
                returnValue = false;
            return returnValue;
        }

        /// <summary>
        /// Encodes as UTF-16LE and then decodes the bytes as UTF-16LE, so the text comes back
        /// unchanged. For example, "Hi" stays "Hi".
        /// </summary>
        string ConvertAssciStringFromUnicode(string strUnicode)
        {
            // The result starts empty, so a failure returns an empty string rather than null.
            string returnString = "";
            UnicodeEncoding uniEncoding = new UnicodeEncoding();
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            try
            {
                // A null argument makes GetBytes throw ArgumentNullException, which is caught and
                // logged, so null input comes back as an empty string. A lone surrogate would be
                // replaced with U+FFFD, but the S70 callers only pass text that has no code unit
                // above 255.
                byte[] constBytes = uniEncoding.GetBytes(strUnicode);
                returnString = uniEncoding.GetString(constBytes);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnString;
        }

        /// <summary>
        /// Hex text (with or without "0x") becomes bytes. An odd last digit is ignored. An invalid
        /// digit stops the conversion silently and leaves the bytes parsed so far, with zeros after
        /// them. Null input leaves byteArray null.
        /// </summary>
        static void ParseHexString(string text, out byte[] byteArray)
        {
            byteArray = null;
            try
            {
                // The prefix test ignores letter case, so "0X" is removed too. With null text this
                // call throws, and the empty catch leaves byteArray null.
                if (text.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                {
                    text = text.Substring(2);
                }
                // Example: "0x1A2B3" becomes "1A2B3", byteCount is 2, and the result is {0x1A,
                // 0x2B}. The lone '3' is never read.
                int byteCount = text.Length / 2;
                byteArray = new byte[byteCount];
                for (int i = 0; i < byteCount; i++)
                {
                    // HexNumber accepts either letter case and also leading or trailing white
                    // space, so the pair " A" parses as 0x0A. A pair such as "G1" throws and ends
                    // the loop.
                    byteArray[i] = Byte.Parse(text.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch { }
        }

        /// <summary>
        /// True when every character encodes to one UTF-8 byte, meaning all characters are in
        /// U+0000..U+007F.
        /// </summary>
        static bool IsASCII(string value)
        {
            // Example: "Ann" gives 3 bytes for 3 characters, so true. "Ané" gives 4 bytes for 3
            // characters, so false. A null argument would throw ArgumentNullException, but
            // TraverseRecord only passes StringBuilder text, which is never null.
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        }

        /// <summary>
        /// Searches the stream for each entry of the criteria in turn, as a 16-bit or 8-bit value,
        /// moving forward or backward. It records the position of each match in lPosfound, with -1
        /// meaning not found. It returns true only when the last entry matched, and stops at the
        /// end of the stream.
        /// </summary>
        static bool searchSpecifiedChars(ref Stream p_memStrm, ref BinaryReader p_binRead, ref SearchCriteria p_searchParam)
        {
            // Stays false on every exit except a match of the final criteria entry.
            bool returnValue = false;
            // These checks are joined with &&, so the early return fires only if every one of them
            // holds. A null stream or a null array is not stopped here and throws further down.
            if (p_memStrm == null && p_binRead == null && p_searchParam.bResetPos == null && p_searchParam.i16charsTosearch == null &&
                p_searchParam.bsearchDir == null && p_searchParam.bIsUnicodeChar == null && p_searchParam.i16charsTosearch.Length != p_searchParam.bsearchDir.Length &&
                p_searchParam.bsearchDir.Length != p_searchParam.bIsUnicodeChar.Length && p_searchParam.bIsUnicodeChar.Length != p_searchParam.bResetPos.Length)
            {
                return returnValue;
            }
            // i indexes the criteria entries and moves on only after a match. c holds the last
            // value read. resetPos stops a backward reset from repeating until the next match.
            int i = 0;
            int bytesread = 0;
            short c = 0;
            bool resetPos = false;
            // A new array replaces any earlier results. Its entries start at 0, so an entry whose
            // search reaches the end of the stream before any value is read keeps 0 rather than
            // -1.
            p_searchParam.lPosfound = new long[p_searchParam.i16charsTosearch.Length];
            // Every search starts at offset 0, whatever position the caller left. The stream is
            // left wherever the search stopped, so a caller that reads on afterwards must
            // reposition first.
            p_memStrm.Position = i;
            // The loop keeps reading for the same entry until it matches or the stream runs out.
            // Entries are searched one after another, and each one starts where the previous match
            // left the stream.
            while (i < p_searchParam.i16charsTosearch.Length)
            {
                // With bResetPos set, a forward entry moves the position back to 0 at the top of
                // each pass. A backward entry jumps once to two bytes before the end, and resetPos
                // stops that jump from repeating.
                if (p_searchParam.bResetPos[i] && p_searchParam.bsearchDir[i])
                    p_memStrm.Position = 0;
                else if (p_searchParam.bResetPos[i] && !p_searchParam.bsearchDir[i] && !resetPos)
                {
                    p_memStrm.Seek(-2, SeekOrigin.End);
                    resetPos = true;
                }

                // A 16-bit read needs 2 bytes left, but a byte read needs more than 1 byte left,
                // so the last byte of the stream is never read as an 8-bit value.
                if (p_searchParam.bIsUnicodeChar[i] && p_memStrm.Position + 2 <= p_memStrm.Length)
                {
                    // ReadUInt16 is little-endian and the cast keeps the bit pattern, so the bytes
                    // E4 04 read as 1252 and 40 00 read as 64. Values above 0x7FFF become negative
                    // Int16 values, which is also how the criteria are stored.
                    c = (Int16)p_binRead.ReadUInt16();
                    bytesread += 2;
                }
                else if (p_searchParam.bIsUnicodeChar[i] == false && p_memStrm.Position + 1 < p_memStrm.Length)
                {
                    // The byte widens to 0..255, so an 8-bit entry above 255 can never match.
                    c = p_binRead.ReadByte();
                    bytesread += 1;
                }
                else
                {
                    returnValue = false;
                    break;
                }

                // Trace of a forward 16-bit search for 64 in the bytes 41 00 40 00. Offset 0 reads
                // 65, and the position steps back to 1. Offset 1 reads 16384. Offset 2 reads 64,
                // so lPosfound gets 2.
                if (c == p_searchParam.i16charsTosearch[i])
                {
                    // The recorded position is the first byte of the matched value, found by
                    // stepping back over the bytes just read.
                    if (p_searchParam.bIsUnicodeChar[i])
                        p_searchParam.lPosfound[i] = p_memStrm.Position - 2;
                    else
                        p_searchParam.lPosfound[i] = p_memStrm.Position - 1;

                    resetPos = false;
                    // A match on the last entry ends the search at once and leaves the stream just
                    // after that match.
                    if ((i + 1) == p_searchParam.i16charsTosearch.Length)
                    {
                        returnValue = true;
                        break;
                    }
                    i++;
                }
                else
                    p_searchParam.lPosfound[i] = -1;

                // A backward entry stops once it is within the first 3 bytes, and no match is
                // recorded for it.
                if (p_searchParam.bsearchDir[i] == false && p_memStrm.Position <= 3)
                {
                    break;
                }

                // A forward 16-bit search advances one byte per step, so it tries every byte
                // alignment. A backward search moves back 3 bytes, which nets 1 byte after the 2
                // that were read.
                if (p_searchParam.bIsUnicodeChar[i] && p_searchParam.bsearchDir[i])
                    p_memStrm.Position--;
                else if (p_searchParam.bIsUnicodeChar[i] && p_searchParam.bsearchDir[i] == false && ((p_memStrm.Position - 3) > 0))
                    p_memStrm.Position -= 3;
            }
            return returnValue;
        }

        /// <summary>
        /// Parses one attendee record, and the layout depends on the flag. For 209, 177 and 145,
        /// the record is a NUL-terminated byte name, then an optional UTF-16 name, then the
        /// address. For the other flags, a UTF-16 address comes first, with a byte-string fallback.
        /// A value counts as an e-mail only if it contains '@'. The method returns false for an
        /// unknown flag.
        /// </summary>
        private static bool TraverseRecord(ref byte[] p_btRec, ref byte p_intFlag, out string p_strName, out string p_strEmail)
        {
            // Both outputs start empty, so every failure path hands back empty strings and never
            // null.
            bool returnValue = false;
            p_strName = "";
            p_strEmail = "";
            try
            {
                // The stream covers only this record, so every position below is an offset within
                // the record. A null record makes this throw, and the method returns false.
                System.IO.Stream mem = new System.IO.MemoryStream(p_btRec);
                System.IO.BinaryReader bin = new System.IO.BinaryReader(mem);
                // Flag 145 shares this layout with 209 and 177, although GetAttendees removes a
                // different header before the record for it.
                if (p_intFlag == 209 || p_intFlag == 177 || p_intFlag == 145)
                {
                    StringBuilder builder = new StringBuilder();


                    // An empty record throws EndOfStreamException here. The outer catch handles
                    // it, and the method returns false.
                    byte bResult = bin.ReadByte();
                    // The loop checks for the end before it appends, so without a NUL the last
                    // byte is dropped. For the record 42 6F 62 ("Bob"), the name comes out as
                    // "Bo".
                    while (bResult != 0 && mem.Position < mem.Length)
                    {
                        // ConvertFromUtf32 of a byte gives the character with that code point, so
                        // the bytes are read as Latin-1 and 0xE9 becomes 'é'.
                        builder.Append(Char.ConvertFromUtf32(bResult));
                        bResult = bin.ReadByte();
                    }
                    p_strName = builder.ToString();
                    builder.Length = 0;

                    // If the byte name used up the record, this read throws and the method returns
                    // false, even though p_strName already holds the byte name.
                    Int16 iResult = bin.ReadInt16();
                    while (iResult != 0 && ((mem.Position + 2) <= mem.Length))
                    {
                        // The cast keeps the 16-bit pattern, so each value becomes one UTF-16 code
                        // unit, surrogates included.
                        builder.Append((char)iResult);
                        iResult = bin.ReadInt16();
                    }
                    // Example: the UTF-16 run 41 00 6E 00 00 00 gives "An", which replaces the
                    // byte name. A run that contains 'é' leaves the byte name in place.
                    string strTemp = builder.ToString();
                    // The UTF-16 name replaces the byte name only when every character in it
                    // encodes to a single UTF-8 byte.
                    if (IsASCII(strTemp))
                    {
                        p_strName = strTemp;
                    }
                    // This is set before the search for an address, so a record that has a name
                    // but no address still counts as parsed.
                    returnValue = true;

                    // A failure while looking for the address only ends that search. The name and
                    // any address found so far are kept, and the method still returns true.
                    try
                    {
                        // pos marks the byte just after the terminator of the UTF-16 name. The
                        // fallback path restarts from there.
                        long pos = bin.BaseStream.Position;
                        iResult = bin.ReadInt16();
                        // A 16-bit 12 marks the address block. Otherwise one NUL-terminated run is
                        // skipped and the value after it is tested. When the marker is found, 9
                        // bytes are skipped before the text.
                        if (iResult != 12)
                        {
                            while (iResult != 0 && ((mem.Position + 2) <= mem.Length))
                            {
                                iResult = bin.ReadInt16();
                            }
                            iResult = bin.ReadInt16();
                        }
                        if (iResult == 12 && ((mem.Position + 2) <= mem.Length))
                        {
                            bin.BaseStream.Seek(9, SeekOrigin.Current);
                            builder.Length = 0;
                            iResult = bin.ReadInt16();
                            while (iResult != 0 && ((mem.Position + 2) <= mem.Length))
                            {
                                // ConvertFromUtf32 takes an int code point. An Int16 at or above
                                // 0x8000 arrives negative and throws, so such a character ends the
                                // address search through the inner catch.
                                builder.Append(Char.ConvertFromUtf32(iResult));
                                iResult = bin.ReadInt16();
                            }
                            p_strEmail = builder.ToString();
                            if (!p_strEmail.Contains("@"))
                            {
                                builder.Length = 0;
                                // When the first run has no '@', the next NUL-terminated UTF-16
                                // run is tried as the address.
                                iResult = bin.ReadInt16();
                                while (iResult != 0 && ((mem.Position + 2) <= mem.Length))
                                {
                                    builder.Append(Char.ConvertFromUtf32(iResult));
                                    iResult = bin.ReadInt16();
                                }
                                p_strEmail = builder.ToString();
                            }
                            // ToLower uses the current culture. The address is kept only if it
                            // still contains '@' after that.
                            p_strEmail = p_strEmail.ToLower();
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }
                        // Fallback: from the saved position, 7 bytes are skipped, then a 16-bit
                        // length, then the bytes it names. The UTF-16 text after that is tried as
                        // the address.
                        if (p_strEmail == "" && (mem.Position + 2) <= mem.Length)
                        {
                            bin.BaseStream.Position = pos;
                            // Example: with pos at 10, the length is read from offsets 17 and 18,
                            // leaving the position at 19. A length of 6 passes the check when 19 +
                            // 6 - 2 = 23 fits the record, and the address is then read from offset
                            // 25.
                            bin.BaseStream.Position += 7;
                            int recipientLength = bin.ReadInt16();
                            if ((mem.Position + recipientLength - 2) <= mem.Length)
                            {
                                bin.BaseStream.Position += recipientLength;
                                iResult = bin.ReadInt16();
                                builder.Length = 0;
                                while (iResult != 0 && ((mem.Position + 2) <= mem.Length))
                                {
                                    builder.Append(Char.ConvertFromUtf32(iResult));
                                    iResult = bin.ReadInt16();
                                }
                                p_strEmail = builder.ToString();
                                if (!p_strEmail.Contains("@"))
                                {
                                    p_strEmail = "";
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (p_intFlag == 24 || p_intFlag == 187 || p_intFlag == 219 || p_intFlag == 16 || p_intFlag == 155)
                {
                    StringBuilder builder = new StringBuilder();
                    // pos is 0 here, because nothing has been read yet. It is where the
                    // byte-string re-read starts over.
                    long pos = bin.BaseStream.Position;
                    Int16 iResult = bin.ReadInt16();
                    while (iResult != 0 && ((mem.Position + 2) <= mem.Length))
                    {
                        builder.Append(Char.ConvertFromUtf32(iResult));
                        iResult = bin.ReadInt16();
                    }
                    // For these flags the record begins with the address as NUL-terminated UTF-16
                    // text.
                    p_strEmail = builder.ToString();

                    p_strEmail = p_strEmail.ToLower();

                    SearchCriteria searchParam = new SearchCriteria();

                    searchParam.i16charsTosearch = new Int16[1] { 64 };
                    searchParam.bIsUnicodeChar = new bool[1] { true };
                    searchParam.bsearchDir = new bool[1] { true };
                    searchParam.bResetPos = new bool[1] { false };
                    searchParam.lPosfound = null;

                    // Each search restarts at offset 0 and leaves the stream wherever it stopped.
                    // A byte '@' followed by a zero byte satisfies this 16-bit search as well as
                    // the byte search.
                    EdbCalendar.searchSpecifiedChars(ref mem, ref bin, ref searchParam);
                    SearchCriteria searchParam1 = new SearchCriteria();
                    searchParam1.i16charsTosearch = new Int16[1] { 64 };
                    searchParam1.bIsUnicodeChar = new bool[1] { false };
                    searchParam1.bsearchDir = new bool[1] { true };
                    searchParam1.bResetPos = new bool[1] { false };
                    searchParam1.lPosfound = null;
                    // This search looks for '@' as a single byte anywhere in the record.
                    EdbCalendar.searchSpecifiedChars(ref mem, ref bin, ref searchParam1);

                    // When the UTF-16 read gave no '@', but a 16-bit '@' and a byte '@' both
                    // exist, the record is re-read from the start as a NUL-terminated byte string.
                    if (p_strEmail.Contains("@") == false && searchParam.lPosfound[0] != -1 && searchParam1.lPosfound[0] != -1)
                    {
                        // The re-read ignores the position the searches left and starts again from
                        // the first byte of the record.
                        bin.BaseStream.Position = pos;
                        builder.Length = 0;
                        byte result = bin.ReadByte();
                        while (result != 0 && mem.Position < mem.Length)
                        {
                            builder.Append(Char.ConvertFromUtf32(result));
                            result = bin.ReadByte();
                        }
                        p_strEmail = builder.ToString();
                        p_strEmail = p_strEmail.ToLower();
                    }

                    // These flags always report success, even when no address was recovered.
                    returnValue = true;
                }
            }
            catch (Exception)
            {
            }
            return returnValue;
        }

        /// <summary>
        /// Reads an attendee blob. The first 16-bit value is the entry count. The record area
        /// starts one byte before the first 1252 marker; without that marker, the 16-bit value at
        /// offset 4 times 4 is a relative skip. The e-mail addresses are joined with ';' into
        /// m_oCalendar.To. The method returns true when at least one record parsed.
        /// </summary>
        private bool GetAttendees(ref byte[] p_btData)
        {
            bool returnValue = false;
            Attendee[] arrAttendee = null;
            try
            {
                // The whole blob is one stream. The method reads a header, finds where the entries
                // start, and then walks the entries in order.
                System.IO.Stream mem = new System.IO.MemoryStream(p_btData);
                System.IO.BinaryReader bin = new System.IO.BinaryReader(mem);
                // A blob shorter than 4 bytes throws on these reads, and the outer catch returns
                // false without touching m_oCalendar.To.
                Int16 iEntryPoint24 = bin.ReadInt16();
                Int16 iEntryPoint = bin.ReadInt16();

                SearchCriteria searchParam = new SearchCriteria();
                searchParam.i16charsTosearch = new Int16[1] { 1252 };
                searchParam.bIsUnicodeChar = new bool[1] { true };
                searchParam.bsearchDir = new bool[1] { true };
                searchParam.bResetPos = new bool[1] { false };
                searchParam.lPosfound = null;
                // The search starts at offset 0 and tries every byte alignment, so the first 1252
                // anywhere in the blob is the one used.
                EdbCalendar.searchSpecifiedChars(ref mem, ref bin, ref searchParam);
                int recordOffset = 0;

                if (searchParam.lPosfound != null && searchParam.lPosfound[0] != -1)
                {
                    // Example: the bytes E4 04 found at offset 9 give a record offset of 8, and
                    // reading resumes there.
                    recordOffset = (int)(searchParam.lPosfound[0] - 1);
                    bin.BaseStream.Seek((int)recordOffset, System.IO.SeekOrigin.Begin);
                }
                else if (searchParam.lPosfound != null && searchParam.lPosfound[0] == -1)
                {
                    // Example: reading the 16-bit value 3 at offset 4 leaves the position at 6.
                    // The skip is 3 * 4 = 12, so the entries start at offset 18.
                    mem.Position = 4;
                    recordOffset = bin.ReadInt16() * 4;
                    bin.BaseStream.Seek((int)recordOffset, System.IO.SeekOrigin.Current);
                }


                // A count read as zero or negative, such as FF FF read as -1, skips the loop, and
                // To is set to an empty string.
                if (iEntryPoint24 > 0)
                {
                    m_arrAttendees = new ArrayList();
                    arrAttendee = new Attendee[iEntryPoint24];
                }
                String strData = "";
                for (int i = 0; i < iEntryPoint24; i++)
                {
                    // Each entry header is 1 byte, 2 skipped bytes, a 16-bit entry length and a
                    // flag byte. The flag decides how many further header bytes come before the
                    // record. For example, for flag 209 with length 40, 3 bytes are skipped and 36
                    // bytes are read.
                    byte bChahar = bin.ReadByte();
                    // The two bytes after the first header byte are skipped unread.
                    bin.BaseStream.Seek(2, System.IO.SeekOrigin.Current);

                    // The entry length counts the flag byte and everything after it, as the
                    // subtraction for each flag below shows.
                    Int16 iEntryPointer = bin.ReadInt16();


                    // The flag byte decides both the rest of the header and the layout that
                    // TraverseRecord applies to the record.
                    byte bFlag = bin.ReadByte();
                    byte[] recd = null;
                    if (bFlag == 209 || bFlag == 177)
                    {
                        bin.BaseStream.Seek(3, System.IO.SeekOrigin.Current);
                        // For flags 209 and 177, the record is the entry length minus 4 bytes.
                        recd = bin.ReadBytes((Int32)iEntryPointer - 3 - 1);

                    }
                    else if (bFlag == 187 || bFlag == 219 || bFlag == 16 || bFlag == 155)
                    {
                        bin.BaseStream.Seek(1, System.IO.SeekOrigin.Current);
                        // Example: an entry length of 30 gives a 28-byte record. A length smaller
                        // than the bytes already counted makes ReadBytes throw, and the outer
                        // catch then skips the To assignment altogether.
                        recd = bin.ReadBytes((Int32)iEntryPointer - 1 - 1);
                    }
                    else if (bFlag == 24)
                    {
                        byte b64 = bin.ReadByte();
                        Int32 position = 1;
                        // For flag 24, a NUL-terminated prefix is skipped. Its length, counting
                        // the first byte read, is subtracted from the record length.
                        while (b64 != 0)
                        {
                            // Example: the prefix bytes 41 42 00 leave position at 3, so an entry
                            // length of 20 gives a 16-byte record.
                            b64 = bin.ReadByte();
                            position++;
                        }
                        recd = bin.ReadBytes((Int32)iEntryPointer - position - 1);
                    }
                    else if (bFlag == 145)
                    {
                        // Flag 145 skips 2 header bytes and takes the entry length minus 3.
                        mem.Position += 2;
                        recd = bin.ReadBytes((Int32)iEntryPointer - 3);

                    }
                    else
                        break;
                    string name = "";
                    string email = "";
                    // At the end of the blob, ReadBytes returns a shorter array instead of
                    // throwing, so a truncated entry still reaches TraverseRecord with fewer
                    // bytes.
                    if (EdbCalendar.TraverseRecord(ref recd, ref bFlag, out name, out email))
                    {
                        {
                            // Only the e-mail is kept; a record with no address still adds an
                            // empty item followed by ';'.
                            strData += email + ";";
                            returnValue = true;
                        }


                    }

                }
                // Example: "a@x;;" becomes "a@x", and ";;" from two records without addresses
                // becomes empty. Empty items before the last address stay, so ";b@y;" becomes
                // ";b@y".
                if (!string.IsNullOrEmpty(strData))
                    strData = strData.TrimEnd(';');
                // This overwrites any To value set earlier, including with an empty string when no
                // record parsed.
                m_oCalendar.To = strData;
            }
            catch (Exception)
            {
            }
            // True means that at least one record parsed, not that any address was found.
            return returnValue;
        }

        /// <summary>
        /// Builds m_oCalendar from a row with the 2003 column names. It picks the recurrence type,
        /// runs every column through a switch, then normalises Start and End and picks BodyFormat.
        /// Only m_oCalendar is recreated. strFolderId, strType, m_attachOffsetList and the other
        /// fields keep an earlier call's values unless a column sets them. A failing column is
        /// logged and skipped, so the result is true unless a step outside the column loop throws.
        /// A null dictionary throws from the recurrence step, before any try, to the caller.
        /// </summary>
        internal bool SetMessageTableFields_2003(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool returnValue = false;
            ArrayList arrRecurrType = null;
            SysReader2CommanMethods objReader = null;
            m_oCalendar = new AppointmentItem();
            m_oCalendar.m_objIPMClassType = IPMClassType.Calendar;

            #region Recurr Type
            // The recurrence type is taken from the first of these columns that exists. Values
            // outside 1..4, and values that cannot be parsed, become -1. The same -1 is used when
            // none of the columns exists.
            if (p_dictColVal.TryGetValue("L81ea", out arrRecurrType) || p_dictColVal.TryGetValue("L81eb", out arrRecurrType)
                || p_dictColVal.TryGetValue("L8109", out arrRecurrType) || p_dictColVal.TryGetValue("L81e8", out arrRecurrType))
            {
                // TryGetValue stops at the first key that exists, even if its list is null or
                // empty. In that case RecurrenceType keeps its current value, which is 0 on a
                // fresh instance.
                if (arrRecurrType != null && arrRecurrType.Count > 0)
                {
                    try
                    {
                        // Example: "2" gives 2, and "0" gives -1. "abc" throws FormatException,
                        // which also gives -1.
                        Int32 temp = Int32.Parse(arrRecurrType[0].ToString());
                        if (temp >= 1 && temp <= 4)
                            this.RecurrenceType = temp;
                        else
                            this.RecurrenceType = -1;
                    }
                    catch (Exception)
                    {
                        this.RecurrenceType = -1;
                    }
                }
            }
            else
                this.RecurrenceType = -1;
            #endregion

            try
            {
                // Copied to the item before the columns are read. The recurrence columns below do
                // not update RecurrenceType.
                m_oCalendar.RecurrenceType = RecurrenceType;

                #region Read Columns

                // The loop only reads the dictionary, so the enumeration is never invalidated. The
                // enumeration order decides which of several columns for one field wins.
                foreach (string strColumn in p_dictColVal.Keys)
                {
                    ArrayList objValues = p_dictColVal[strColumn];
                    try
                    {
                        // An empty list throws on objValues[0]. The catch at the end of the loop
                        // body logs it, and the next column is read.
                        if (objValues != null && objValues[0] != null)
                        {
                            #region For each column name

                            switch (strColumn)
                            {
                                case "B80fa":
                                    // Any text other than "TRUE", in any letter case, counts as
                                    // false.
                                    if (objValues[0].ToString().ToUpper() == "TRUE")
                                        m_oCalendar.AllDayEvent = true;
                                    else
                                        m_oCalendar.AllDayEvent = false;
                                    break;
                                case "L26":
                                    try
                                    {
                                        // A value that fails to parse is logged, and the item's
                                        // importance keeps its earlier value.
                                        this.m_oCalendar.Importance = Int32.Parse(objValues[0].ToString());
                                        // The stored importance is shifted up by one. For example,
                                        // a stored 0 becomes 1.
                                        this.m_oCalendar.Importance = this.m_oCalendar.Importance + 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "MS80db":
                                    try
                                    {
                                        // The category text goes through the helper's
                                        // ParseCategoryString. A failure leaves the item's
                                        // Categories unchanged.
                                        m_oCalendar.Categories = m_appVariables.m_objHelper.ParseCategoryString(objValues[0].ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }

                                    break;
                                case "N1009":
                                    #region RTF Body
                                    string strRtfBody = null;
                                    byte[] btRtfBody = null;
                                    string strUncompressedBody = null;
                                    try
                                    {
                                        // Binary values are turned into hex text first, so both
                                        // paths reach ParseHexString with a hex string. An odd
                                        // trailing hex digit is dropped.
                                        if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                        {
                                            btRtfBody = (Byte[])objValues[0];
                                            if (btRtfBody != null)
                                                strRtfBody = BitConverter.ToString(btRtfBody).Replace("-", "");
                                        }
                                        else
                                        {
                                            strRtfBody = objValues[0].ToString();
                                        }
                                        strUncompressedBody = null;
                                        btRtfBody = null;
                                        // The class property is cleared, but the decoded text goes
                                        // to m_oCalendar.RTFBody. If decoding fails, the item's
                                        // RTF body becomes null.
                                        this.RTFBody = null;
                                        if (!string.IsNullOrEmpty(strRtfBody))
                                        {
                                            EdbCalendar.ParseHexString(strRtfBody, out btRtfBody);
                                            if (btRtfBody != null)
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(btRtfBody, out strUncompressedBody);
                                            m_oCalendar.RTFBody = strUncompressedBody;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                    #endregion
                                case "N1013":
                                    #region HTML Body
                                    string strHtmlBody = null;
                                    byte[] btHtmlBody = null;
                                    try
                                    {
                                        // Upper-cased type names are compared to detect a byte
                                        // array. Any other value is treated as hex text and
                                        // converted by the helper.
                                        if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                        {
                                            btHtmlBody = (Byte[])objValues[0];
                                        }
                                        else
                                        {
                                            strHtmlBody = objValues[0].ToString();
                                            btHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(strHtmlBody);
                                        }
                                        System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                                        // HTML bytes are decoded as ASCII, so every byte above
                                        // 0x7F becomes '?'.
                                        if (m_appVariables.isReaderDemo)
                                            m_oCalendar.HTMLBody = m_appVariables.m_objHelper.AddStringsForDemoReader(asciiEncoding.GetString(btHtmlBody));
                                        else
                                            m_oCalendar.HTMLBody = asciiEncoding.GetString(btHtmlBody);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "N67b0":
                                    // The appointment id becomes the Id column of the folder table
                                    // row.
                                    strAppointmentId = objValues[0].ToString();
                                    break;
                                case "N67b3":
                                    #region Attachments
                                    ArrayList arrList = null;
                                    String attachEntryPoint = null;
                                    string[] attchEntryPointArr = null;
                                    try
                                    {
                                        // The attachment ids are read again straight from the
                                        // dictionary, which gives the same list as objValues.
                                        arrList = p_dictColVal["N67b3"];
                                        if (arrList[0] != null)
                                        {
                                            attachEntryPoint = arrList[0].ToString();
                                            attchEntryPointArr = null;
                                            // GetAttachmentIds splits the attachment value into
                                            // entry ids. A false result or a null array leaves
                                            // both attachment lists as they were.
                                            if (EdbAttachment.GetAttachmentIds(attachEntryPoint, out attchEntryPointArr))
                                            {
                                                if (attchEntryPointArr != null)
                                                {
                                                    // Both lists are replaced together, so attachments
                                                    // from an earlier call are dropped and the two lists
                                                    // stay aligned by index.
                                                    m_oCalendar.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int i = 0; i < attchEntryPointArr.Length; i++)
                                                    {
                                                        Attachment objAttach = null;
                                                        // Each id is looked up in the caller's table. A null
                                                        // result is logged and skipped, and no offset entry
                                                        // is made for it.
                                                        EdbAttachment.GetAttachment(attchEntryPointArr[i], false, p_strTableName, out objAttach, m_appVariables);
                                                        if (objAttach != null)
                                                        {
                                                            bool isValidAttachment = false;
                                                            // An attachment that has no data, name, extension or
                                                            // size and is not embedded is dropped. For every
                                                            // other attachment, an id and an offset record are
                                                            // added in step.
                                                            if (objAttach.AsArray == null && string.IsNullOrEmpty(objAttach.FileName) && string.IsNullOrEmpty(objAttach.Extension)
                                                                && objAttach.FileSize == 0 && objAttach.IsEmbeded == false)
                                                                isValidAttachment = true;
                                                            if (!isValidAttachment)
                                                            {
                                                                // The four empty strings leave every part of the id
                                                                // blank except the entry id itself.
                                                                objAttach.Attachment_ID = new AttachmentID("", "", "", "", attchEntryPointArr[i]);

                                                                m_oCalendar.Attachments.Add(objAttach);

                                                                // The offset record pairs the table name, entry id,
                                                                // m_messageID and file name of the attachment just
                                                                // added.
                                                                AttachmentOffset attachmentOffset = new AttachmentOffset(p_strTableName, attchEntryPointArr[i], m_messageID, objAttach.FileName);
                                                                m_attachOffsetList.Add(attachmentOffset);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    #endregion
                                    break;
                                case "N67b4":
                                    #region Attendees
                                    byte[] btRecipient = null;
                                    try
                                    {
                                        String attendeeEntryPoint = null;
                                        attendeeEntryPoint = objValues[0].ToString();
                                        // Clearing first means an attendee list from a previous
                                        // item never survives into this one, even if parsing below
                                        // fails.
                                        m_arrAttendees = null;
                                        // An attendee value that starts with "0000" is treated as
                                        // empty and is not parsed.
                                        if (!attendeeEntryPoint.StartsWith("0000"))
                                        {
                                            btRecipient = null;
                                            EdbCalendar.ParseHexString(attendeeEntryPoint, out btRecipient);
                                            // An empty value gives a zero-length array and is
                                            // skipped. Its hex never reaches GetAttendees.
                                            if (btRecipient != null && btRecipient.Length != 0)
                                            {
                                                // The result is ignored here, because GetAttendees
                                                // writes the addresses straight into m_oCalendar.To.
                                                GetAttendees(ref btRecipient);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "N8136":
                                    try
                                    {
                                        string strTemp = objValues[0].ToString();
                                        if (strTemp != null)
                                        {
                                            // Three columns can all supply the recurrence state.
                                            // Whichever of them the dictionary enumerates last
                                            // wins.
                                            this.m_oCalendar.RecurrenceState = strTemp;
                                            strTemp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N818d":
                                    try
                                    {
                                        string strTemp = objValues[0].ToString();
                                        if (strTemp != null)
                                        {
                                            this.m_oCalendar.RecurrenceState = strTemp;
                                            strTemp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N818b":
                                    try
                                    {
                                        string strTemp = objValues[0].ToString();
                                        if (strTemp != null)
                                        {
                                            this.m_oCalendar.RecurrenceState = strTemp;
                                            strTemp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Q6748":
                                    // AddItemToGlobalHash uses this id as the key to find or
                                    // create the folder table.
                                    strFolderId = objValues[0].ToString();
                                    break;
                                case "S1a":
                                    // strType later decides, in SetDatatableValues, whether the
                                    // item gets a table row.
                                    strType = objValues[0].ToString();
                                    this.m_oCalendar.MessageClass = objValues[0].ToString();
                                    break;
                                case "S1000":
                                    if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                    {
                                        // A binary body is stored as hex text and not decoded. For
                                        // example, the bytes 48 69 are stored as "4869". Text
                                        // values are stored unchanged.
                                        byte[] btBody = (Byte[])objValues[0];
                                        if (btBody != null)
                                            m_oCalendar.Body = BitConverter.ToString(btBody).Replace("-", "");
                                    }
                                    else
                                        m_oCalendar.Body = objValues[0].ToString();
                                    break;
                                case "Se1d":
                                    // Se1d and S70 both set the subject, so whichever the
                                    // dictionary enumerates last wins.
                                    m_oCalendar.Subject = objValues[0].ToString();
                                    break;
                                case "S70":
                                    m_oCalendar.Subject = objValues[0].ToString();
                                    // A subject with no character above U+00FF is re-encoded
                                    // through UTF-16 bytes read back as UTF-16, so it stays as it
                                    // is.
                                    if (!IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                    {
                                        m_oCalendar.Subject = ConvertAssciStringFromUnicode(objValues[0].ToString());
                                    }
                                    break;
                                case "S8068":
                                    m_oCalendar.SenderEmailAddress = objValues[0].ToString();
                                    break;
                                case "S810c":
                                    // The first non-empty of the two location columns is kept; the
                                    // second one read does not replace it.
                                    if (string.IsNullOrEmpty(m_oCalendar.Location))
                                        m_oCalendar.Location = objValues[0].ToString();
                                    break;
                                case "S8208":
                                    if (string.IsNullOrEmpty(m_oCalendar.Location))
                                        m_oCalendar.Location = objValues[0].ToString();
                                    break;
                                case "S8186":
                                    // Only the class-level AllAttendees gets this text. The item
                                    // is not changed.
                                    AllAttendees = objValues[0].ToString();
                                    break;
                                case "S81e6":
                                // Both pattern columns share one case, so the last one enumerated
                                // sets both RecurrencePattern and the item's RecurrenceString.
                                case "S81e9":
                                    try
                                    {
                                        this.RecurrencePattern = objValues[0].ToString();
                                        m_oCalendar.RecurrenceString = objValues[0].ToString();

                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "S8201":
                                    try
                                    {
                                        // The time-zone text is stored as read, without parsing.
                                        this.m_oCalendar.TimeZone = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T10c3":
                                    try
                                    {
                                        // Convert.ToInt64 throws on text that is not a whole
                                        // number, and FromFileTime throws on a negative or too
                                        // large value. Either error is logged, and Start keeps its
                                        // earlier value.
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        // Columns hold FILETIME ticks, converted to local time.
                                        // When several columns feed Start or End, the last one
                                        // enumerated wins.
                                        m_oCalendar.Start = DateTime.FromFileTime(ldateTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T814e":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        m_oCalendar.Start = DateTime.FromFileTime(ldateTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T10c4":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        // T10c4 and T814d compete for End by enumeration order,
                                        // just as T10c3 and T814e compete for Start.
                                        m_oCalendar.End = DateTime.FromFileTime(ldateTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T814d":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        m_oCalendar.End = DateTime.FromFileTime(ldateTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T6709":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        DateTime sentDate = DateTime.FromFileTime(ldateTime);
                                        // T6709 and T39 both set SentOn, so the last one
                                        // enumerated wins.
                                        m_oCalendar.SentOn = sentDate;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        DateTime sentDate = DateTime.FromFileTime(ldateTime);
                                        m_oCalendar.SentOn = sentDate;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T818a":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        // T818a and T818f are this reader's third Start and End
                                        // columns, and they compete with the others by enumeration
                                        // order.
                                        m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(temp));
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T818f":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(temp));
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8197":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        // ClipStart and ClipEnd take their own columns. The Start
                                        // and End normalisation at the end does not touch them.
                                        m_oCalendar.ClipStart = DateTime.FromFileTime(Int64.Parse(temp));
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8196":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        m_oCalendar.ClipEnd = DateTime.FromFileTime(Int64.Parse(temp));
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "B8220":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        // Convert.ToBoolean accepts "True" or "False" in any
                                        // letter case. A value such as "1" throws FormatException,
                                        // which is logged, and IsPrivate keeps its earlier value.
                                        m_oCalendar.IsPrivate = System.Convert.ToBoolean(temp);
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "L8193":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        // int.Parse reads the busy status as a decimal number. Any
                                        // other text is logged and skipped.
                                        m_oCalendar.BusyStatus = int.Parse(temp);
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                            }
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        // This catch limits a failure to the current column, and the loop goes on
                        // with the next key.
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                #endregion

                #region Set Remaining Values

                if (m_oCalendar != null)
                {
                    // The same normalisation as the other versions: an unusable Start or End (year
                    // 9999) takes the other value, and End is never left earlier than Start.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                        m_oCalendar.Start = m_oCalendar.End;
                    // Example: Start in year 9999 with a valid End makes Start equal to End. End
                    // then passes its own check, so both hold the same value.
                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                        m_oCalendar.End = m_oCalendar.Start;
                }

                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue)
                {
                    // Both values must differ from MinValue, so an item that has only one of them
                    // set is not clamped.
                    if (m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                // The body format is chosen by priority: RTF is 3, HTML is 2, plain text is 1. The
                // first non-empty body decides.
                if (!string.IsNullOrEmpty(m_oCalendar.RTFBody))
                    m_oCalendar.BodyFormat = 3;
                else if (!string.IsNullOrEmpty(m_oCalendar.HTMLBody))
                    m_oCalendar.BodyFormat = 2;
                else if (!string.IsNullOrEmpty(m_oCalendar.Body))
                    m_oCalendar.BodyFormat = 1;
                // Reached once the column walk and the normalisation finish, however many
                // individual columns failed.
                returnValue = true;
                #endregion
            }
            catch (Exception ex)
            {
                // Only failures outside the per-column catch reach this point, and the method then
                // returns false.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnValue;
        }
        /// <summary>
        /// Same flow as the 2003 reader, with the 2007 column names. Some differences matter when
        /// changing it. Categories are stored as raw text from any of three columns. HTML never
        /// goes through the demo helper. The two location columns overwrite each other, so the last
        /// one enumerated wins. As in the 2003 reader, a null dictionary throws from the recurrence
        /// step to the caller.
        /// </summary>
        internal bool SetMessageTableFields_2007(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool returnValue = false;
            ArrayList arrRecurrType = null;
            SysReader2CommanMethods objReader = null;

            // A new item discards whatever an earlier reader call built on this instance.
            m_oCalendar = new AppointmentItem();
            m_oCalendar.m_objIPMClassType = IPMClassType.Calendar;
            #region Recurr Type

            // Same rule as the 2003 reader, using this version's column names: values 1..4 are
            // kept, anything else becomes -1.
            if (p_dictColVal.TryGetValue("L8200", out arrRecurrType) || p_dictColVal.TryGetValue("L8208", out arrRecurrType))
            {
                if (arrRecurrType != null && arrRecurrType.Count > 0)
                {
                    try
                    {
                        Int32 temp = Int32.Parse(arrRecurrType[0].ToString());
                        if (temp >= 1 && temp <= 4)
                            this.RecurrenceType = temp;
                        else
                            this.RecurrenceType = -1;
                    }
                    catch (Exception)
                    {
                        this.RecurrenceType = -1;
                    }
                }
            }
            else
                this.RecurrenceType = -1;
            #endregion
            try
            {
                // The chosen recurrence type is copied to the item before any column is read.
                m_oCalendar.RecurrenceType = RecurrenceType;
                #region Read Columns

                foreach (string strColumn in p_dictColVal.Keys)
                {
                    ArrayList objValues = p_dictColVal[strColumn];
                    try
                    {
                        if (objValues != null && objValues[0] != null)
                        {
                            #region For each column name

                            switch (strColumn)
                            {
                                case "B8121":
                                    if (objValues[0].ToString().ToUpper() == "TRUE")
                                        m_oCalendar.AllDayEvent = true;
                                    else
                                        m_oCalendar.AllDayEvent = false;
                                    break;
                                case "L26":
                                    try
                                    {
                                        // Same +1 shift of the stored importance as in the 2003
                                        // reader.
                                        this.m_oCalendar.Importance = Int32.Parse(objValues[0].ToString());
                                        this.m_oCalendar.Importance = this.m_oCalendar.Importance + 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // Three category columns share this case, and the last one
                                // enumerated wins. Unlike the 2003 reader, the text does not go
                                // through ParseCategoryString.
                                case "MS8003":
                                case "MS8025":
                                case "MS8008":
                                    #region Categories
                                    try
                                    {
                                        m_oCalendar.Categories = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }

                                    #endregion
                                    break;
                                case "N1009":
                                    #region RTF Body
                                    string strRtfBody = null;
                                    byte[] btRtfBody = null;
                                    string strUncompressedBody = null;
                                    try
                                    {
                                        if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                        {
                                            btRtfBody = (Byte[])objValues[0];
                                            if (btRtfBody != null)
                                                strRtfBody = BitConverter.ToString(btRtfBody).Replace("-", "");
                                        }
                                        else
                                        {
                                            strRtfBody = objValues[0].ToString();
                                        }
                                        strUncompressedBody = null;
                                        btRtfBody = null;
                                        this.RTFBody = null;
                                        // Same decoding as the 2003 reader: binary is turned into
                                        // hex, then into bytes, then LZFU-decompressed into the
                                        // item's RTF body.
                                        if (!String.IsNullOrEmpty(strRtfBody))
                                        {
                                            EdbCalendar.ParseHexString(strRtfBody, out btRtfBody);
                                            if (btRtfBody != null)
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(btRtfBody, out strUncompressedBody);
                                            m_oCalendar.RTFBody = strUncompressedBody;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    #endregion
                                    break;
                                case "N1013":
                                    #region HTML Body
                                    string strHtmlBody = null;
                                    byte[] btHtmlBody = null;
                                    System.Text.ASCIIEncoding asciiEncoding = null;
                                    try
                                    {
                                        if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                        {
                                            btHtmlBody = (Byte[])objValues[0];
                                        }
                                        else
                                        {
                                            strHtmlBody = objValues[0].ToString();
                                            // The helper turns hex text into bytes before the
                                            // ASCII decoding below.
                                            btHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(strHtmlBody);
                                        }
                                        asciiEncoding = new System.Text.ASCIIEncoding();

                                        // There is no demo handling here, and the decoded text is
                                        // stored directly.
                                        m_oCalendar.HTMLBody = asciiEncoding.GetString(btHtmlBody);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "N67b0":
                                    strAppointmentId = objValues[0].ToString();
                                    break;
                                case "N67b3":
                                    #region Attachments
                                    ArrayList arrList = null;
                                    String attachEntryPoint = null;
                                    string[] attchEntryPointArr = null;
                                    try
                                    {
                                        // Attachments are handled as in the 2003 reader, with the
                                        // ids read again from the dictionary.
                                        arrList = p_dictColVal["N67b3"];
                                        if (arrList[0] != null)
                                        {
                                            attachEntryPoint = arrList[0].ToString();
                                            attchEntryPointArr = null;
                                            if (EdbAttachment.GetAttachmentIds(attachEntryPoint, out attchEntryPointArr))
                                            {
                                                if (attchEntryPointArr != null)
                                                {
                                                    m_oCalendar.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int i = 0; i < attchEntryPointArr.Length; i++)
                                                    {
                                                        Attachment objAttach = null;
                                                        EdbAttachment.GetAttachment(attchEntryPointArr[i], false, p_strTableName, out objAttach, m_appVariables);
                                                        if (objAttach != null)
                                                        {
                                                            bool isValidAttachment = false;
                                                            if (objAttach.AsArray == null && string.IsNullOrEmpty(objAttach.FileName) && string.IsNullOrEmpty(objAttach.Extension)
                                                                && objAttach.FileSize == 0 && objAttach.IsEmbeded == false)
                                                                isValidAttachment = true;
                                                            if (!isValidAttachment)
                                                            {
                                                                objAttach.Attachment_ID = new AttachmentID("", "", "", "", attchEntryPointArr[i]);

                                                                m_oCalendar.Attachments.Add(objAttach);

                                                                AttachmentOffset attachmentOffset = new AttachmentOffset(p_strTableName, attchEntryPointArr[i], m_messageID, objAttach.FileName);
                                                                m_attachOffsetList.Add(attachmentOffset);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    #endregion
                                    break;
                                case "N67b4":
                                    #region Attendees
                                    byte[] btRecipient = null;
                                    try
                                    {
                                        String attendeeEntryPoint = null;
                                        attendeeEntryPoint = objValues[0].ToString();
                                        // Reset before parsing, so a previous item's attendee list
                                        // never carries over.
                                        m_arrAttendees = null;
                                        if (!attendeeEntryPoint.StartsWith("0000"))
                                        {
                                            btRecipient = null;
                                            EdbCalendar.ParseHexString(attendeeEntryPoint, out btRecipient);
                                            if (btRecipient != null && btRecipient.Length != 0)
                                            {
                                                GetAttendees(ref btRecipient);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "N81ae":
                                    try
                                    {
                                        // Three columns fill RecurrenceState, and whichever the
                                        // dictionary enumerates last wins.
                                        this.m_oCalendar.RecurrenceState = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N8017":
                                    try
                                    {
                                        this.m_oCalendar.RecurrenceState = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N8172":
                                    try
                                    {
                                        this.m_oCalendar.RecurrenceState = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Q6748":
                                    strFolderId = objValues[0].ToString();
                                    break;
                                case "S1a":
                                    strType = objValues[0].ToString();
                                    // MessageClass takes the text just stored in strType.
                                    this.m_oCalendar.MessageClass = strType;
                                    break;
                                case "S1000":
                                    if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                    {
                                        byte[] btBody = (Byte[])objValues[0];
                                        if (btBody != null)
                                            m_oCalendar.Body = BitConverter.ToString(btBody).Replace("-", "");
                                    }
                                    else
                                        m_oCalendar.Body = objValues[0].ToString();
                                    break;
                                case "Se1d":
                                    m_oCalendar.Subject = objValues[0].ToString();
                                    break;
                                case "S70":
                                    // S70 and Se1d compete for the subject by enumeration order,
                                    // as in the 2003 reader.
                                    m_oCalendar.Subject = objValues[0].ToString();
                                    if (!IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                    {
                                        m_oCalendar.Subject = ConvertAssciStringFromUnicode(objValues[0].ToString());
                                    }
                                    break;
                                case "S8009":
                                    // Unlike the 2003 reader, both location columns overwrite the
                                    // value, so the last one enumerated wins.
                                    m_oCalendar.Location = objValues[0].ToString();
                                    break;
                                case "S8019":
                                    m_oCalendar.Location = objValues[0].ToString();
                                    break;
                                case "S8068":
                                    m_oCalendar.SenderEmailAddress = objValues[0].ToString();
                                    break;
                                case "S8186":
                                    AllAttendees = objValues[0].ToString();
                                    break;
                                case "S81fe":
                                    try
                                    {
                                        // A single pattern column feeds both RecurrencePattern and
                                        // the item's RecurrenceString.
                                        this.RecurrencePattern = objValues[0].ToString();
                                        m_oCalendar.RecurrenceString = objValues[0].ToString();

                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "S8215":
                                    try
                                    {
                                        // The time-zone text is stored as read, without parsing.
                                        this.m_oCalendar.TimeZone = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T10c3":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        // The FILETIME conversion is the same as in the 2003
                                        // reader, and the last column enumerated wins for Start
                                        // and for End.
                                        m_oCalendar.Start = DateTime.FromFileTime(ldateTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T814e":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        m_oCalendar.Start = DateTime.FromFileTime(ldateTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T10c4":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        m_oCalendar.End = DateTime.FromFileTime(ldateTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T814d":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        m_oCalendar.End = DateTime.FromFileTime(ldateTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T6709":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        DateTime sentDate = DateTime.FromFileTime(ldateTime);
                                        m_oCalendar.SentOn = sentDate;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                        DateTime sentDate = DateTime.FromFileTime(ldateTime);
                                        m_oCalendar.SentOn = sentDate;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "T81b4":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        // T81b4 and T81ad are this version's third Start and End
                                        // columns. They compete with T10c3/T814e and T10c4/T814d
                                        // by enumeration order.
                                        m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(temp));
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "T81ad":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(temp));
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T81bd":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        // The clip dates come from their own columns and take no
                                        // part in the normalisation below.
                                        m_oCalendar.ClipStart = DateTime.FromFileTime(Int64.Parse(temp));
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T81bb":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        m_oCalendar.ClipEnd = DateTime.FromFileTime(Int64.Parse(temp));
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "L8193":
                                    try
                                    {
                                        string temp = null;
                                        temp = objValues[0].ToString();
                                        // A busy status that does not parse is logged, and the
                                        // earlier value stays.
                                        m_oCalendar.BusyStatus = int.Parse(temp);
                                        temp = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                            }
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                #endregion

                #region Set Remaining Values

                if (m_oCalendar != null)
                {
                    // Same normalisation as the 2003 reader: a Start or End in year 9999 takes the
                    // other value.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                        m_oCalendar.Start = m_oCalendar.End;
                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                        m_oCalendar.End = m_oCalendar.Start;
                }

                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue)
                {
                    if (m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                // BodyFormat stays unchanged when no body column produced text.
                if (!string.IsNullOrEmpty(m_oCalendar.RTFBody))
                    m_oCalendar.BodyFormat = 3;
                else if (!string.IsNullOrEmpty(m_oCalendar.HTMLBody))
                    m_oCalendar.BodyFormat = 2;
                else if (!string.IsNullOrEmpty(m_oCalendar.Body))
                    m_oCalendar.BodyFormat = 1;
                returnValue = true;
                #endregion
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnValue;
        }
        /// <summary>
        /// Writes the named column's first value, converted from FILETIME to local time, as a new
        /// line in a per-column CSV file. The file is created first if it is missing.
        /// </summary>
        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            ArrayList arrList = null;
            StreamWriter objStreamWriter = null;
            // The file is created and closed first, so the append below always finds an existing
            // file.
            if (!File.Exists(@"D:\Column  Information\" + colName + ".csv"))
            {
                objStreamWriter = File.CreateText(@"D:\Column  Information\" + colName + ".csv");
                objStreamWriter.Close();
            }
            using (objStreamWriter = File.AppendText(@"D:\Column  Information\" + colName + ".csv"))
            {
                // A missing column or a null first value still opens the file, but nothing is
                // written to it.
                if (p_dictColVal.TryGetValue(colName, out arrList) && arrList[0] != null)
                {
                    // Each value is preceded by a blank line, so two calls leave an empty line,
                    // the first date, another empty line and the second date.
                    objStreamWriter.WriteLine("");
                    string time = arrList[0].ToString();
                    // A value that is not a number throws out of this method, because it has no
                    // try/catch.
                    DateTime recTime = DateTime.FromFileTime(long.Parse(time));

                    // ToString formats the local time with the current culture, so the text
                    // depends on the machine's regional settings.
                    objStreamWriter.WriteLine(recTime.ToString());
                }

                objStreamWriter.Close();
            }
        }
        /// <summary>
        /// Same flow as the other readers, with the 2010 column names and some rules of its own. A
        /// date column fills a field only while that field is still MinValue. Categories that
        /// arrive as a binary record are decoded from UTF-16. The three attendee text columns are
        /// copied to the item. When the attendee blob yields no attendee, one is built from the
        /// sender column. As in the other readers, a null dictionary throws from the recurrence
        /// step to the caller.
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool returnValue = false;
            ArrayList arrRecurrType = null;
            SysReader2CommanMethods objReader = null;

            m_oCalendar = new AppointmentItem();
            m_oCalendar.m_objIPMClassType = IPMClassType.Calendar;

            #region Recurr Type
            // Same rule using this version's columns: 1..4 is kept, everything else becomes -1.
            if (p_dictColVal.TryGetValue("L8043", out arrRecurrType) || p_dictColVal.TryGetValue("L8042", out arrRecurrType))
            {
                if (arrRecurrType != null && arrRecurrType.Count > 0)
                {
                    try
                    {
                        Int32 temp = Int32.Parse(arrRecurrType[0].ToString());
                        if (temp >= 1 && temp <= 4)
                            this.RecurrenceType = temp;
                        else
                            this.RecurrenceType = -1;
                    }
                    catch (Exception)
                    {
                        this.RecurrenceType = -1;
                    }
                }
            }
            else
                this.RecurrenceType = -1;
            #endregion
            try
            {
                m_oCalendar.RecurrenceType = RecurrenceType;
                #region Read Columns

                foreach (string strColumn in p_dictColVal.Keys)
                {
                    ArrayList objValues = p_dictColVal[strColumn];
                    try
                    {
                        if (objValues != null && objValues[0] != null)
                        {
                            #region For each column name

                            switch (strColumn)
                            {
                                case "Se04":
                                    try
                                    {
                                        // Se04, Se03 and Se02 fill the three attendee text fields,
                                        // which SetDatatableValues later copies into the folder
                                        // table.
                                        m_oCalendar.RequiredAttendees = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Se03":
                                    try
                                    {
                                        m_oCalendar.OptionalAttendees = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Se02":
                                    try
                                    {
                                        m_oCalendar.Resources = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "B8045":
                                    // Any text other than TRUE, in any letter case, sets
                                    // AllDayEvent to false.
                                    if (objValues[0].ToString().ToUpper() == "TRUE")
                                        m_oCalendar.AllDayEvent = true;
                                    else
                                        m_oCalendar.AllDayEvent = false;
                                    break;
                                case "L26":
                                    try
                                    {
                                        this.m_oCalendar.Importance = Int32.Parse(objValues[0].ToString());
                                        this.m_oCalendar.Importance = this.m_oCalendar.Importance + 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "MS8003":
                                case "MS800e":
                                    #region Categories

                                    byte[] rec = null;
                                    byte[] btCategory = null;
                                    MemoryStream mem1 = null;
                                    BinaryReader binreader = null;
                                    short iEntryPoint = 0;
                                    try
                                    {

                                        try
                                        {
                                            this.Categories = objValues[0].ToString();
                                            // The bytes are the UTF-8 form of the text. Any
                                            // character above U+007F takes two or more bytes and
                                            // shifts the offsets used below.
                                            rec = System.Text.Encoding.UTF8.GetBytes(this.Categories);

                                            // Example: text that starts with U+0004 U+0000 gives
                                            // the bytes 04 00, so the hex starts with "0400".
                                            string dataFlag = BitConverter.ToString(rec);
                                            dataFlag = dataFlag.Replace("-", "");

                                            // These categories are really a binary record that was
                                            // read as text. The byte at offset 2 is the start of
                                            // the UTF-16 names, and everything from there to the
                                            // end is decoded. For example, an offset of 6 in a
                                            // 20-byte value decodes 14 bytes.
                                            if (dataFlag.StartsWith("0400") || dataFlag.StartsWith("28003000"))
                                            {

                                                #region Incorrect format of category at 2016 OST

                                                try
                                                {
                                                    mem1 = new MemoryStream(rec);
                                                    binreader = new BinaryReader(mem1);
                                                    binreader.BaseStream.Position += 2;
                                                    // A start offset larger than the value makes
                                                    // ReadBytes throw. The catch logs it, and Categories
                                                    // keeps the raw text.
                                                    iEntryPoint = binreader.ReadByte();
                                                    binreader.BaseStream.Position = 0;
                                                    binreader.BaseStream.Position = iEntryPoint;
                                                    btCategory = binreader.ReadBytes(rec.Length - iEntryPoint);
                                                    // UTF-16 decoding turns an odd trailing byte into
                                                    // U+FFFD.
                                                    this.Categories = Encoding.Unicode.GetString(btCategory);
                                                }
                                                catch (Exception ex)
                                                {
                                                    ObjectHolder.m_objLogFile.Error("Error while reading categories with 0400 entry");
                                                    ObjectHolder.m_objLogFile.Error(ex.Message);
                                                    ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                                }

                                                #endregion
                                            }

                                            // The item gets the category text as it ends up,
                                            // decoded or raw.
                                            m_oCalendar.Categories = (this.Categories);

                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }

                                    #endregion
                                    break;
                                case "N1009":
                                    #region RTF Body
                                    string strRtfBody = null;
                                    byte[] btRtfBody = null;
                                    string strUncompressedBody = null;
                                    try
                                    {
                                        if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                        {
                                            btRtfBody = (Byte[])objValues[0];
                                            if (btRtfBody != null)
                                                strRtfBody = BitConverter.ToString(btRtfBody).Replace("-", "");
                                        }
                                        else
                                        {
                                            strRtfBody = objValues[0].ToString();
                                        }
                                        strUncompressedBody = null;
                                        btRtfBody = null;
                                        this.RTFBody = null;
                                        if (!String.IsNullOrEmpty(strRtfBody))
                                        {
                                            EdbCalendar.ParseHexString(strRtfBody, out btRtfBody);
                                            if (btRtfBody != null)
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(btRtfBody, out strUncompressedBody);
                                            m_oCalendar.RTFBody = strUncompressedBody;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    #endregion
                                    break;
                                case "N1013":
                                    #region HTML Body
                                    string strHtmlBody = null;
                                    byte[] btHtmlBody = null;
                                    System.Text.ASCIIEncoding asciiEncoding = null;
                                    try
                                    {
                                        if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                        {
                                            btHtmlBody = (Byte[])objValues[0];
                                        }
                                        else
                                        {
                                            strHtmlBody = objValues[0].ToString();
                                            btHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(strHtmlBody);
                                        }
                                        asciiEncoding = new System.Text.ASCIIEncoding();

                                        m_oCalendar.HTMLBody = asciiEncoding.GetString(btHtmlBody);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "N67b0":
                                    strAppointmentId = objValues[0].ToString();
                                    break;
                                case "N67b3":
                                    #region Attachments
                                    ArrayList arrList = null;
                                    String attachEntryPoint = null;
                                    string[] attchEntryPointArr = null;
                                    try
                                    {
                                        // Attachments are handled the same way as in the other
                                        // readers.
                                        arrList = null;
                                        arrList = p_dictColVal["N67b3"];
                                        if (arrList[0] != null)
                                        {
                                            attachEntryPoint = arrList[0].ToString();
                                            attchEntryPointArr = null;
                                            if (EdbAttachment.GetAttachmentIds(attachEntryPoint, out attchEntryPointArr))
                                            {
                                                if (attchEntryPointArr != null)
                                                {
                                                    m_oCalendar.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int i = 0; i < attchEntryPointArr.Length; i++)
                                                    {
                                                        Attachment objAttach = null;
                                                        EdbAttachment.GetAttachment(attchEntryPointArr[i], false, p_strTableName, out objAttach, m_appVariables);
                                                        if (objAttach != null)
                                                        {
                                                            bool isValidAttachment = false;
                                                            if (objAttach.AsArray == null && string.IsNullOrEmpty(objAttach.FileName) && string.IsNullOrEmpty(objAttach.Extension)
                                                                && objAttach.FileSize == 0 && objAttach.IsEmbeded == false)
                                                                isValidAttachment = true;
                                                            if (!isValidAttachment)
                                                            {
                                                                objAttach.Attachment_ID = new AttachmentID("", "", "", "", attchEntryPointArr[i]);

                                                                m_oCalendar.Attachments.Add(objAttach);

                                                                AttachmentOffset attachmentOffset = new AttachmentOffset(p_strTableName, attchEntryPointArr[i], m_messageID, objAttach.FileName);
                                                                m_attachOffsetList.Add(attachmentOffset);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    #endregion
                                    break;
                                case "N67b4":
                                    #region Attendees
                                    byte[] btRecipient = null;
                                    try
                                    {
                                        String attendeeEntryPoint = null;
                                        attendeeEntryPoint = objValues[0].ToString();
                                        m_arrAttendees = null;
                                        if (!attendeeEntryPoint.StartsWith("0000"))
                                        {
                                            btRecipient = null;
                                            EdbCalendar.ParseHexString(attendeeEntryPoint, out btRecipient);
                                            if (btRecipient != null && btRecipient.Length != 0)
                                            {
                                                // The return value is ignored. GetAttendees writes
                                                // the addresses to m_oCalendar.To and leaves
                                                // m_arrAttendees empty, so the fallback below runs
                                                // next.
                                                GetAttendees(ref btRecipient);
                                            }
                                        }

                                        // When no attendee could be parsed, a single attendee is
                                        // built from the sender column, taking the text after its
                                        // last '='. With no '=', the list stays empty.
                                        if (m_arrAttendees == null || m_arrAttendees.Count == 0)
                                        {
                                            ArrayList arSender = null;
                                            // The fallback runs only inside the N67b4 case, so a
                                            // row without that column gets no attendee built from
                                            // the sender.
                                            if (p_dictColVal.TryGetValue("S8058", out arSender) && arSender[0] != null)
                                            {
                                                string extractionString = null;
                                                string senderString = arSender[0].ToString();

                                                int pos = -1;

                                                pos = senderString.LastIndexOf("=");
                                                if (pos != -1)
                                                {
                                                    // Example: "A=B/CN=abc" gives "abc". A value that
                                                    // ends in '=' gives an attendee with an empty name.
                                                    extractionString = senderString.Substring(pos + 1);

                                                    m_arrAttendees = new ArrayList();
                                                    Attendee attendee = new Attendee();
                                                    attendee.Name = extractionString;
                                                    // This is the only place where an Attendee object is
                                                    // put into m_arrAttendees.
                                                    m_arrAttendees.Add(attendee);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "N8048":
                                    try
                                    {
                                        // N8048 and N8047 both set RecurrenceState, so the last
                                        // one enumerated wins.
                                        this.m_oCalendar.RecurrenceState = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N8047":
                                    try
                                    {
                                        this.m_oCalendar.RecurrenceState = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Q6748":
                                    strFolderId = objValues[0].ToString();
                                    break;
                                case "S1a":
                                    strType = objValues[0].ToString();
                                    // MessageClass takes the text just stored in strType.
                                    this.m_oCalendar.MessageClass = strType;
                                    break;
                                case "S1000":
                                    if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                    {
                                        byte[] btBody = (Byte[])objValues[0];
                                        if (btBody != null)
                                            m_oCalendar.Body = BitConverter.ToString(btBody).Replace("-", "");
                                    }
                                    else
                                        m_oCalendar.Body = objValues[0].ToString();
                                    break;
                                case "Se1d":
                                    m_oCalendar.Subject = objValues[0].ToString();
                                    break;
                                case "S70":
                                    m_oCalendar.Subject = objValues[0].ToString();
                                    if (!IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                    {
                                        m_oCalendar.Subject = ConvertAssciStringFromUnicode(objValues[0].ToString());
                                    }
                                    break;
                                case "S8004":
                                    // S8004 and S8048 both overwrite Location, so the last one
                                    // enumerated wins.
                                    m_oCalendar.Location = objValues[0].ToString();
                                    break;
                                case "S8048":
                                    m_oCalendar.Location = objValues[0].ToString();
                                    break;
                                case "S8068":
                                    m_oCalendar.SenderEmailAddress = objValues[0].ToString();
                                    break;
                                case "S8186":
                                    AllAttendees = objValues[0].ToString();
                                    break;
                                case "S8042":
                                    try
                                    {
                                        // One pattern column feeds both RecurrencePattern and the
                                        // item's RecurrenceString.
                                        this.RecurrencePattern = objValues[0].ToString();
                                        m_oCalendar.RecurrenceString = objValues[0].ToString();

                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "S8051":
                                    try
                                    {
                                        // The time-zone text is stored as read.
                                        this.m_oCalendar.TimeZone = objValues[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T803d":
                                    try
                                    {
                                        // In this version, each date column fills Start, End,
                                        // SentOn or a clip date only while that date is still
                                        // MinValue. The first column enumerated with a usable
                                        // value wins.
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            // Example: if T803d is enumerated first with "abc",
                                            // the parse throws and Start stays MinValue, so a
                                            // later T8032 or T3007 can still fill it.
                                            long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                            m_oCalendar.Start = DateTime.FromFileTime(ldateTime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T803e":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                            m_oCalendar.End = DateTime.FromFileTime(ldateTime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T6709":
                                    try
                                    {
                                        // T6709 and T39 compete for SentOn under the same
                                        // first-usable rule.
                                        if (DateTime.MinValue == m_oCalendar.SentOn)
                                        {
                                            long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                            m_oCalendar.SentOn = DateTime.FromFileTime(ldateTime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.SentOn)
                                        {
                                            long ldateTime = Convert.ToInt64(objValues[0].ToString());
                                            m_oCalendar.SentOn = DateTime.FromFileTime(ldateTime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8032":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            // T8032, T3007, T800b, T60 and T803d all feed Start.
                                            // The first one enumerated with a value that parses
                                            // wins.
                                            m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T808a":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            // T808a, T3008, T61 and T803e all feed End under the
                                            // same rule.
                                            m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8040":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.ClipStart)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            // The clip dates follow the same first-usable rule,
                                            // except for T803b and T803c below.
                                            m_oCalendar.ClipStart = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8041":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.ClipEnd)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            m_oCalendar.ClipEnd = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T3007":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T3008":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T800b":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T803b":
                                    try
                                    {
                                        // ClipStart is taken from this column only during a
                                        // public-folder scan.
                                        if (m_appVariables.isPublicFolderScan)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            // This assignment has no MinValue guard, so in a
                                            // public-folder scan T803b replaces any ClipStart
                                            // already set. A T8040 enumerated later then finds
                                            // ClipStart set and leaves it alone.
                                            m_oCalendar.ClipStart = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T803c":
                                    try
                                    {
                                        // This case tests End but sets ClipEnd. Once End is set,
                                        // this column is ignored.
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            m_oCalendar.ClipEnd = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T60":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                            // The log line records that T60 supplied the start.
                                            // T61 logs the same for the end.
                                            ObjectHolder.m_objLogFile.Info("Value set 1");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T61":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            string temp = null;
                                            temp = objValues[0].ToString();
                                            m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(temp));
                                            temp = null;
                                            ObjectHolder.m_objLogFile.Info("Value set 2");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                            }

                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                #endregion

                #region Set Remaining Values

                if (m_oCalendar != null)
                {
                    // Same normalisation as the other readers.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                        m_oCalendar.Start = m_oCalendar.End;
                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                        m_oCalendar.End = m_oCalendar.Start;
                }

                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue)
                {
                    if (m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                // The body format follows whichever body text was filled, with RTF checked first.
                if (!string.IsNullOrEmpty(m_oCalendar.RTFBody))
                    m_oCalendar.BodyFormat = 3;
                else if (!string.IsNullOrEmpty(m_oCalendar.HTMLBody))
                    m_oCalendar.BodyFormat = 2;
                else if (!string.IsNullOrEmpty(m_oCalendar.Body))
                    m_oCalendar.BodyFormat = 1;
                returnValue = true;
                #endregion
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnValue;
        }
        /// <summary>
        /// Adds this item's row to the table for its folder, creating and registering the table on
        /// the first item. Items with no folder id are ignored, and a failed row leaves the map
        /// unchanged.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            bool success = false;
            DataTable dtabFolder = null;
            try
            {
                // Only null is excluded. An empty folder id is still used as a key.
                if (strFolderId != null)
                {
                    if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                    {
                        // The Hashtable holds the table by reference, so the row is added to the
                        // stored table in place and the write-back stores the same object.
                        dtabFolder = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                        success = SetDatatableValues(ref dtabFolder);
                        if (success)
                            m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolder;
                    }
                    else
                    {
                        dtabFolder = new DataTable();
                        // A new table is registered only after its columns were added and this
                        // item's row was written, so a failure leaves no half-built table in the
                        // map.
                        success = InitializeDatatable(ref dtabFolder);
                        if (success)
                            success = SetDatatableValues(ref dtabFolder);
                        if (success)
                            m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolder;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            // False when there is no folder id or when either step failed.
            return success;
        }
        /// <summary>
        /// Adds the ten columns of the folder table. Columns.Add with only a name creates string
        /// columns, so dates and other values are stored as text. On a table that already has these
        /// columns, the call throws DuplicateNameException, which is caught, and the method returns
        /// false.
        /// </summary>
        internal bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool success = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Folder Id");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Start Time");
                p_dtabFolderItems.Columns.Add("End Time");

                p_dtabFolderItems.Columns.Add("RequiredAttendees");
                p_dtabFolderItems.Columns.Add("OptionalAttendees");
                p_dtabFolderItems.Columns.Add("Resources");
                success = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return success;
        }
        /// <summary>
        /// Writes this item's summary row into the given folder table, using the column names that
        /// InitializeDatatable created. It returns true when the row was written and also when the
        /// message class is one that gets no row. It returns false only when an exception occurs,
        /// for example with a null strType or a null m_oCalendar.
        /// </summary>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool success = false;
            try
            {
                // The message class can carry NULs, so they are removed before the comparison. A
                // null strType throws here; the exception is caught and logged, and the method
                // returns false.
                strType = strType.Replace("\0", "");
                // Only calendar, appointment and configuration classes produce a row. Every other
                // class still returns true, so the folder table is kept without a row for this
                // item.
                if (strType.Trim() == "IPM.Calendar"
                    || strType.Trim() == "IPM.Appointment"
                    || strType.Trim() == "IPM.Configuration.Calendar"
                    || strType.Contains("IPM.Configuration"))
                {
                    // Start Date and End Date
                    DataRow dtrowFolderItems = p_dtabFolderItems.NewRow();
                    // Example: "IPM.Appointment\0" loses its NUL and matches.
                    // "IPM.Appointment.Occurrence" passes none of the tests and gets no row.
                    // Contains is case-sensitive, so "ipm.configuration" does not match. A null
                    // m_oCalendar throws here, and the method returns false.
                    dtrowFolderItems["Subject"] = m_oCalendar.Subject;
                    if (strDate != null)
                        dtrowFolderItems["Date"] = strDate;
                    dtrowFolderItems["Type"] = strType;
                    // m_strFolderId is the field behind strFolderId, so this is the same key the
                    // table is stored under.
                    dtrowFolderItems["Folder Id"] = m_strFolderId;
                    dtrowFolderItems["Id"] = strAppointmentId;
                    //Start Date

                    DateTime start = StartDate;
                    // The table uses the item's Start and End, not the StartDate and EndDate
                    // properties.
                    dtrowFolderItems["Start Time"] = m_oCalendar.Start;
                    DateTime end = EndDate;
                    dtrowFolderItems["End Time"] = m_oCalendar.End;
                    dtrowFolderItems["RequiredAttendees"] = m_oCalendar.RequiredAttendees;
                    dtrowFolderItems["OptionalAttendees"] = m_oCalendar.OptionalAttendees;
                    dtrowFolderItems["Resources"] = m_oCalendar.Resources;

                    //Add a row
                    p_dtabFolderItems.Rows.Add(dtrowFolderItems);
                }
                else
                {
                    string strFolder = strType;
                }
                success = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return success;
        }
        /// <summary>
        /// Overlays values from a view-table row on the item a reader built, so it must run after a
        /// SetMessageTableFields call. A null m_oCalendar or a null row throws inside the try and
        /// is only logged.
        /// </summary>
        internal void SetPropertiesFromViewTable(ViewTableCalendarProperties p_Row)
        {
            try
            {
                // For formats other than Exchange 2010, the view-table times replace Start and
                // End, and also the clip dates. Values at MinValue or MaxValue are ignored.
                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode())
                {
                    // GetHashCode of an enum returns its underlying value, so the format number is
                    // compared with m_formatVersion. The strict comparisons keep both MinValue and
                    // MaxValue out.
                    if (DateTime.MinValue < p_Row.StartTime && p_Row.StartTime < DateTime.MaxValue)
                        m_oCalendar.Start = p_Row.StartTime;
                    // ClipStart takes the same start time, so the clip dates follow the view table
                    // whenever it supplies a time.
                    if ((DateTime.MinValue < p_Row.StartTime) && (p_Row.StartTime < DateTime.MaxValue))
                        m_oCalendar.ClipStart = p_Row.StartTime;
                    if (DateTime.MinValue < p_Row.EndTime && p_Row.EndTime < DateTime.MaxValue)
                        m_oCalendar.End = p_Row.EndTime;
                    if (DateTime.MinValue < p_Row.EndTime && p_Row.EndTime < DateTime.MaxValue)
                        m_oCalendar.ClipEnd = p_Row.EndTime;
                }
                // Text from the view table replaces the item's value only when it is non-empty.
                if (!string.IsNullOrEmpty(p_Row.Subject))
                    m_oCalendar.Subject = p_Row.Subject;

                // Empty attendee text from the view table leaves the item's value in place.
                if (!string.IsNullOrEmpty(p_Row.RequiredAttendees))
                    m_oCalendar.RequiredAttendees = p_Row.RequiredAttendees;

                if (!string.IsNullOrEmpty(p_Row.OptionalAttendees))
                    m_oCalendar.OptionalAttendees = p_Row.OptionalAttendees;

                if (!string.IsNullOrEmpty(p_Row.Resources))
                    m_oCalendar.Resources = p_Row.Resources;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds m_oCalendar for the 2013 layout. It reads CodePage and BodyType, decodes the
        /// in-row and off-page property blobs, then walks a small set of named columns and
        /// normalises Start and End. It does not set strFolderId or strType. BodyFormat comes from
        /// BodyType and the body case, not from which body text is non-empty. A failure outside the
        /// per-column catch skips everything after it and returns false.
        /// </summary>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName,string p_strMailBoxID)
        {
            bool returnValue = false;
            SysReader2CommanMethods objReader = null;
            // The MessageId and FolderId cases fill this id. It is attached to the item after the
            // column walk, even when neither column was present.
            AppointmentID objAppId = new AppointmentID();
            FolderID objFolderId = new FolderID();
            int codePage = 1252;
            // CP is the code page used to decode body text. The code page reported by the in-row
            // blob parser replaces it.
            int CP = 1252;
            // This default is used only when the BodyType value cannot be parsed.
            int bodyFormat = 3;
            byte[] btPropertyBlob = null;
            try
            {
                m_oCalendar = new AppointmentItem();
                m_oCalendar.m_objIPMClassType = TORTEZA.DalvoNix.IPMClassType.Calendar;

                ArrayList arrColVal = null;
                // The code page defaults to 1252 when the column is missing. An unparsable value
                // also falls back to 1252, and the result is stored on the item.
                if (p_dictColVal.ContainsKey("CodePage"))
                    arrColVal = p_dictColVal["CodePage"];
                if (arrColVal != null)
                {
                    try
                    {
                        // Example: "65001" is stored as 65001. "abc" throws FormatException, and
                        // 1252 is used instead.
                        codePage = Convert.ToInt32(arrColVal[0].ToString());
                    }
                    catch (Exception)
                    {

                        codePage = 1252;
                    }
                    // Without a CodePage column the item keeps its own InternetCodepage, and CP
                    // takes that value once the in-row blob is parsed.
                    m_oCalendar.InternetCodepage = codePage;
                    CP = codePage;
                }
                
                // arrColVal still holds the CodePage values if there is no BodyType column, so the
                // code page number would then be used as the body format. Any format above 3 is
                // capped to 3.
                if (p_dictColVal.ContainsKey("BodyType"))
                    arrColVal = p_dictColVal["BodyType"];
                if (arrColVal != null)
                {
                    try
                    {
                        // Example: "2" gives 2, and "5" is capped to 3. Text that does not parse
                        // gives 3.
                        bodyFormat = Convert.ToInt32(arrColVal[0].ToString());
                        if (bodyFormat > 3)
                            bodyFormat = 3;
                    }
                    catch (Exception)
                    {
                        bodyFormat = 3;
                    }
                    // The body case below maps its text according to this value and then
                    // overwrites it.
                    m_oCalendar.BodyFormat = bodyFormat;
                }
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                { 
                // The in-row blob is parsed first, and the code page it reports becomes CP for the
                // body decoding below.
                arrColVal = p_dictColVal["PropertyBlob"];
                if (arrColVal[0] != null)
                {
                    // ToString of a byte array returns its type name, so this comparison detects
                    // binary values. Other values are treated as hex text.
                    if (arrColVal[0].ToString().ToUpper() == "System.Byte[]".ToUpper())
                        btPropertyBlob = (Byte[])arrColVal[0];
                    else
                        btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(arrColVal[0].ToString());
                }
                if (btPropertyBlob != null)
                {
                    // Byte 5 of the property blob selects the layout: the value 4 goes to the
                    // SetProperties_2016 parser, every other value to the SetProperties_2013
                    // parser. A blob shorter than 6 bytes throws here, and the outer catch then
                    // abandons the whole item, so no columns are read.
                    if(btPropertyBlob[5]==4)
                        SetProperties_2016(ref btPropertyBlob, p_strMailBoxID, out CP);
                   else 
                        SetProperties_2013(ref btPropertyBlob, p_strMailBoxID, out CP);
                }
                }
                // The off-page blob is parsed after the in-row blob, so any property present in
                // both takes its value from the off-page blob. Its code page goes to a local
                // variable and does not replace CP.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    arrColVal = p_dictColVal["OffPagePropertyBlob"];
                // If this cell is null, btPropertyBlob still holds the in-row blob, and that blob
                // is parsed a second time.
                if (arrColVal[0] != null)
                {
                    if (arrColVal[0].ToString().ToUpper() == "System.Byte[]".ToUpper())
                        btPropertyBlob = (Byte[])arrColVal[0];
                    else
                        btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(arrColVal[0].ToString());
                }
                // The off-page code page goes into this variable and is not used afterwards. The
                // parser also writes any code page it finds to m_oCalendar.InternetCodepage, so
                // the item's code page can end up different from CP.
                int PidTagInternetCodepage = 0;
                if (btPropertyBlob != null)
                {
                    if (btPropertyBlob[5] == 4)
                        SetProperties_2016(ref btPropertyBlob, p_strMailBoxID, out PidTagInternetCodepage);
                    else
                        SetProperties_2013(ref btPropertyBlob, p_strMailBoxID, out PidTagInternetCodepage);
                }
                }
                #region Read Columns

                // The column walk runs after both blobs, so a column value replaces a blob value
                // for the same field. The dictionary is only read during the enumeration.
                foreach (string strColumn in p_dictColVal.Keys)
                {
                    ArrayList objValues = p_dictColVal[strColumn];
                    try
                    {
                        // Values that are null, empty, or the literal text "NULL" are skipped, so
                        // none of the cases below see them.
                        if (objValues != null && objValues.Count > 0 && objValues[0] != null && objValues[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(objValues[0].ToString()))
                        {
                            #region For each column name

                            switch (strColumn)
                            {
                                case "DateSent":
                                   // DateTime.Parse uses the current culture. Text it cannot read
                                   // is logged by the per-column catch, and SentOn keeps the value
                                   // from the blob.
                                   m_oCalendar.SentOn = DateTime.Parse(objValues[0].ToString());
                                        break;
                                case "CreationTime":
                                    // CreationTime and DateCreated both set CreationTime, so the
                                    // last one enumerated wins.
                                    m_oCalendar.CreationTime = DateTime.Parse(objValues[0].ToString());
                                        break;
                                case "DateReceived":
                                        m_oCalendar.ReceivedTime = DateTime.Parse(objValues[0].ToString());
                                        break;
                                case "DateCreated":
                                        m_oCalendar.CreationTime = DateTime.Parse(objValues[0].ToString());
                                        break;
                                case "LastModificationTime":
                                        m_oCalendar.LastModificationTime = DateTime.Parse(objValues[0].ToString());
                                        break;
                                case "IsRead":
                                // Only "true", in any letter case, marks the item as read. Any
                                // other text marks it unread.
                                if (objValues[0].ToString().ToLower().Equals("true"))
                                {
                                    m_oCalendar.UnRead = false;
                                }
                                else
                                {
                                    m_oCalendar.UnRead = true;
                                }
                                break;
                                case "MessageId":
                                    // The appointment id takes m_messageID, not the column value.
                                    objAppId.strCalendarID = m_messageID;
                                    break;
                                case "FolderId":
                                    // The same FolderID object is attached to the appointment id,
                                    // so the folder id travels there and not through strFolderId.
                                    objFolderId.m_strFolderID = objValues[0].ToString();
                                    objAppId.m_objFolderID = objFolderId;
                                    break;
                                case "Size":
                                    // A size that does not parse is logged, and Size keeps its
                                    // earlier value.
                                    m_oCalendar.Size = Int32.Parse(objValues[0].ToString());
                                    break;
                                case "Importance":
                                        // The importance is stored as read, without the +1 the
                                        // older readers apply.
                                        this.m_oCalendar.Importance = Int32.Parse(objValues[0].ToString());
                                        break;
                                case "MessageClass":
                                        m_oCalendar.MessageClass = objValues[0].ToString();
                                        break;
                                case "Content":
                                case "NativeBody":
                                #region Body
                                // Content and NativeBody share this case. btPropertyBlob is reused
                                // as scratch, because both property blobs were already parsed.
                                string body = "";
                                btPropertyBlob = null;
                                if (objValues[0] != null)
                                {
                                    if (objValues[0].ToString().ToUpper() == "System.Byte[]".ToUpper())
                                        btPropertyBlob = (Byte[])objValues[0];
                                    else
                                        btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(objValues[0].ToString());
                                    if (btPropertyBlob != null)
                                    {
                                        // Decoding order: LZFU-compressed RTF first, then a
                                        // 0x18-prefixed Win2k3-compressed blob (stored as hex),
                                        // then plain text. Plain text is read as UTF-16 when the
                                        // helper detects it, otherwise in code page CP. UTF-8 is
                                        // the fallback when the code page is unknown.
                                        if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btPropertyBlob))
                                        {
                                            // The helper decodes the compressed RTF with code page
                                            // CP.
                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(btPropertyBlob, CP, out body);
                                        }
                                        else
                                        {
                                            if (btPropertyBlob[0] == (byte)0x18)
                                            {
                                                byte[] bytAfterDecompress = null;
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref btPropertyBlob, out bytAfterDecompress);
                                                if (bytAfterDecompress != null)
                                                    body = BitConverter.ToString(bytAfterDecompress).Replace("-", "");
                                            }
                                            else
                                            {
                                                
                                                    try
                                                    {
                                                        // GetEncoding throws for a code page the platform
                                                        // does not know, and the catch then decodes the
                                                        // bytes as UTF-8.
                                                        System.Text.Encoding cpEnc = System.Text.Encoding.GetEncoding(CP);
                                                        if (m_appVariables.m_objHelper.IsUnicode(ref btPropertyBlob))
                                                        {
                                                            System.Text.UnicodeEncoding uniEncoding = new UnicodeEncoding();
                                                            body = uniEncoding.GetString(btPropertyBlob);
                                                        }
                                                        else if (cpEnc.CodePage == 65001)
                                                        {
                                                            body = Encoding.UTF8.GetString(btPropertyBlob);
                                                        }
                                                        else
                                                            body = cpEnc.GetString(btPropertyBlob);
                                                    }
                                                    catch (Exception)
                                                    {
                                                        body = Encoding.UTF8.GetString(btPropertyBlob);
                                                    }
                                                
                                            }

                                        }
                                    }

                                }

                                // The BodyType value maps onto the stored format. 1 is plain text,
                                // wrapped in <pre> and stored as HTML. 2 is stored as RTF. 0 and
                                // any other value are sniffed: text containing "{\rtf" is treated
                                // as RTF, anything else as HTML.
                                switch (m_oCalendar.BodyFormat)
                                {
                                    // Case 0 and default do the same sniffing. Each branch
                                    // overwrites BodyFormat, so when both Content and NativeBody
                                    // are present, the second one is mapped by the format the
                                    // first one set. For example, BodyType 1 turns Content into
                                    // "<pre>" HTML with format 2, and a later NativeBody is then
                                    // stored as RTF with format 3.
                                    case 0:
                                        if (body.ToUpper().Contains(@"{\RTF"))
                                        {
                                            m_oCalendar.RTFBody = body;
                                            m_oCalendar.BodyFormat = 3;
                                        }
                                        else
                                        {
                                            m_oCalendar.HTMLBody = body;
                                            m_oCalendar.BodyFormat = 2;
                                        }
                                        break;
                                    case 1:
                                        // Example: the plain text "Hi" becomes "<pre>Hi</pre>", so
                                        // its line breaks and spacing are kept when it is shown as
                                        // HTML.
                                        body = "<pre>" + body + "</pre>";
                                        m_oCalendar.HTMLBody = body;
                                        m_oCalendar.BodyFormat = 2;
                                        break;
                                    case 2:
                                        m_oCalendar.RTFBody = body;
                                        m_oCalendar.BodyFormat = 3;
                                        break;
                                    default:
                                        if (body.ToUpper().Contains(@"{\RTF"))
                                        {
                                            m_oCalendar.RTFBody = body;
                                            m_oCalendar.BodyFormat = 3;
                                        }
                                        else
                                        {
                                            m_oCalendar.HTMLBody = body;
                                            m_oCalendar.BodyFormat = 2;
                                        }
                                        break;
                                }
                                #endregion
                                        
                                        break;
                                case "SubobjectsBlob":
                                #region Attachments
                                ArrayList arrList = null;
                                String attachEntryPoint = null;
                                string[] attchEntryPointArr = null;
                                TORTEZA.DalvoNix.Attachment objAttach = null;
                                try
                                {
                                    // The blob is read again from the dictionary. Binary values
                                    // become hex text for GetAttachmentIds_2013.
                                    arrList = p_dictColVal["SubobjectsBlob"];
                                    if (arrList[0] != null)
                                    {
                                        string strAttachEntryPoint = string.Empty;
                                        if (arrList[0].ToString().ToUpper() == "System.Byte[]".ToUpper())
                                            strAttachEntryPoint = BitConverter.ToString((Byte[])arrList[0]).Replace("-", "");
                                        else
                                            strAttachEntryPoint = arrList[0].ToString();
                                        attchEntryPointArr = null;
                                        if (!string.IsNullOrEmpty(strAttachEntryPoint))
                                            EdbAttachment.GetAttachmentIds_2013(strAttachEntryPoint, out attchEntryPointArr, m_appVariables);
                                        if (attchEntryPointArr != null)
                                        {
                                            m_oCalendar.Attachments = new ArrayList();
                                            m_attachOffsetList = new ArrayList();
                                            for (int i = 0; i < attchEntryPointArr.Length; i++)
                                            {
                                                objAttach = null;
                                                // In this format, attachments come from the
                                                // per-mailbox table "Attachment_" + mailbox id, not
                                                // from the caller's table name.
                                                string strMessageTableName = "Attachment_" + p_strMailBoxID;
                                                // GetAttachment_2013 also gets the mailbox id and
                                                // the per-mailbox table name.
                                                EdbAttachment.GetAttachment_2013(attchEntryPointArr[i], p_strMailBoxID, false, strMessageTableName, out objAttach, m_appVariables);
                                                if (objAttach != null)
                                                {
                                                    bool isValidAttachment = false;
                                                    // Attachment data that has no extension is tagged
                                                    // ".ole" when the helper recognises it as an OLE
                                                    // compound file.
                                                    if (objAttach.AsArray != null && string.IsNullOrEmpty(objAttach.Extension))
                                                    {
                                                        if (m_appVariables.m_objHelper.CheckIfOLEFile(objAttach.AsArray))
                                                        {
                                                            objAttach.Extension = ".ole";
                                                            // Example: the file name "data" becomes "data.ole",
                                                            // and an empty name becomes ".ole".
                                                            objAttach.FileName = objAttach.FileName + ".ole";
                                                        }
                                                    }
                                                    // Despite its name, isValidAttachment is true for an
                                                    // entirely empty attachment, and only attachments
                                                    // where it is false are kept.
                                                    if (objAttach.AsArray == null && string.IsNullOrEmpty(objAttach.FileName) && string.IsNullOrEmpty(objAttach.Extension)
                                                        && objAttach.FileSize == 0 && objAttach.IsEmbeded == false)
                                                        isValidAttachment = true;
                                                    if (!isValidAttachment)
                                                    {
                                                        objAttach.Attachment_ID = new AttachmentID("", "", "", "", attchEntryPointArr[i]);

                                                        m_oCalendar.Attachments.Add(objAttach);

                                                        // The offset record names the per-mailbox attachment
                                                        // table, which is where the data was read from.
                                                        AttachmentOffset attachmentOffset = new AttachmentOffset(strMessageTableName, attchEntryPointArr[i], m_messageID, objAttach.FileName);
                                                        m_attachOffsetList.Add(attachmentOffset);
                                                    }
                                                }
                                                else
                                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ObjectHolder.m_objLogFile.Error(ex.Message);
                                    ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                }
                                #endregion
                                        break;
                                case "RecipientList":
                                try
                                {
                                    string To = null;
                                    string CC = null;
                                    string BCC = null;
                                    string strRecepient = null;
                                    string[] stremail = null;
                                    if (objValues[0] != null)
                                    {
                                        // Binary recipient data is passed to the helper as hex
                                        // text.
                                        if (objValues[0].GetType().ToString().ToUpper() == "System.Byte[]".ToUpper())
                                            strRecepient = BitConverter.ToString((Byte[])objValues[0]).Replace("-", "");
                                        else
                                            strRecepient = objValues[0].ToString();
                                    }
                                    if (strRecepient != null)
                                        EdbRecipient.GetRecepients(strRecepient, ref To, ref CC, ref BCC, m_appVariables);

                                    // To is assigned even when it is null, which replaces any
                                    // earlier value.
                                    m_oCalendar.To = To;
                                    if (!string.IsNullOrEmpty(To))
                                    {
                                        // The To list is split on ';', and every part, including
                                        // empty ones, becomes one entry in Recipients.
                                        stremail = To.Split(new char[] { ';' });
                                        m_oCalendar.Recipients = new System.Collections.ArrayList();
                                        foreach (string email in stremail)
                                        {
                                            // Example: "a@x;b@y;" gives three entries, and the
                                            // last one is empty.
                                            m_oCalendar.Recipients.Add(email);
                                        }
                                    }
                                    // CC and BCC are assigned as returned, null included. Only To
                                    // feeds Recipients.
                                    m_oCalendar.CC = CC;
                                    m_oCalendar.BCC = BCC;

                                    strRecepient = null;
                                    To = null;
                                    CC = null;
                                    BCC = null;
                                }
                                catch (Exception ex)
                                {

                                    ObjectHolder.m_objLogFile.Info(ex.Message);
                                    ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                }
                                        break;
                                case "SubjectPrefix":
                                        // The prefix is prepended to whatever subject is already
                                        // set, with NULs removed and a single space between them.
                                        // The result depends on whether the subject column has
                                        // been read yet.
                                        m_oCalendar.Subject = objValues[0].ToString().Replace("\0",string.Empty)+ " " +m_oCalendar.Subject;
                                    break;
                                case "Sensitivity":
                                    // Only sensitivity 2 is mapped (private). Other values leave
                                    // IsPrivate and Sensitivity unchanged.
                                    if (Int32.Parse(objValues[0].ToString()) == 2)
                                    {
                                        m_oCalendar.IsPrivate = true;
                                        m_oCalendar.Sensitivity = 2;
                                    }
                                    break;
                            }
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                #endregion
                // The id is attached even if neither MessageId nor FolderId was read, in which
                // case it carries its default fields.
                m_oCalendar.Appointment_ID = objAppId;
                #region Set Remaining Values
                if (m_oCalendar != null)
                {
                    // Tests Year >= MaxValue.Year, meaning year 9999. An unusable Start is
                    // replaced by End, and then End by Start, so if only one of them is valid,
                    // both take that value.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                        m_oCalendar.Start = m_oCalendar.End;
                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                        m_oCalendar.End = m_oCalendar.Start;
                }
                // An End earlier than Start is clamped to Start, but only when both have been set.
                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue)
                {
                    if (m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                // BodyFormat is not recomputed here. It keeps the value from BodyType or from the
                // body case.
                returnValue = true;
                #endregion
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Reads a property blob laid out as a table of 8-byte entries and copies the values it
        /// recognises onto m_oCalendar. Each entry's datatype decides whether its 32-bit field is
        /// the value, a date offset, or an offset the helper resolves to text. The property id is
        /// then remapped through the mailbox's name mapping and dispatched by a switch. The code
        /// page output starts at the item's InternetCodepage and changes only on a 0x3FDE entry.
        /// The return value is false on every path.
        /// </summary>
        internal bool SetProperties_2013(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool returnValue = false;
            bool isRecurrFlagOn = false;
            MemoryStream mem = new MemoryStream(p_btData);
            BinaryReader bin = new BinaryReader(mem);
            UInt16 count = 0;
            UInt32 flagValue = 0;
            UInt16 colName = 0;
            UInt16 datatype = 0;
            UInt16 newEntryPoint = 0;
            UInt32 length = 0;
            UInt64 lDateTime = 0;
            DateTime dtTime = DateTime.MinValue;
            TORTEZA.DalvoNix.Recurrence objRecurrence = new TORTEZA.DalvoNix.Recurrence();
            TORTEZA.SysReader2Helper.SysReader2CommanMethods obj = null;
            TORTEZA.DalvoNix.Weekly objWeeklyRecurrence = new Weekly();
            TORTEZA.DalvoNix.Daily objDailyRecurrence = new Daily();
            TORTEZA.DalvoNix.Yearly objYearlyRecurrence = new Yearly();
            string strData = "";
            // The code page output below reads m_oCalendar before the try, so a null item throws
            // to the caller rather than being logged here.
            byte[] temp = null;
            // The output code page starts at the current value, so a blob with no 0x3FDE property
            // reports the code page unchanged.
            p_PidTagInternetCodepage = m_oCalendar.InternetCodepage;
            try
            {
                // The Hashtable returns null for an unknown mailbox id, and then no entry is read
                // at all. A null id throws and is logged.
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {
                    // Six header bytes are skipped before the 16-bit entry count. Each entry is 8
                    // bytes: datatype, property id, and a 32-bit inline value or offset. The loop
                    // stops when fewer than 8 bytes remain.
                    mem.Position += 6;
                    // count is the number of entries the header announces. The loop stops when
                    // that count is used up or when fewer than 8 bytes remain, whichever comes
                    // first.
                    count = bin.ReadUInt16();
                    while (count > 0 && bin.BaseStream.Length - bin.BaseStream.Position >= 8)
                    {
                        try
                        {
                            // Example: the entry 18 18 31 82 01 00 00 00 has datatype 0x1818, id
                            // 0x8231 and the inline value 1.
                            datatype = bin.ReadUInt16();
                            colName = bin.ReadUInt16();
                            // strData and dtTime are not cleared for each entry. A case that reads
                            // them after a branch that did not set them sees the previous entry's
                            // value.
                            flagValue = bin.ReadUInt32();
                            // For these datatypes the 32-bit field is the value itself. For the
                            // other datatypes it is an offset into the blob, which the helper
                            // readers resolve.
                            if (datatype == 0x1818 || datatype == 0x0808)
                            {
                                length = flagValue;//Small entry value
                            }
                            else if (datatype == 0xC8C8)
                            {
                                // The multivalued reader gets the offset by ref and returns the
                                // joined text in strData.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref flagValue, out strData);
                            }
                            else if (datatype == 0x3838)
                            {
                                // Cast to UInt16, so an entry table that extends past 65535 bytes
                                // restores to the wrong position.
                                newEntryPoint = (UInt16)bin.BaseStream.Position;
                                dtTime = DateTime.MinValue;

                                // The FILETIME sits one byte past the stored offset. The stream
                                // position is saved first and restored afterwards, so the next
                                // entry is read from where the table left off.
                                bin.BaseStream.Position = (long)(flagValue + 1);
                                if (bin.BaseStream.Length - bin.BaseStream.Position >= 8)
                                {
                                    lDateTime = bin.ReadUInt64();
                                    try
                                    {
                                        // FromFileTime throws on a negative or too large value,
                                        // and dtTime then stays MinValue.
                                        dtTime = DateTime.FromFileTime((long)lDateTime);
                                    }

                                    catch (Exception)
                                    {
                                    }
                                }

                                bin.BaseStream.Position = newEntryPoint;
                            }
                            else if (datatype == 0x4848)//Benign value
                            {
                                // The text is decoded with the item's current InternetCodepage, so
                                // a 0x3FDE entry later in the table does not change strings
                                // already read.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref flagValue, m_oCalendar.InternetCodepage, out strData);
                            }
                            else if (datatype == 0x5050)//recipient value
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref flagValue, m_oCalendar.InternetCodepage, out strData);
                            }

                            // Example: the id 0x8001 is looked up under the key "32769". A mapped
                            // value of "33329" turns it into 0x8231, and it is then handled as the
                            // recurrence type.
                            if (objMailbox.m_extendedPropertyNameMapping != null)
                            {
                                if (objMailbox.m_extendedPropertyNameMapping.ContainsKey(colName.ToString()))
                                {
                                    try
                                    {
                                        string updatedColName = objMailbox.m_extendedPropertyNameMapping[colName.ToString()] as string;
                                        if (!String.IsNullOrEmpty(updatedColName))
                                            colName = Convert.ToUInt16(updatedColName);
                                    }
                                    catch (Exception) { }
                                }
                            }
                            switch (colName)
                            {
                                case 0x8216:
                                    temp = null;

                                    try
                                    {
                                        byte[] tempSta = Encoding.Unicode.GetBytes(strData);
                                        strData = BitConverter.ToString(tempSta).Replace("-", "");
                                        // The decoded string is turned back into its UTF-16 bytes
                                        // and stored as hex, so "AB" becomes "41004200". Any such
                                        // entry marks the item recurring.
                                        m_oCalendar.RecurrenceState = strData;
                                        m_oCalendar.IsRecurring = true;
                                    }
                                    catch
                                    {
                                    }
                                    break;
                                case 0x8234:
                                    // 0x8234 and 0x8066 both set TimeZone, so the later entry in
                                    // the table wins.
                                    m_oCalendar.TimeZone = strData;
                                    break;
                                case 0x825E:
                                    temp = null;
                                    // Position - 4 is this entry's own 32-bit field, because every
                                    // branch leaves the stream just after the entry. Re-reading it
                                    // recovers the offset even after the earlier ref call.
                                    flagValue = BitConverter.ToUInt32(p_btData, (int)bin.BaseStream.Position - 4);
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref flagValue, out temp);
                                    if (temp != null)
                                    {
                                        // The raw time-zone bytes are kept as hex text.
                                        m_oCalendar.StartTimeZone = BitConverter.ToString(temp).Replace("-", "");
                                    }
                                    break;
                                case 0x825F:
                                    temp = null;
                                    flagValue = BitConverter.ToUInt32(p_btData, (int)bin.BaseStream.Position - 4);
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref flagValue, out temp);
                                    if (temp != null)
                                    {
                                        m_oCalendar.EndTimeZone = BitConverter.ToString(temp).Replace("-", "");
                                    }
                                    break;
                                case 0x8066:
                                    m_oCalendar.TimeZone = strData;
                                    break;
                                case 0x8081:
                                    // 0x8081 overwrites SentOn, while 0x0039 fills it only when it
                                    // is unset, so the order of the entries decides the result.
                                    m_oCalendar.SentOn = dtTime;
                                    break;
                                case 0x8231:
                                    objRecurrence.RecurreneType = flagValue.ToString();
                                    // The raw value is stored, without the 1..4 limit that the
                                    // older readers apply.
                                    m_oCalendar.RecurrenceType = (int)flagValue;
                                    switch (flagValue)
                                    {
                                        case 1:
                                            objRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.Appointment;
                                            break;
                                        case 2:
                                            objRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.Meeting;
                                            break;
                                        case 3:
                                            objRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.Task;
                                            break;
                                        case 4:
                                            objRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.Note;
                                            break;

                                    }
                                    // Any non-zero recurrence type marks the item recurring.
                                    if (flagValue != 0)
                                        m_oCalendar.IsRecurring = true;
                                    break;
                                case 0x8021:
                                    objRecurrence.RecurrenceStartDate = dtTime;
                                    // A recurrence start or end entry marks the item recurring,
                                    // whatever date it holds.
                                    m_oCalendar.IsRecurring = true;
                                    break;
                                case 0x8075:
                                    objRecurrence.RecurrenceEndDate = dtTime;
                                    m_oCalendar.IsRecurring = true;
                                    break;
                                case 0x0037:
                                    // 0x0037 is re-read as UTF-8 from its offset, instead of using
                                    // the code-page decoding done above.
                                    flagValue = BitConverter.ToUInt32(p_btData, (int)bin.BaseStream.Position - 4);
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref flagValue, System.Text.Encoding.UTF8.CodePage, out strData);
                                    m_oCalendar.Subject = strData;
                                    break;
                                case 0x0E1D: //NormalizedSubject
                                    // NormalizedSubject only fills an empty subject. Topic
                                    // (0x0070) always overwrites it, so the last of these in the
                                    // table wins.
                                    if (String.IsNullOrEmpty(m_oCalendar.Subject))
                                    {
                                        m_oCalendar.Subject = strData;
                                    }
                                    break;
                                case 0x0070: //Topic
                                    m_oCalendar.Subject = strData;
                                    break;
                                case 0x0E02:
                                    // 0x0E02 fills the subject only when no earlier entry has set
                                    // one.
                                    if (string.IsNullOrEmpty(m_oCalendar.Subject))
                                        m_oCalendar.Subject = strData;
                                    break;
                                case 0x8208:
                                    // The location is overwritten, so the last 0x8208 entry wins.
                                    m_oCalendar.Location = strData;
                                    break;
                                case 0x0063:
                                    // Booleans in this layout are stored as an inline 1; the 2016
                                    // layout uses 9.
                                    if (flagValue == 1)
                                        m_oCalendar.ResponseRequested = true;
                                    else
                                        m_oCalendar.ResponseRequested = false;
                                    break;
                                case 0x0060: //PropID for Task Start Date
                                    // Start and End are taken without a guard. The caller's
                                    // normalisation later repairs year-9999 values and an End
                                    // before Start.
                                    m_oCalendar.Start = dtTime;
                                    break;
                                case 0x0061: //PropID for Task End Date
                                    m_oCalendar.End = dtTime;
                                    break;
                                case 0x8235:                                  // Property ID 0x8235 for ClipStart
                                    m_oCalendar.ClipStart = dtTime;
                                    break;
                                case 0x8236:
                                    m_oCalendar.ClipEnd = dtTime;
                                    break;
                                case 0x820E:
                                    // 0x820E fills ClipEnd only while it is unset, so a later
                                    // 0x8236 still overwrites it.
                                    if (m_oCalendar.ClipEnd == DateTime.MinValue)
                                        m_oCalendar.ClipEnd = dtTime;
                                    break;
                                case 0x0C1A:
                                    m_oCalendar.SenderName = strData;
                                    break;
                                case 0x0C1E:
                                    m_oCalendar.SenderEmailType = strData;
                                    break;
                                case 0x0C1F:
                                    // The sender address is overwritten by each 0x0C1F entry, with
                                    // no check for '@'.
                                    m_oCalendar.SenderEmailAddress = strData;
                                    break;
                                case 0x3FF8: //Appointment Organizer
                                    m_oCalendar.Organizer = strData;
                                    break;
                                case 0x823B:
                                    m_oCalendar.RequiredAttendees = strData;
                                    break;
                                case 0x4019:
                                    m_oCalendar.Flags = (int)flagValue;
                                    break;
                                case 0x8002:
                                    m_oCalendar.Categories = strData;
                                    break;
                                case 0x8502:
                                    m_oCalendar.ReminderTime = dtTime;
                                    // A reminder time alone, or reminder minutes alone, is enough
                                    // to mark the reminder as set.
                                    m_oCalendar.ReminderSet = true;
                                    break;
                                case 0x8501:
                                    m_oCalendar.ReminderMinutesBeforeStart = (int)flagValue;
                                    m_oCalendar.ReminderSet = true;
                                    break;
                                case 0x8516:
                                    m_oCalendar.CommonStart = dtTime;
                                    break;
                                case 0x8517:
                                    m_oCalendar.CommonEnd = dtTime;
                                    break;
                                case 0x8205:
                                    // Status values are stored raw here. The 2016 parser keeps
                                    // only the low three bits.
                                    m_oCalendar.BusyStatus = (int)flagValue;
                                    break;
                                case 0x8217:
                                    m_oCalendar.MeetingStatus = (int)flagValue;
                                    break;
                                case 0x8218:
                                    m_oCalendar.ResponseStatus = (int)flagValue;
                                    break;
                                case 0x8213:
                                    m_oCalendar.Duration = (int)flagValue;
                                    break;
                                case 0x8223:
                                    // In this layout, 1 is the only value that counts as true.
                                    if (flagValue == 1)
                                        m_oCalendar.IsRecurring = true;
                                    else
                                        m_oCalendar.IsRecurring = false;
                                    break;
                                case 0x8215:
                                    if (flagValue == 1)
                                        m_oCalendar.AllDayEvent = true;
                                    else
                                        m_oCalendar.AllDayEvent = false;
                                    break;
                                case 0x3FDE: //PidTagInternetCodepage
                                    p_PidTagInternetCodepage = (int)flagValue;
                                    // Both the out parameter and the item get the code page, so
                                    // text entries read later are decoded with it.
                                    m_oCalendar.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                case 0x0E06: // DateReceived
                                    if (DateTime.MinValue == m_oCalendar.ReceivedTime)
                                        m_oCalendar.ReceivedTime = dtTime;
                                    break;

                                case 0x0039: // DateSent
                                    if (DateTime.MinValue == m_oCalendar.SentOn)
                                        m_oCalendar.SentOn = dtTime;
                                    break;

                            }
                            // count is decremented only after a successful entry. If an entry
                            // throws, the loop retries without decrementing, but the stream has
                            // already advanced, so the 8-byte length check still ends the loop.
                            count--;
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error("in loop");
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                    // As in the 2016 parser, the recurrence pattern is expanded only when a
                    // recurrence-state blob was found.
                    obj = new SysReader2CommanMethods();
                    if (m_oCalendar.RecurrenceState != null)
                        obj.setRecuurence(m_oCalendar);
                }

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Reads the later property-blob layout: a header of (type byte, property id) pairs, then
        /// all values packed back to back in header order. A value's size comes from its type byte
        /// and, for some types, a marker byte. The helper reads variable-length values and returns
        /// the next offset. After the values, an empty subject falls back to the topic, and the
        /// recurrence helper runs. The code page output starts at the item's value, and the return
        /// value is false on every path.
        /// </summary>
        internal bool SetProperties_2016(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool returnValue = false;
            bool isRecurrFlagOn = false;
            MemoryStream mem = new MemoryStream(p_btData);
            BinaryReader bin = new BinaryReader(mem);
            UInt16 count = 0;
            UInt32 flagValue = 0;
            UInt16 colName = 0;
            int datatype = 0;
            UInt16 newEntryPoint = 0;
            UInt32 length = 0;
            UInt64 lDateTime = 0;
            DateTime dtTime = DateTime.MinValue;
            TORTEZA.DalvoNix.Recurrence objRecurrence = new TORTEZA.DalvoNix.Recurrence();
            TORTEZA.SysReader2Helper.SysReader2CommanMethods obj = null;
            TORTEZA.DalvoNix.Weekly objWeeklyRecurrence = new Weekly();
            TORTEZA.DalvoNix.Daily objDailyRecurrence = new Daily();
            TORTEZA.DalvoNix.Yearly objYearlyRecurrence = new Yearly();
            string strData = "";
            double dobData = 0.0;
            byte[] temp = null;
            string topic = string.Empty;
            // Maps each property id to its type byte, keeping header order for the value pass.
            Dictionary<UInt16, int> colNameAndDataType = new Dictionary<UInt16, int>();
            // This read happens before the try, so a null item throws to the caller.
            p_PidTagInternetCodepage = m_oCalendar.InternetCodepage;
            string strdata = BitConverter.ToString(p_btData).Replace("-", "");
            try
            {
                // An unknown mailbox gives null, and no values are read. The topic fallback and
                // the recurrence step below still run.
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {
                    // Six header bytes are skipped, then a 16-bit count gives the number of
                    // (datatype byte, property id) pairs. In this layout every pair is listed
                    // first, and all the values follow afterwards in the same order.
                    mem.Position += 6;
                    // Example: a count of 2 means six bytes of pairs after offset 8, so the first
                    // value starts at offset 14.
                    count = bin.ReadUInt16();
                    // The header loop has no length check. A truncated header throws
                    // EndOfStreamException to the outer catch, which also skips the topic fallback
                    // and the recurrence step.
                    while (count > 0)
                    {
                        datatype = bin.ReadByte();
                        colName = bin.ReadUInt16();
                        
                        // Dictionary.Add throws on a duplicate property id. That exception reaches
                        // the outer catch, which skips every value in the blob, not only the
                        // repeated one.
                        colNameAndDataType.Add(colName, datatype);
                        
                        count--;
                    }

                    try
                    {
                        // The values are read in the order the header listed them. This depends on
                        // Dictionary<UInt16,int> enumerating in insertion order, which holds here
                        // only because entries are added and never removed.
                        foreach (KeyValuePair<UInt16, int> kv in colNameAndDataType)
                        {
                            // strData and flagValue are cleared for each value. dtTime is reset
                            // only in the 0x38 branch, so a date id read with another type reuses
                            // the last date.
                            strData = "";
                            flagValue = 0;
                            datatype = kv.Value;
                            colName = kv.Key;
                            // The cast to UInt16 caps the offset at 65535, so in a larger blob the
                            // position handed to the record readers wraps around.
                            UInt32 offset = (UInt16)(bin.BaseStream.Position);
                            // For these datatypes, a leading byte of 0x24 means an 8-byte value
                            // follows; that value is skipped and flagValue keeps the marker byte.
                            // After a 0x20 byte, the next byte is peeked and the stream is stepped
                            // back one, so the peeked byte is read again as the value.
                            if (datatype == 0x08 || datatype == 0x20)
                            {
                                // Example: the single byte 09 gives flagValue 9 and uses one byte.
                                // The byte 24 followed by eight bytes gives 0x24 and uses nine
                                // bytes.
                                flagValue = (byte)bin.ReadByte();

                                if (flagValue == 0x20)
                                {
                                    flagValue = (byte)bin.ReadByte();
                                    // Example: the bytes 20 05 give flagValue 5, but only the 20
                                    // is consumed, so the next value starts at the 05.
                                    bin.BaseStream.Seek(bin.BaseStream.Position - 1, SeekOrigin.Begin);
                                    
                                    if(flagValue == 0x24)
                                        bin.ReadBytes(8);
                                }
                                else if(flagValue == 0x24)
                                    bin.ReadBytes(8);
                            }
                            else if (datatype == 0x10)
                            {
                                // The signed read is cast to UInt32, so FF FF becomes 4294967295.
                                flagValue = (UInt32)bin.ReadInt16();
                            }
                            else if (datatype == 0x18)
                            {
                                // The prefix byte gives the width of the value: 0x19 is one byte,
                                // 0x1A is two bytes, and 0x1B is a four-byte value that is
                                // skipped. An unknown prefix consumes only the prefix byte itself.
                                UInt32 identifierOfDataBefore = (byte)bin.ReadByte();
                                if (identifierOfDataBefore == 0x19)
                                {
                                    // Example: 19 07 gives 7 in two bytes, and 1A 10 00 gives 16
                                    // in three. 1B followed by four bytes leaves flagValue at 0.
                                    flagValue = (byte)bin.ReadByte();
                                }
                                else if (identifierOfDataBefore == 0x1A)
                                    flagValue = (UInt32)bin.ReadInt16();
                                else if (identifierOfDataBefore == 0x1B)
                                    bin.ReadBytes(4);
                            }
                            else if (datatype == 0x40)
                            {
                                // The marker byte decides how many bytes to skip: 0xB2 skips 4,
                                // 0x40 skips 16, and any other marker skips 8. flagValue ends up
                                // holding the marker, not a decoded number.
                                flagValue = (byte)bin.ReadByte();
                                if (flagValue == 0xB2)
                                {
                                    bin.ReadBytes(4);
                                }
                                else if (flagValue == 0x40)
                                {
                                    bin.ReadBytes(16);
                                }
                                else
                                {
                                    bin.ReadBytes(8);
                                }
                            }
                            else if (datatype == 0x38)
                            {
                                newEntryPoint = (UInt16)bin.BaseStream.Position;
                                dtTime = DateTime.MinValue;
                                // The marker byte is consumed before the date, so a FILETIME value
                                // takes 9 bytes and a minutes value takes 5.
                                flagValue = bin.ReadByte();
                                // Only 4 bytes are checked here, but the 0x38 branch reads 8. A
                                // short tail throws inside the try, and dtTime stays at MinValue.
                                if (bin.BaseStream.Length - bin.BaseStream.Position >= 4)
                                {
                                    try
                                    {
                                        // A 0x38 marker is followed by an 8-byte FILETIME. Any
                                        // other marker is followed by a 4-byte count of minutes
                                        // since 1601-01-01. For example, 60 minutes gives
                                        // 1601-01-01 01:00, which is then converted to local time.
                                        if (flagValue == 0x38)
                                        {
                                            lDateTime = bin.ReadUInt64(); // length = 8
                                            dtTime = DateTime.FromFileTime((long)lDateTime);
                                        }
                                        else
                                        {
                                            lDateTime = bin.ReadUInt32(); // length = 4
                                            DateTime dt = new DateTime(1601, 1, 1);
                                            dt = dt.AddMinutes(((long)lDateTime));
                                            // new DateTime(1601, 1, 1) has unspecified kind, and
                                            // ToLocalTime treats an unspecified value as UTC.
                                            dtTime = dt.ToLocalTime();
                                        }
                                    }

                                    catch (Exception)
                                    {
                                    }
                                }

                            }
                            else if (datatype == 0xC8)//Multivalue data
                            {
                                // The helper advances the offset past the value it read, and the
                                // stream is moved to that offset so the next value is read from
                                // the right place. Every branch that uses a helper has to
                                // resynchronise the stream this way.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref offset, out strData);
                                // The stream is moved to the offset the helper returned, so the
                                // next value starts right after this one.
                                bin.BaseStream.Position = offset;
                            }
                            else if (datatype == 0x48)//Benign value
                            {
                                // The code page is the item's value at this point, so a 0x3FDE
                                // value later in the header does not change strings already read.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref offset, m_oCalendar.InternetCodepage, out strData);
                                bin.BaseStream.Position = offset;
                            }
                            else if (datatype == 0x50)//recipient value
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref offset, m_oCalendar.InternetCodepage, out strData);
                                bin.BaseStream.Position = offset;
                            }
                            else if (datatype == 0x30)//Skip for now
                            {
                                // Only the one type byte is stepped over; the value that follows
                                // it is not decoded.
                                bin.BaseStream.Position = offset + 1;
                            }

                            // Mailbox-specific named-property ids are remapped to fixed ids before
                            // the switch. The lookup key is the decimal text of the id, and the
                            // mapped value must parse as UInt16, or the id is left unchanged.
                            if (objMailbox.m_extendedPropertyNameMapping != null)
                            {
                                if (objMailbox.m_extendedPropertyNameMapping.ContainsKey(colName.ToString()))
                                {
                                    try
                                    {
                                        string updatedColName = objMailbox.m_extendedPropertyNameMapping[colName.ToString()] as string;
                                        if (!String.IsNullOrEmpty(updatedColName))
                                            colName = Convert.ToUInt16(updatedColName);
                                    }
                                    catch (Exception) { }
                                }
                            }
                            switch (colName)
                            {
                                // Recurrence text from 0x8232 is kept only once the item is
                                // already marked recurring. 0x8199 fills the value only when
                                // nothing has been set yet, so which property wins depends on the
                                // order of the header.
                                case 0x8232:
                                    if (m_oCalendar.IsRecurring)
                                        m_oCalendar.RecurrenceString = strData;
                                    break;
                                case 0x8199:
                                    // The object cast makes this a reference comparison with null,
                                    // so an empty string set earlier counts as already set.
                                    if ((object)m_oCalendar.RecurrenceString == null)
                                        m_oCalendar.RecurrenceString = strData;
                                    break;
                                case 0x5D0A:
                                    // 0x5D0A overwrites the sender address without any check. The
                                    // 0x0C1F group below fills it only when it is empty or has no
                                    // '@'.
                                    m_oCalendar.SenderEmailAddress = strData;
                                    break;
                                case 0x8216:
                                    // RecurrenceState is stored as hex of the UTF-16 bytes of the
                                    // decoded string. For example, "A" becomes "4100".
                                    try
                                    {
                                        byte[] recurrStateData = Encoding.Unicode.GetBytes(strData);
                                        strData = BitConverter.ToString(recurrStateData).Replace("-", "");
                                        m_oCalendar.RecurrenceState = strData;
                                        m_oCalendar.IsRecurring = true;
                                    }
                                    catch { }
                                    break;
                                case 0x8234:
                                    m_oCalendar.TimeZone = strData;
                                    break;
                                case 0x825E:
                                    // processTimeZone cuts the start and end time-zone strings
                                    // down to their text part.
                                    m_oCalendar.StartTimeZone = processTimeZone(strData);
                                    break;
                                case 0x825F:
                                    m_oCalendar.EndTimeZone = processTimeZone(strData);
                                    break;
                                case 0x8066:
                                    m_oCalendar.TimeZone = strData;
                                    break;
                                case 0x8081:
                                    m_oCalendar.SentOn = dtTime;
                                    break;
                                case 0x8231:
                                    objRecurrence.RecurreneType = flagValue.ToString();
                                    // As in the 2013 parser, the raw value is stored without the
                                    // 1..4 limit.
                                    m_oCalendar.RecurrenceType = (int)flagValue;
                                    switch (flagValue)
                                    {
                                        case 1:
                                            objRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.Appointment;
                                            break;
                                        case 2:
                                            objRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.Meeting;
                                            break;
                                        case 3:
                                            objRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.Task;
                                            break;
                                        case 4:
                                            objRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.Note;
                                            break;
                                    }
                                    if (flagValue != 0)
                                        m_oCalendar.IsRecurring = true;
                                    break;
                                case 0x8021:
                                    objRecurrence.RecurrenceStartDate = dtTime;
                                    m_oCalendar.IsRecurring = true;
                                    break;
                                case 0x8075:
                                    objRecurrence.RecurrenceEndDate = dtTime;
                                    m_oCalendar.IsRecurring = true;
                                    break;
                                case 0x0037:
                                    // 0x0037 and 0x0E1D both overwrite the subject, so the later
                                    // one in the header wins. 0x0070 is held apart as the topic.
                                    m_oCalendar.Subject = strData;
                                    break;
                                case 0x0070: //Topic
                                    topic = strData;
                                    break;
                                case 0x0E1D: //NormalizedSubject
                                    m_oCalendar.Subject = strData;
                                    break;
                                case 0x8208: //Location
                                    // The location is overwritten, so the last 0x8208 value wins.
                                    m_oCalendar.Location = strData;
                                    break;
                                case 0x0063:
                                    // In this layout, boolean properties appear as the marker byte
                                    // 9 for true; any other byte means false. The 2013 parser
                                    // tests for 1 instead.
                                    if (flagValue == 9)
                                        m_oCalendar.ResponseRequested = true;
                                    else
                                        m_oCalendar.ResponseRequested = false;
                                    break;
                                case 0x0060:
                                    m_oCalendar.Start = dtTime;
                                    break;
                                case 0x0061:
                                    m_oCalendar.End = dtTime;
                                    break;
                                case 0x8235:                                  // Property ID 0x8235 for ClipStart
                                    m_oCalendar.ClipStart = dtTime;
                                    break;
                                case 0x8236:
                                    m_oCalendar.ClipEnd = dtTime;
                                    break;
                                case 0x0042:
                                    // 0x0042 and 0x0C1A fill the sender name only while it is
                                    // empty, so the first one in the header wins.
                                    if (string.IsNullOrEmpty(m_oCalendar.SenderName))
                                        m_oCalendar.SenderName = strData;
                                    break;
                                case 0x0C1A:
                                    if (string.IsNullOrEmpty(m_oCalendar.SenderName))
                                        m_oCalendar.SenderName = strData;
                                    break;
                                case 0x0C1E:
                                    m_oCalendar.SenderEmailType = strData;
                                    break;
                                case 0x0C1F:
                                case 0x5D01:
                                case 0x5D02:
                                    // The first sender address is kept, unless it contains no '@'.
                                    // In that case a later property overwrites it and the type is
                                    // forced to SMTP, even when the new value has no '@' either.
                                    if (string.IsNullOrEmpty(m_oCalendar.SenderEmailAddress))
                                    {
                                        m_oCalendar.SenderEmailAddress = strData;
                                        if (m_oCalendar.SenderEmailAddress.IndexOf("@") != -1)
                                            m_oCalendar.SenderEmailType = "SMTP";
                                    }
                                    else if (m_oCalendar.SenderEmailAddress.IndexOf("@") == -1)
                                    {
                                        m_oCalendar.SenderEmailAddress = strData;
                                        m_oCalendar.SenderEmailType = "SMTP";
                                    }
                                    break;
                                case 0x3FF8: //Appointment Organizer
                                    m_oCalendar.Organizer = strData;
                                    break;
                                case 0x0E03:
                                case 0x0E04:
                                case 0x823B:
                                    // Three ids feed RequiredAttendees, and the last one in the
                                    // header wins.
                                    m_oCalendar.RequiredAttendees = strData;
                                    break;
                                case 0x4019:
                                    m_oCalendar.Flags = (int)flagValue;
                                    break;
                                case 0x8002:
                                case 0x80B6:
                                case 0x80BF:
                                    // The three category ids fill Categories only while it is
                                    // empty, so the first non-empty one wins.
                                    if (string.IsNullOrEmpty(m_oCalendar.Categories))
                                        m_oCalendar.Categories = strData;
                                    break;
                                case 0x8502:
                                    // Unlike the 2013 parser, a reminder time alone does not set
                                    // ReminderSet. 0x8503 decides that.
                                    m_oCalendar.ReminderTime = dtTime;
                                    break;
                                case 0x8506:
                                    // The value 9 means true here, as for the other boolean ids in
                                    // this layout.
                                    if (flagValue == 9)
                                        m_oCalendar.IsPrivate = true;
                                    else
                                        m_oCalendar.IsPrivate = false;
                                    break;
                                case 0x8503:
                                    if (flagValue == 9)
                                        m_oCalendar.ReminderSet = true;
                                    else
                                        m_oCalendar.ReminderSet = false;
                                    break;
                                case 0x8501:
                                    // A flagValue of 5 is ignored here, so the reminder minutes
                                    // keep their earlier value.
                                    if (flagValue != 5)
                                        m_oCalendar.ReminderMinutesBeforeStart = (int)flagValue;
                                    break;
                                case 0x8516:
                                    m_oCalendar.CommonStart = dtTime;
                                    break;
                                case 0x8517:
                                    m_oCalendar.CommonEnd = dtTime;
                                    break;
                                case 0x8205:
                                    // Only the low three bits are kept. For example, a flagValue
                                    // of 10 becomes 2.
                                    m_oCalendar.BusyStatus = (int)flagValue % 8;
                                    break;
                                case 0x8217:
                                    // Example: 13 becomes 5.
                                    m_oCalendar.MeetingStatus = (int)flagValue % 8;
                                    break;
                                case 0x8218:
                                    m_oCalendar.ResponseStatus = (int)flagValue % 8;
                                    break;
                                case 0x8213:
                                    // Duration is stored as read, without reduction.
                                    m_oCalendar.Duration = (int)flagValue;
                                    break;
                                case 0x8223:
                                    if (flagValue == 9)
                                        m_oCalendar.IsRecurring = true;
                                    else
                                        m_oCalendar.IsRecurring = false;
                                    break;
                                case 0x8215:
                                    if (flagValue == 9)
                                        m_oCalendar.AllDayEvent = true;
                                    else
                                        m_oCalendar.AllDayEvent = false;
                                    break;
                                case 0x3FDE: //PidTagInternetCodepage
                                    p_PidTagInternetCodepage = (int)flagValue;
                                    // Strings decoded after this value use the new code page, and
                                    // earlier ones keep the old one.
                                    m_oCalendar.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                case 0x0E06: // DateReceived
                                    if (DateTime.MinValue == m_oCalendar.ReceivedTime)
                                        m_oCalendar.ReceivedTime = dtTime;
                                    break;
                                case 0x0039: // DateSent
                                    if (DateTime.MinValue == m_oCalendar.SentOn)
                                        m_oCalendar.SentOn = dtTime;
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // All values share this one try, so the first failure stops every value
                        // after it, unlike the per-entry catch in the 2013 parser.
                        ObjectHolder.m_objLogFile.Error("in loop");
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                colNameAndDataType.Clear();
                obj = new SysReader2CommanMethods();
                // Topic (0x0070) is used only as a fallback when neither 0x0037 nor 0x0E1D
                // supplied a subject.
                if (string.IsNullOrEmpty(m_oCalendar.Subject))
                    m_oCalendar.Subject = topic;
                // The recurrence pattern is expanded only when a recurrence-state blob was found.
                if (m_oCalendar.RecurrenceState != null)
                    obj.setRecuurence(m_oCalendar);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Extracts a name from a time-zone record that arrived as decoded text. The text is turned
        /// back into UTF-16 bytes so that fixed byte offsets can be applied.
        /// </summary>
        private string processTimeZone(string f_strData)
        {
            string returnValue = string.Empty;
            try
            {
                // A null string makes GetBytes throw. The catch logs it, and the empty result is
                // returned.
                byte[] temp = Encoding.Unicode.GetBytes(f_strData);
                // The third byte of the UTF-16 bytes is taken as a length, and the text starts at
                // byte 8. For example, if temp[2] is 20, then 14 bytes (7 characters) are decoded.
                // A value below 6, or a buffer that is too short, throws, and an empty string is
                // returned.
                int val = temp[2];
                returnValue = Encoding.Unicode.GetString(temp, 8, val - 6);

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Reads the header of an exception record at the given offset. A 0x51 byte followed by a
        /// non-zero count holds two 32-bit dates, 22 and 4 bytes further on. The values read are
        /// not stored anywhere.
        /// </summary>
        private void SetRecurrence(ref TORTEZA.DalvoNix.Recurrence p_objRecurrence, byte[] p_btData, UInt16 p_intRecordLocation)
        {
            MemoryStream mem = new MemoryStream(p_btData);
            BinaryReader bin = new BinaryReader(mem);
            Int16 dateCount = 0;
            Int16 headerCode = 0;
            UInt32 cancelDate = 0;
            UInt32 exceptionDate = 0;
            try
            {

                // The location is an absolute offset into the data. A location past the end makes
                // the next read throw, and that is logged.
                mem.Position = p_intRecordLocation;
                headerCode = (Int16)bin.ReadByte();
                if (headerCode == 0x51) //This is flag for exception information
                {
                    dateCount = (Int16)bin.ReadByte();
                    if (dateCount > 0)
                    {
                        // Example: with the record at offset 100, the header byte and count sit at
                        // 100 and 101, the first date is read at 124 and the second at 132.
                        mem.Position += 22;
                        cancelDate = bin.ReadUInt32();  //Read Date
                        mem.Position += 4;
                        exceptionDate = bin.ReadUInt32();
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
        #endregion
    }
}
