using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using EdbEngine;
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// One calendar item read from a mailbox database row. The SetMessageTableFields_* variant that
    /// matches the database format creates and fills m_oCalendar. SetPropertiesFromViewTable can
    /// then overlay values from the view table, and AddItemToGlobalHash adds a summary row to the
    /// table for the item's folder. Most decoded values live on m_oCalendar. A few are kept on this
    /// object instead: the ids, the type, the attendee text and the recurrence pattern and type.
    /// </summary>
    [Serializable]
    public class EdbCalendar
    {
        /// <summary>
        /// Shared application state: the helper with its decoders, the mailbox and folder-table
        /// maps, and the scan flags.
        /// </summary>
        ApplicationVariables m_appVariables = null;

        /// <summary>
        /// Replaced by a new AppointmentItem at the start of each SetMessageTableFields_* call; the
        /// other methods write into the current one.
        /// </summary>
        public AppointmentItem m_oCalendar;

        internal EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// Must be assigned before a SetMessageTableFields_* call, because the attachment offsets
        /// and the appointment id in the 2013 variant copy it.
        /// </summary>
        internal string m_messageID;
        /// <summary>
        /// Rebuilt whenever attachments are read, with one entry per kept attachment in the same
        /// order as m_oCalendar.Attachments.
        /// </summary>
        internal ArrayList m_attachOffsetList;
        internal static Hashtable m_hshCalendarMap = new Hashtable();

        public EdbAttachment[] objCalenderAttachments;
        string m_strAppointmentId;
        string m_mailBoxID;
        string m_strFolderId;
        string m_strSubject;
        string m_strLocation;
        string m_strAllAttendees;
        string m_strFrom;
        DateTime m_StartDate;
        DateTime m_EndDate;
        string m_strType;
        string m_strBody;
        string m_strRtfBody;
        string m_strDate;

        EdbRecipient[] m_objTo;
        EdbRecipient[] m_objCC;
        EdbRecipient[] m_objBCC;

        string m_strCategories;
        int m_iImportance;
        int m_iRecurrType;

        string m_strRecurrPattern;
        string m_strRecurrState;

        string m_strTimeZone;

        DateTime m_patternStartDate;
        DateTime m_patternEndDate;

        DateTime m_StartTime;
        DateTime m_EndTime;

        /// <summary>
        /// Null unless N67b4 yields records or the S8058 fallback of the 2010 variant applies.
        /// </summary>
        ArrayList m_arrAttendees;

        public EdbAttachment[] Attachments
        {
            get { return objCalenderAttachments; }
            internal set { objCalenderAttachments = value; }
        }

        public string strAppointmentId
        {
            get { return m_strAppointmentId; }
            internal set { m_strAppointmentId = value; }
        }
        public string strMailBoxID
        {
            get { return m_mailBoxID; }
            internal set { m_mailBoxID = value; }
        }
        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }
        public string Subject
        {
            get { return m_strSubject; }
            set { m_strSubject = value; }
        }
        public string Location
        {
            get { return m_strLocation; }
            internal set { m_strLocation = value; }

        }
        public string AllAttendees
        {
            get { return m_strAllAttendees; }
            internal set { m_strAllAttendees = value; }
        }
        public string From
        {
            get { return m_strFrom; }
            internal set { m_strFrom = value; }
        }
        /// <summary>
        /// StartDate, EndDate, StartTime and EndTime are not filled by the decoding methods here;
        /// the decoded times are m_oCalendar.Start and End.
        /// </summary>
        public DateTime StartDate
        {
            get { return m_StartDate; }
            set { m_StartDate = value; }
        }
        public DateTime EndDate
        {
            get { return m_EndDate; }
            set { m_EndDate = value; }
        }
        public string strType
        {
            get { return m_strType; }
            internal set { m_strType = value; }
        }
        public string Body
        {
            get { return m_strBody; }
            internal set { m_strBody = value; }
        }
        public string RTFBody
        {
            get { return m_strRtfBody; }
            internal set { m_strRtfBody = value; }
        }
        public string strDate
        {
            get { return m_strDate; }
            internal set { m_strDate = value; }
        }
        public EdbRecipient[] To
        {
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }
        public EdbRecipient[] CC
        {
            get { return m_objCC; }
            internal set { m_objCC = value; }
        }
        public EdbRecipient[] BCC
        {
            get { return m_objBCC; }
            internal set { m_objBCC = value; }
        }
        public string Categories
        {
            get { return m_strCategories; }
            internal set { m_strCategories = value; }
        }
        public int Importance
        {
            get { return m_iImportance; }
            set { m_iImportance = value; }
        }
        /// <summary>
        /// The 2003, 2007 and 2010 variants set this to a value from 1 to 4, or -1, and copy it to
        /// m_oCalendar before reading the columns.
        /// </summary>
        public int RecurrenceType
        {
            get { return m_iRecurrType; }
            internal set { m_iRecurrType = value; }
        }
        public string RecurrencePattern
        {
            get { return m_strRecurrPattern; }
            internal set { m_strRecurrPattern = value; }
        }
        public string RecurrenceState
        {
            get { return m_strRecurrState; }
            internal set { m_strRecurrState = value; }
        }
        public string TimeZone
        {
            get { return m_strTimeZone; }
            internal set { m_strTimeZone = value; }
        }
        public DateTime PatternStartDate
        {
            get { return m_patternStartDate; }
            internal set { m_patternStartDate = value; }
        }
        public DateTime PatternEndDate
        {
            get { return m_patternEndDate; }
            internal set { m_patternEndDate = value; }
        }
        public DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }
        public DateTime EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }
        public ArrayList Attendees
        {
            get { return m_arrAttendees; }
        }

        internal EdbCalendar(ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
            // Only this object's Importance starts at 1; m_oCalendar.Importance comes from the L26
            // or Importance column.
            Importance = 1;
        }

        /// <summary>
        /// True when any character is above 255; null or empty text gives false. Example: "Café"
        /// gives false, because é is 233.
        /// </summary>
        bool IsUnicodeEncodingAlternate(string p_strText)
        {
            bool bReturn = false;

            try
            {
                if (p_strText != null)
                {
                    foreach (char c in p_strText.ToCharArray())
                    {
                        if (Convert.ToInt32(c) > 255)
                        {
                            bReturn = true;
                            break;
                        }
                    } //foreach 
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bReturn;
        }

        bool IsUnicode(ref byte[] p_objData)
        {
            bool bRetVal = false;
            int kk = 0;

            if (p_objData.Length % 2 == 0)
            {
                for (int lz = 0; lz < p_objData.Length; lz++)
                {
                    if (p_objData[lz] == 63)
                    {
                        kk++;
                        if (kk >= 10)
                        {
                            bRetVal = true;
                            break;
                        }
                    }
                    else
                    {
                        kk = 0;
                    }
                }

            }
            else
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        string ConvertAssciStringFromUnicode(string strUnicode)
        {
            string strAssciiString = "";
            try
            {
                UnicodeEncoding unicode = new UnicodeEncoding(); //type 1
                ASCIIEncoding asciiEnc = new ASCIIEncoding(); //type 2
                byte[] encodedStr = unicode.GetBytes(strUnicode);
                strAssciiString = unicode.GetString(encodedStr);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strAssciiString;
        }

        /// <summary>
        /// Parses hex text, with or without a 0x prefix in any case, into bytes. An odd trailing
        /// digit is dropped; for example, "0x4A2" gives the single byte 0x4A. On a non-hex pair the
        /// array already allocated is kept, holding zeros from that pair on. Null text leaves
        /// byteArray null.
        /// </summary>
        private static void ParseHexString(string text, out byte[] byteArray)
        {
            byteArray = null;
            try
            {
                if (text.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                {
                    text = text.Substring(2);
                }

                int numBytes = text.Length / 2;
                byteArray = new byte[numBytes];
                for (int i = 0; i < numBytes; ++i)
                {
                    byteArray[i] = byte.Parse(text.Substring(i * 2, 2),
                        System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The UTF-8 byte count equals the character count only when every character is below 0x80;
        /// for example, "abc" gives 3 and 3, while "é" gives 2 and 1. Empty text counts as ASCII.
        /// </summary>
        static bool IsASCII(string value)
        {
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        }

        /// <summary>
        /// Searches a stream for a sequence of values, one entry of p_searchParam per value.
        /// bIsUnicodeChar selects a two-byte little-endian read or a one-byte read. bsearchDir true
        /// scans forward and false scans backward. bResetPos restarts the scan before reading, from
        /// offset 0 when forward and from two bytes before the end when backward. Returns true only
        /// when the last entry matches.
        /// </summary>
        internal static bool searchSpecifiedChars(ref Stream p_memStrm, ref BinaryReader p_binRead, ref SearchCriteria p_searchParam)
        {
            bool bRetVal = false;
            if (p_memStrm == null && p_binRead == null
                && p_searchParam.bResetPos == null && p_searchParam.i16charsTosearch == null
                && p_searchParam.bsearchDir == null && p_searchParam.bIsUnicodeChar == null
                && p_searchParam.i16charsTosearch.Length != p_searchParam.bsearchDir.Length
                && p_searchParam.bsearchDir.Length != p_searchParam.bIsUnicodeChar.Length
                && p_searchParam.bIsUnicodeChar.Length != p_searchParam.bResetPos.Length)
            {
                return bRetVal;
            }

            int lzCharSearch = 0;
            int kk = 0;
            Int16 i16DataRead;
            bool bCheck = false;

            // For each entry, lPosfound gets the byte offset of its match, or -1 if its last
            // comparison failed; entries never reached stay 0.
            p_searchParam.lPosfound = new long[p_searchParam.i16charsTosearch.Length];

            // Every search starts at offset 0, whatever position the caller left. Callers must
            // reposition the stream afterwards, because it is left where the scan stopped.
            p_memStrm.Position = lzCharSearch;

            while (lzCharSearch < p_searchParam.i16charsTosearch.Length)
            {
                if (p_searchParam.bResetPos[lzCharSearch] && p_searchParam.bsearchDir[lzCharSearch])
                {
                    p_memStrm.Position = 0; //0x00
                }
                else if (p_searchParam.bResetPos[lzCharSearch] && !p_searchParam.bsearchDir[lzCharSearch] && !bCheck)
                {
                    p_memStrm.Seek(-2, SeekOrigin.End);
                    bCheck = true;
                }

                // A two-byte read needs two bytes left. Running out of data ends the search with
                // false.
                if (p_searchParam.bIsUnicodeChar[lzCharSearch] && p_memStrm.Position + 2 <= p_memStrm.Length)
                {
                    i16DataRead = (Int16)p_binRead.ReadUInt16();
                    kk += 2;
                }
                else if (!p_searchParam.bIsUnicodeChar[lzCharSearch] && p_memStrm.Position + 1 < p_memStrm.Length)
                {
                    i16DataRead = p_binRead.ReadByte();
                    kk++;
                }
                else
                {
                    bRetVal = false;
                    break;
                }

                if (i16DataRead == p_searchParam.i16charsTosearch[lzCharSearch])
                {
                    if (p_searchParam.bIsUnicodeChar[lzCharSearch])
                    {
                        // The match offset is the start of the value just read: the position minus
                        // 2 for a word, minus 1 for a byte.
                        p_searchParam.lPosfound[lzCharSearch] = p_memStrm.Position - 2;
                    }
                    else
                    {
                        p_searchParam.lPosfound[lzCharSearch] = p_memStrm.Position - 1;
                    }

                    bCheck = false;
                    if (lzCharSearch + 1 == p_searchParam.i16charsTosearch.Length)
                    {
                        bRetVal = true;
                        break;
                    }
                    lzCharSearch++;
                }
                else
                {
                    p_searchParam.lPosfound[lzCharSearch] = -1;
                }

                // A backward scan gives up once it is within the first three bytes of the stream.
                if (!p_searchParam.bsearchDir[lzCharSearch] && p_memStrm.Position <= 3)
                {
                    break;
                }
                // A forward two-byte scan steps back one byte after each read, so every byte
                // offset is tried as a word start. Example: on bytes 61 00 40 00, looking for
                // 0x0040, the reads at offsets 0, 1 and 2 give 0x0061, 0x4000 and 0x0040, and the
                // match is recorded at offset 2.
                if (p_searchParam.bIsUnicodeChar[lzCharSearch] && p_searchParam.bsearchDir[lzCharSearch])
                {
                    p_memStrm.Position = p_memStrm.Position - 1;
                }
                else if (p_searchParam.bIsUnicodeChar[lzCharSearch] && !p_searchParam.bsearchDir[lzCharSearch])
                {
                    // A backward two-byte scan moves back three bytes after each two-byte read, a
                    // net step of one byte toward the start.
                    if (p_memStrm.Position - 3 > 0)
                    {
                        p_memStrm.Position -= 3;
                    }
                }

            }

            return bRetVal;
        }

        /// <summary>
        /// Splits one attendee record into a display name and an e-mail address. The flag byte that
        /// GetAttendees read selects the layout. Returns true once a layout is recognised and its
        /// name part is read, even when no address is found, so a true result can come with an
        /// empty address. An exception while reading the names returns false with whatever was read
        /// so far.
        /// </summary>
        static bool TraverseRecord(ref byte[] p_btRec, ref byte p_intFlag, out string p_strName, out string p_strEmail)
        {
            bool bRetVal = false;
            p_strName = "";
            p_strEmail = "";

            try
            {
                Stream memStrm = new MemoryStream(p_btRec);
                BinaryReader binRead = new BinaryReader(memStrm);

                // Layouts D1, B1 and 91 start with a NUL-terminated single-byte name, followed by
                // a NUL-terminated UTF-16 name.
                if (p_intFlag == 0xD1 || p_intFlag == 0xB1 || p_intFlag == 0x91)
                {
                    StringBuilder stb = new StringBuilder();

                    byte btTemp = binRead.ReadByte();
                    while (btTemp != 0 && memStrm.Position < memStrm.Length)
                    {
                        stb.Append(char.ConvertFromUtf32(btTemp));
                        btTemp = binRead.ReadByte();
                    }

                    p_strName = stb.ToString();
                    stb.Length = 0;

                    // Each UTF-16 code unit is read as an Int16 and appended as a char, so units
                    // of 0x8000 and above keep their value.
                    Int16 i16Temp = binRead.ReadInt16();
                    while (i16Temp != 0 && memStrm.Position + 2 <= memStrm.Length)
                    {
                        stb.Append((char)i16Temp);
                        i16Temp = binRead.ReadInt16();
                    }
                    string strTemp = stb.ToString();
                    // The UTF-16 name replaces the single-byte one only when every character is
                    // below 0x80. An empty UTF-16 name also passes this test, so an empty second
                    // name clears the first.
                    if (IsASCII(strTemp))
                    {
                        p_strName = strTemp;
                    }

                    // From here on the record counts as parsed. Failures while looking for the
                    // address are swallowed by the inner catch and leave the name as read.
                    bRetVal = true;

                    try
                    {
                        // This is the position just past both names; the fallback at the end of
                        // this block measures its offsets from here.
                        long lTemp = binRead.BaseStream.Position;
                        i16Temp = binRead.ReadInt16();
                        // When the next word is not 0x000C, one more NUL-terminated UTF-16 run is
                        // skipped and the word after it is tested instead.
                        if (i16Temp != 0x000C)
                        {
                            while (i16Temp != 0 && memStrm.Position + 2 <= memStrm.Length)
                            {
                                i16Temp = binRead.ReadInt16();
                            }
                            i16Temp = binRead.ReadInt16();
                        }
                        if (i16Temp == 0x000C && memStrm.Position + 2 <= memStrm.Length)
                        {
                            // After the 0x000C marker, 9 bytes are skipped before the address text
                            // starts.
                            binRead.BaseStream.Seek(0x000009, SeekOrigin.Current);
                            stb.Length = 0;

                            i16Temp = binRead.ReadInt16();
                            while (i16Temp != 0 && memStrm.Position + 2 <= memStrm.Length)
                            {
                                stb.Append((char)i16Temp);
                                i16Temp = binRead.ReadInt16();
                            }

                            p_strEmail = stb.ToString();
                            // The first string after the marker is taken only if it holds '@'.
                            // Otherwise the next NUL-terminated string is tried, once.
                            if (!p_strEmail.Contains("@"))
                            {
                                stb.Length = 0;
                                i16Temp = binRead.ReadInt16();
                                while (i16Temp != 0 && memStrm.Position + 2 <= memStrm.Length)
                                {
                                    stb.Append((char)i16Temp);
                                    i16Temp = binRead.ReadInt16();
                                }

                                p_strEmail = stb.ToString();
                            }
                            // Addresses are lowercased and kept only if they contain '@', so the
                            // result is either empty or holds '@'.
                            p_strEmail = p_strEmail.ToLower();
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }
                        // Fallback when no address was found: an Int16 length sits 7 bytes past
                        // the saved position. That many bytes are skipped, and the UTF-16 string
                        // that follows is taken if it holds '@'. Example: with the saved position
                        // at 20 and a length of 12, the string is read from offset 20 + 7 + 2 + 12
                        // = 41.
                        if (p_strEmail == "" && memStrm.Position + 2 <= memStrm.Length)
                        {
                            binRead.BaseStream.Position = lTemp;
                            binRead.BaseStream.Position += 7;
                            int iTemp = binRead.ReadInt16();
                            if (memStrm.Position + iTemp - 2 <= memStrm.Length)
                            {
                                binRead.BaseStream.Position += iTemp;
                                i16Temp = binRead.ReadInt16();
                                stb.Length = 0;

                                while (i16Temp != 0 && memStrm.Position + 2 <= memStrm.Length)
                                {
                                    stb.Append((char)i16Temp);
                                    i16Temp = binRead.ReadInt16();
                                }

                                p_strEmail = stb.ToString();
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
                else if (p_intFlag == 0x18 || p_intFlag == 0xBB || p_intFlag == 0xDB || p_intFlag == 0x10 || p_intFlag == 0x9B)
                {
                    // Layouts 18, BB, DB, 10 and 9B start directly with the address, which is
                    // first read as a NUL-terminated UTF-16 string. This branch returns true
                    // unless an exception is thrown, even when the address ends up empty.
                    StringBuilder stb = new StringBuilder();
                    long lTemp = binRead.BaseStream.Position;

                    Int16 i16Temp = binRead.ReadInt16();
                    while (i16Temp != 0 && memStrm.Position + 2 <= memStrm.Length)
                    {
                        stb.Append((char)i16Temp);
                        i16Temp = binRead.ReadInt16();
                    }
                    p_strEmail = stb.ToString();
                    p_strEmail = p_strEmail.ToLower();

                    // Search for @ 
                    SearchCriteria searchParam;
                    // searchSpecifiedChars rewinds the stream to offset 0 and leaves it wherever
                    // its scan stopped. Both searches therefore cover the whole record, and lTemp
                    // is restored before the single-byte re-read below.
                    searchParam.i16charsTosearch = new Int16[1] { 0x0040 };
                    searchParam.bIsUnicodeChar = new bool[1] { true };
                    searchParam.bsearchDir = new bool[1] { true };
                    searchParam.bResetPos = new bool[1] { false };
                    searchParam.lPosfound = null;

                    searchSpecifiedChars(ref memStrm, ref binRead, ref searchParam);

                    // Search for @ as a single byte
                    SearchCriteria searchParamForStart;
                    searchParamForStart.i16charsTosearch = new Int16[1] { 0x0040 };
                    searchParamForStart.bIsUnicodeChar = new bool[1] { false };
                    searchParamForStart.bsearchDir = new bool[1] { true };
                    searchParamForStart.bResetPos = new bool[1] { false };
                    searchParamForStart.lPosfound = null;

                    searchSpecifiedChars(ref memStrm, ref binRead, ref searchParamForStart);

                    // The address is re-read as single-byte NUL-terminated text from the start
                    // only under three conditions: the UTF-16 read gave no '@', '@' occurs as the
                    // two-byte word 0x0040, and '@' occurs as a single byte.
                    if (!p_strEmail.Contains("@") && searchParam.lPosfound[0] != -1 &&
                        searchParamForStart.lPosfound[0] != -1)
                    {
                        binRead.BaseStream.Position = lTemp;
                        stb.Length = 0;

                        byte btTemp = binRead.ReadByte();
                        while (btTemp != 0 && memStrm.Position < memStrm.Length)
                        {
                            stb.Append(char.ConvertFromUtf32(btTemp));
                            btTemp = binRead.ReadByte();
                        }

                        p_strEmail = stb.ToString();
                        p_strEmail = p_strEmail.ToLower();
                        
                    }

                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return bRetVal;
        }


        /// <summary>
        /// Decodes the attendee blob. It starts with an Int16 record count and a skipped Int16. The
        /// records follow either at the 0x04E4 marker or past a table whose size is read from
        /// offset 4. The addresses from all records are joined with ';' into m_oCalendar.To.
        /// Returns true if at least one record parsed. An exception anywhere skips the assignment
        /// to To, which then keeps its previous value.
        /// </summary>
        bool GetAttendees(ref byte[] p_btData)
        {
            bool bReturn = false;
            try
            {
                Stream memStrm = new MemoryStream(p_btData);
                BinaryReader binRead = new BinaryReader(memStrm);

                Int16 i16Count = binRead.ReadInt16();
                binRead.ReadInt16();

                SearchCriteria searchParam;
                searchParam.i16charsTosearch = new Int16[1] { 0x04E4 };
                searchParam.bIsUnicodeChar = new bool[1] { true };
                searchParam.bsearchDir = new bool[1] { true };
                searchParam.bResetPos = new bool[1] { false };
                searchParam.lPosfound = null;
                // The marker search covers the whole buffer from offset 0; the records begin one
                // byte before the marker.
                searchSpecifiedChars(ref memStrm, ref binRead, ref searchParam);

                int kCount = 0;
                if (searchParam.lPosfound != null && searchParam.lPosfound[0] != -1)
                {
                    kCount = (int)(searchParam.lPosfound[0] - 1);
                    binRead.BaseStream.Seek(kCount, SeekOrigin.Begin);
                }
                else if (searchParam.lPosfound != null && searchParam.lPosfound[0] == -1)
                {
                    // Without the marker, the Int16 at offset 4 counts the 4-byte entries to skip
                    // after it. Example: a value of 3 puts the first record at offset 6 + 12 = 18.
                    memStrm.Position = 4;
                    kCount = binRead.ReadInt16() * 4;
                    binRead.BaseStream.Seek(kCount, SeekOrigin.Current);
                }

                if (i16Count > 0)
                {
                    m_arrAttendees = new ArrayList();
                }
                string strTemp = "";
                for (int lz = 0; lz < i16Count; lz++)
                {
                    // Each record is one skipped byte, two skipped bytes, an Int16 size and a flag
                    // byte. The size counts from the flag byte, so each branch subtracts the flag
                    // byte and whatever it skips. Example: flag D1 with size 40 skips 3 bytes and
                    // reads 40 - 3 - 1 = 36 bytes.
                    binRead.ReadByte();
                    binRead.BaseStream.Seek(2, SeekOrigin.Current);
                    Int16 i16DataSize = binRead.ReadInt16();

                    byte btTemp = binRead.ReadByte();
                    byte[] btData = null;

                    if (btTemp == 0xD1 || btTemp == 0xB1)
                    {
                        binRead.BaseStream.Seek(3, SeekOrigin.Current);
                        // A size smaller than the bytes already consumed gives a negative count.
                        // ReadBytes then throws, and the catch leaves To unassigned.
                        btData = binRead.ReadBytes(i16DataSize - 3 - 1);
                    }
                    else if (btTemp == 0xBB || btTemp == 0xDB || btTemp == 0x10 || btTemp == 0x9B)
                    {
                        binRead.BaseStream.Seek(1, SeekOrigin.Current);
                        btData = binRead.ReadBytes(i16DataSize - 1 - 1);
                    }
                    else if (btTemp == 0x18)
                    {
                        // Flag 18 is followed by a NUL-terminated run of varying length, and
                        // iSkipped counts it including the terminator. Example: a run of "ab" plus
                        // NUL counts 3, so with size 30 the payload is 30 - 3 - 1 = 26 bytes.
                        byte btRead = binRead.ReadByte();
                        int iSkipped = 1;
                        while (btRead != 0)
                        {
                            btRead = binRead.ReadByte();
                            iSkipped++;
                        }
                        btData = binRead.ReadBytes(i16DataSize - iSkipped - 1);
                    }
                    else if (btTemp == 0x91)
                    {
                        // Flag 91 skips two bytes, and its payload is the size minus 3.
                        memStrm.Position += 2;
                        btData = binRead.ReadBytes(i16DataSize - 3);
                    }
                    else
                    {
                        // An unknown flag stops the loop. The addresses gathered from earlier
                        // records are still assigned.
                        break;
                    }


                    #region Name, Email
                    string name = "";
                    string strEmail = "";

                    // A record that parses with an empty address still adds a ';', and only
                    // trailing separators are trimmed. Example: an empty address followed by
                    // address B gives ";B".
                    if (TraverseRecord(ref btData, ref btTemp, out name, out strEmail))
                    {
                        strTemp += strEmail + ";";
                        Attendee objAttendee = new Attendee();
                        objAttendee.Name = name;
                        objAttendee.EmailID = strEmail;
                        m_arrAttendees.Add(objAttendee);
                        bReturn = true;
                    }
                    #endregion
                }
                if (!string.IsNullOrEmpty(strTemp))
                {
                    strTemp = strTemp.TrimEnd(';');
                }
                m_oCalendar.To = strTemp;
            }
            catch (Exception)
            {
            }
            return bReturn;
        }


        /// <summary>
        /// Fills a new appointment from a row of the oldest layout. p_dictColVal maps column names
        /// to value lists, and only the first value of each list is used. Several columns can feed
        /// one field. Plain assignments keep the last one enumerated, and Dictionary does not
        /// define that order. Each column is handled on its own: a failure is logged and the loop
        /// moves on. Returns false only if an exception escapes the loop or the post-processing.
        /// </summary>
        internal bool SetMessageTableFields_2003(ref Dictionary<string, System.Collections.ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool bReturn = false;
            ArrayList arrColVal = null;

            m_oCalendar = new AppointmentItem();
            m_oCalendar.m_objIPMClassType = IPMClassType.Appointment;
            // Fill the Calendar object.
            if (p_dictColVal.TryGetValue("L81ea", out arrColVal) || p_dictColVal.TryGetValue("L81eb", out arrColVal)
                || p_dictColVal.TryGetValue("L8109", out arrColVal) || p_dictColVal.TryGetValue("L81e8", out arrColVal))
            {
                // The first key found, in the order listed above, supplies the type even if its
                // list is null or empty. In that case RecurrenceType keeps its previous value,
                // which is 0 on a new instance.
                if (arrColVal != null && arrColVal.Count > 0)
                {
                    try
                    {
                        // Values 1 to 4 are kept; anything else, or text that does not parse,
                        // becomes -1.
                        int iRecurType = int.Parse(arrColVal[0].ToString());

                        if (iRecurType >= 1 && iRecurType <= 4)
                        {
                            //(1 Daily) (2 Weekly) (3 Monthly) (4 Yearly)
                            RecurrenceType = iRecurType;
                        }
                        else
                        {
                            RecurrenceType = -1;
                        }
                    }
                    catch (Exception)
                    {
                        RecurrenceType = -1;
                    }
                }
            }
            else
            {
                RecurrenceType = -1;
            }

            try
            {
                // Copied before the loop; the columns below do not change it.
                m_oCalendar.RecurrenceType = RecurrenceType;
                foreach (string strColName in p_dictColVal.Keys)
                {
                    ArrayList colVal = p_dictColVal[strColName];
                    try
                    {
                        // An empty list throws on colVal[0]; the catch below logs it and moves to
                        // the next column.
                        if (colVal != null && colVal[0] != null)
                        {
                            switch (strColName)
                            {
                                case "L26":
                                    {
                                        try
                                        {
                                            m_oCalendar.Importance = int.Parse(colVal[0].ToString());
                                            // The stored importance is shifted up by one; for
                                            // example, 0 becomes 1 and 2 becomes 3.
                                            m_oCalendar.Importance = m_oCalendar.Importance + 1;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "MS80db":
                                    {
                                        try
                                        {
                                            m_oCalendar.Categories = m_appVariables.m_objHelper.ParseCategoryString(colVal[0].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;

                                case "N1009"://RTFBody
                                    {
                                        string strRTFBody = null;

                                        String strTemp = null;
                                        byte[] bytTemp = null;

                                        try
                                        {
                                            try
                                            {
                                                // byte[] values are turned into hex text so that
                                                // both value forms go through ParseHexString below.
                                                if (colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    bytTemp = (byte[])colVal[0];
                                                    if (bytTemp != null)
                                                    {
                                                        strTemp = System.BitConverter.ToString(bytTemp).Replace("-", "");
                                                    }
                                                }
                                                else
                                                {
                                                    strTemp = colVal[0].ToString();
                                                }

                                                strRTFBody = null;
                                                bytTemp = null;
                                                // This clears this object's RTFBody.
                                                // m_oCalendar.RTFBody is set only when hex text is
                                                // present, and it becomes null if decoding produces
                                                // nothing.
                                                RTFBody = null;
                                                if (!string.IsNullOrEmpty(strTemp))
                                                {
                                                    ParseHexString(strTemp, out bytTemp);
                                                    if (bytTemp != null)
                                                    {
                                                        m_appVariables.m_objHelper.LzfuDecoderVersion2(bytTemp, out strRTFBody);
                                                    }
                                                    m_oCalendar.RTFBody = strRTFBody;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        finally
                                        {
                                            strRTFBody = null;
                                            bytTemp = null;
                                            strTemp = null;
                                        }
                                    } break;
                                case "N1013"://HTMLBody
                                    {
                                        string strHTMLBodyHex = null;
                                        try
                                        {
                                            byte[] bytHTMLBody = null;

                                            if (colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                bytHTMLBody = (byte[])colVal[0];
                                            }
                                            else
                                            {
                                                strHTMLBodyHex = colVal[0].ToString();
                                                bytHTMLBody = m_appVariables.m_objHelper.HexStringToByteArray(strHTMLBodyHex);
                                            }
                                            // Bytes above 0x7F decode as '?'.
                                            ASCIIEncoding objASCIIEncoding = new ASCIIEncoding();
                                            if (m_appVariables.isReaderDemo)
                                            {
                                                m_oCalendar.HTMLBody = m_appVariables.m_objHelper.AddStringsForDemoReader(objASCIIEncoding.GetString(bytHTMLBody));
                                            }
                                            else
                                            {
                                                m_oCalendar.HTMLBody = objASCIIEncoding.GetString(bytHTMLBody);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            strHTMLBodyHex = null;
                                        }
                                    } break;
                                case "N67b0":
                                    {
                                        strAppointmentId = colVal[0].ToString();
                                    } break;
                                case "N67b3":
                                    {

                                        ArrayList arrAttachmentId = null;
                                        String strAttachmentId = null;
                                        String[] strAttachmentArray = null;

                                        try
                                        {
                                            arrAttachmentId = p_dictColVal["N67b3"];
                                            if (arrAttachmentId[0] != null)
                                            {
                                                strAttachmentId = arrAttachmentId[0].ToString();

                                                strAttachmentArray = null;

                                                // No attachments are added if GetAttachmentIds fails
                                                // or returns no array.
                                                if (EdbAttachment.GetAttachmentIds(strAttachmentId, out strAttachmentArray))
                                                {
                                                    if (strAttachmentArray != null)
                                                    {
                                                        // Atach Collection.
                                                        m_oCalendar.Attachments = new ArrayList();
                                                        // Rebuilt here. Offsets are added only together with
                                                        // kept attachments, so both lists stay
                                                        // index-aligned.
                                                        m_attachOffsetList = new ArrayList();
                                                        for (int lzCounter = 0; lzCounter < strAttachmentArray.Length; lzCounter++)
                                                        {
                                                            TORTEZA.DalvoNix.Attachment attachment = null;
                                                            EdbAttachment.GetAttachment(strAttachmentArray[lzCounter], false,
                                                                p_strTableName, out attachment, m_appVariables);
                                                            if (attachment != null)
                                                            {
                                                                bool bIsFinished = false;
                                                                // An attachment with no data, name, extension or
                                                                // size that is not embedded is dropped and gets no
                                                                // offset record.
                                                                if (attachment.AsArray == null && string.IsNullOrEmpty(attachment.FileName) &&
                                                                    string.IsNullOrEmpty(attachment.Extension) && attachment.FileSize == 0 && !attachment.IsEmbeded)
                                                                {
                                                                    bIsFinished = true;
                                                                }
                                                                if (!bIsFinished)
                                                                {
                                                                    attachment.Attachment_ID = new AttachmentID(String.Empty, //GroupWise-Message Id
                                                                        String.Empty, //GroupWise-User Id
                                                                        String.Empty, //GroupWise-Post Office
                                                                        String.Empty, //GroupWise-Archive Name
                                                                        strAttachmentArray[lzCounter]); //Attachment Id

                                                                    m_oCalendar.Attachments.Add(attachment);

                                                                    // The offset carries m_messageID as it stands on
                                                                    // this object at this point.
                                                                    AttachmentOffset obj = new AttachmentOffset(p_strTableName, strAttachmentArray[lzCounter],
                                                                        m_messageID, attachment.FileName);
                                                                    m_attachOffsetList.Add(obj);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                            }
                                                        }//end for
                                                    }//end if arrAttachmentId
                                                }//end get AttachmentIds
                                            }//null check
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        finally
                                        {
                                            arrAttachmentId = null;
                                            strAttachmentId = null;
                                            strAttachmentArray = null;
                                        }
                                    } break;
                                case "N67b4":
                                    {
                                        byte[] bytData = null;
                                        try
                                        {
                                            string strTemp = colVal[0].ToString();
                                            // Cleared first, so a value that yields no records
                                            // leaves Attendees null.
                                            m_arrAttendees = null;
                                            // Hex text starting with 0000 has a zero record count
                                            // in its first Int16, so there are no attendees to
                                            // decode.
                                            if (!strTemp.StartsWith("0000"))
                                            {
                                                bytData = null;
                                                ParseHexString(strTemp, out bytData);

                                                if (bytData != null && bytData.Length != 0)
                                                {
                                                    GetAttendees(ref bytData);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            bytData = null;
                                        }
                                    } break;

                                // N8136, N818d and N818b all feed RecurrenceState; the one
                                // enumerated last wins.
                                case "N8136":
                                    {
                                        try
                                        {
                                            string strTemp = colVal[0].ToString();
                                            if (strTemp != null)
                                            {
                                                m_oCalendar.RecurrenceState = strTemp;
                                                strTemp = null;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "N818d":
                                    {
                                        try
                                        {
                                            string strTemp = colVal[0].ToString();
                                            if (strTemp != null)
                                            {
                                                m_oCalendar.RecurrenceState = strTemp;
                                                strTemp = null;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;

                                case "N818b":
                                    {
                                        try
                                        {
                                            string strTemp = colVal[0].ToString();
                                            if (strTemp != null)
                                            {
                                                m_oCalendar.RecurrenceState = strTemp;
                                                strTemp = null;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;

                                case "Q6748":
                                    {
                                        strFolderId = colVal[0].ToString();
                                    } break;

                                case "S1a":
                                    {
                                        strType = colVal[0].ToString();
                                        // strType drives the folder table filter in
                                        // SetDatatableValues, and MessageClass keeps the same text
                                        // on the item.
                                        m_oCalendar.MessageClass = colVal[0].ToString();
                                    } break;
                                case "S1000":
                                    {
                                        if (colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            byte[] bytData = (byte[])colVal[0];
                                            if (bytData != null)
                                            {
                                                m_oCalendar.Body = System.BitConverter.ToString(bytData).Replace("-", "");
                                            }
                                        }
                                        else
                                        {
                                            m_oCalendar.Body = colVal[0].ToString();
                                        }
                                    } break;
                                case "Se1d":
                                    {
                                        m_oCalendar.Subject = colVal[0].ToString();
                                    } break;
                                case "S70":
                                    {
                                        m_oCalendar.Subject = colVal[0].ToString();
                                        if (IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                        {
                                        }
                                        else
                                        {
                                            m_oCalendar.Subject = ConvertAssciStringFromUnicode(colVal[0].ToString());
                                        }
                                    } break;
                                case "S8068":
                                    {
                                        m_oCalendar.SenderEmailAddress = colVal[0].ToString();
                                    } break;
                                case "S810c":
                                    {
                                        // Location keeps the first non-empty value among S810c and
                                        // S8208.
                                        if (!string.IsNullOrEmpty(m_oCalendar.Location))
                                            continue;
                                        m_oCalendar.Location = colVal[0].ToString();
                                    } break;
                                case "S8208":
                                    {
                                        if (!string.IsNullOrEmpty(m_oCalendar.Location))
                                            continue;
                                        m_oCalendar.Location = colVal[0].ToString();
                                    } break;
                                case "S8186":
                                    {
                                        AllAttendees = colVal[0].ToString();
                                    } break;
                                case "S81e6":
                                case "S81e9"://RecurrencePattern
                                    {
                                        try
                                        {
                                            // S81e6 and S81e9 set both this object's
                                            // RecurrencePattern and the item's RecurrenceString;
                                            // the one enumerated last wins.
                                            RecurrencePattern = colVal[0].ToString();
                                            m_oCalendar.RecurrenceString = colVal[0].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "S8201"://TimeZone
                                    {
                                        try
                                        {
                                            m_oCalendar.TimeZone = colVal[0].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T10c3":
                                    {
                                        try
                                        {
                                            long temp = Convert.ToInt64(colVal[0].ToString());
                                            // FromFileTime reads a UTC FILETIME and returns local
                                            // time. Negative or too-large values throw and are
                                            // logged at Info level. T10c3, T814e and T818a all set
                                            // Start, and the one enumerated last wins.
                                            m_oCalendar.Start = DateTime.FromFileTime(temp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T814e":
                                    {
                                        try
                                        {
                                            long temp = Convert.ToInt64(colVal[0].ToString());
                                            m_oCalendar.Start = DateTime.FromFileTime(temp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T10c4":
                                    {
                                        try
                                        {
                                            long temp = Convert.ToInt64(colVal[0].ToString());
                                            m_oCalendar.End = DateTime.FromFileTime(temp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T814d":
                                    {
                                        try
                                        {
                                            long temp = Convert.ToInt64(colVal[0].ToString());
                                            m_oCalendar.End = DateTime.FromFileTime(temp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T6709":
                                    {
                                        try
                                        {
                                            DateTime objSenton = DateTime.FromFileTime(Convert.ToInt64(colVal[0].ToString()));
                                            m_oCalendar.SentOn = objSenton;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T39":
                                    {
                                        try
                                        {
                                            DateTime objSenton = DateTime.FromFileTime(Convert.ToInt64(colVal[0].ToString()));
                                            m_oCalendar.SentOn = objSenton;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T818a":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = colVal[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T818f":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = colVal[0].ToString();
                                            m_oCalendar.End = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T8197":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = colVal[0].ToString();
                                            m_oCalendar.ClipStart = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T8196":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = colVal[0].ToString();
                                            m_oCalendar.ClipEnd = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "B8220":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = colVal[0].ToString();
                                            // Convert.ToBoolean accepts only "True" or "False", in
                                            // any case; anything else throws and leaves IsPrivate
                                            // unchanged.
                                            m_oCalendar.IsPrivate = Convert.ToBoolean(strTemp);
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "L8193":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = colVal[0].ToString();
                                            m_oCalendar.BusyStatus = int.Parse(strTemp);
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "B80fa"://AllDayEvent
                                    {
                                        // Only "TRUE", in any case, sets AllDayEvent; any other
                                        // value clears it.
                                        if (colVal[0].ToString().ToUpper() == "TRUE")
                                            m_oCalendar.AllDayEvent = true;
                                        else
                                            m_oCalendar.AllDayEvent = false;
                                    } break;
                            }//end switch p_dictTable.Values
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }//foreach Keys of Dictionary

                if (m_oCalendar != null)
                {
                    // A Start in year 9999 is replaced by End, and then an End in year 9999 is
                    // replaced by Start. The order matters: when both are in 9999, Start takes
                    // End's value and both stay in 9999.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.Start = m_oCalendar.End;
                    }
                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue)
                {
                    // When both dates are set, an End earlier than Start becomes Start; for
                    // example, 10:00 to 09:00 becomes 10:00 to 10:00. A date that is still
                    // DateTime.MinValue is left alone.
                    if (m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                // RTF wins over HTML and HTML over plain text, giving formats 3, 2 and 1. With no
                // body at all, the format keeps its default.
                if (!string.IsNullOrEmpty(m_oCalendar.RTFBody))
                {
                    m_oCalendar.BodyFormat = 3;
                }
                else if (!string.IsNullOrEmpty(m_oCalendar.HTMLBody))
                {
                    m_oCalendar.BodyFormat = 2;
                }
                else if (!string.IsNullOrEmpty(m_oCalendar.Body))
                {
                    m_oCalendar.BodyFormat = 1;
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return bReturn;
        }

        /// <summary>
        /// Same structure as SetMessageTableFields_2003, using the column names of the next layout.
        /// The differences: the recurrence type comes from L8200 or L8208, categories are copied as
        /// raw text, HTML has no demo handling, and Location takes the last of S8009 and S8019
        /// enumerated rather than the first non-empty one.
        /// </summary>
        internal bool SetMessageTableFields_2007(ref Dictionary<string, ArrayList> p_dictColVal,
            ref string p_strTableName)
        {
            bool bReturn = false;
            ArrayList arrColVal = null;
            m_oCalendar = new AppointmentItem();
            m_oCalendar.m_objIPMClassType = IPMClassType.Appointment;
            // As in the 2003 variant, the first key present decides, and an empty list leaves
            // RecurrenceType unchanged.
            if (p_dictColVal.TryGetValue("L8200", out arrColVal) || p_dictColVal.TryGetValue("L8208", out arrColVal))
            {
                if (arrColVal != null && arrColVal.Count > 0)
                {
                    try
                    {
                        int iRecurType = int.Parse(arrColVal[0].ToString());

                        if (iRecurType >= 1 && iRecurType <= 4)
                        {
                            //(1 Daily) (2 Weekly) (3 Monthly) (4 Yearly)
                            RecurrenceType = iRecurType;
                        }
                        else
                        {
                            RecurrenceType = -1;
                        }
                    }
                    catch (Exception)
                    {
                        RecurrenceType = -1;
                    }
                }
            }
            else
            {
                RecurrenceType = -1;
            }

            try
            {
                m_oCalendar.RecurrenceType = RecurrenceType;

                foreach (string columnName in p_dictColVal.Keys)
                {
                    ArrayList columnValue = p_dictColVal[columnName];

                    try
                    {
                        if (columnValue != null && columnValue[0] != null)
                        {
                            switch (columnName)
                            {
                                case "B8121":
                                    {
                                        if (columnValue[0].ToString().ToUpper() == "TRUE")
                                            m_oCalendar.AllDayEvent = true;
                                        else
                                            m_oCalendar.AllDayEvent = false;
                                    } break;
                                case "L26":
                                    {
                                        try
                                        {
                                            m_oCalendar.Importance = int.Parse(columnValue[0].ToString());
                                            // Same one-step shift as the 2003 variant; for
                                            // example, 1 becomes 2.
                                            m_oCalendar.Importance = m_oCalendar.Importance + 1;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "MS8003":
                                case "MS8025":
                                case "MS8008":
                                    {
                                        try
                                        {
                                            // Whichever of MS8003, MS8025 and MS8008 is enumerated
                                            // last supplies the categories, as raw text.
                                            m_oCalendar.Categories = columnValue[0].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;

                                case "N1009": //RTFBody

                                    {
                                        string strRTFBody = null;

                                        String strTemp = null;
                                        byte[] bytTemp = null;

                                        try
                                        {
                                            try
                                            {
                                                if (columnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    bytTemp = (byte[])columnValue[0];
                                                    if (bytTemp != null)
                                                    {
                                                        strTemp = System.BitConverter.ToString(bytTemp).Replace("-", "");
                                                    }
                                                }
                                                else
                                                {
                                                    strTemp = columnValue[0].ToString();
                                                }

                                                strRTFBody = null;
                                                bytTemp = null;
                                                RTFBody = null;
                                                if (!string.IsNullOrEmpty(strTemp))
                                                {
                                                    ParseHexString(strTemp, out bytTemp);
                                                    if (bytTemp != null)
                                                    {
                                                        m_appVariables.m_objHelper.LzfuDecoderVersion2(bytTemp, out strRTFBody);
                                                    }
                                                    m_oCalendar.RTFBody = strRTFBody;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        finally
                                        {
                                            strRTFBody = null;
                                            bytTemp = null;
                                            strTemp = null;
                                        }
                                    } break;
                                case "N1013": //HTML Body

                                    {
                                        string strHTMLBodyHex = null;
                                        byte[] bytHTMLBody = null;
                                        ASCIIEncoding objASCIIEncoding = null;
                                        try
                                        {
                                            if (columnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                bytHTMLBody = (byte[])columnValue[0];
                                            }
                                            else
                                            {
                                                strHTMLBodyHex = columnValue[0].ToString();
                                                bytHTMLBody = m_appVariables.m_objHelper.HexStringToByteArray(strHTMLBodyHex);
                                            }
                                            objASCIIEncoding = new ASCIIEncoding();
                                            // Bytes above 0x7F decode as '?'.
                                            m_oCalendar.HTMLBody = objASCIIEncoding.GetString(bytHTMLBody);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            strHTMLBodyHex = null;
                                            bytHTMLBody = null;
                                            objASCIIEncoding = null;
                                        }
                                    } break;
                                case "N67b0":
                                    {
                                        strAppointmentId = columnValue[0].ToString();
                                    } break;

                                case "N67b3":
                                    {
                                        ArrayList arrAttachmentId = null;
                                        String strAttachmentId = null;
                                        String[] strAttachmentArray = null;
                                        TORTEZA.DalvoNix.Attachment attachment = null;

                                        try
                                        {
                                            arrAttachmentId = p_dictColVal["N67b3"];
                                            if (arrAttachmentId[0] != null)
                                            {
                                                strAttachmentId = arrAttachmentId[0].ToString();

                                                strAttachmentArray = null;

                                                if (EdbAttachment.GetAttachmentIds(strAttachmentId, out strAttachmentArray))
                                                {
                                                    if (strAttachmentArray != null)
                                                    {
                                                        // Atach Collection.
                                                        m_oCalendar.Attachments = new System.Collections.ArrayList();
                                                        m_attachOffsetList = new ArrayList();
                                                        for (int lzCounter = 0; lzCounter < strAttachmentArray.Length;
                                                            lzCounter++)
                                                        {
                                                            attachment = null;
                                                            EdbAttachment.GetAttachment(strAttachmentArray[lzCounter],
                                                                false, p_strTableName, out attachment, m_appVariables);
                                                            if (attachment != null)
                                                            {
                                                                bool bIsFinished = false;
                                                                if (attachment.AsArray == null &&
                                                                    string.IsNullOrEmpty(attachment.FileName) &&
                                                                    string.IsNullOrEmpty(attachment.Extension) &&
                                                                    attachment.FileSize == 0 && !attachment.IsEmbeded)
                                                                {
                                                                    bIsFinished = true;
                                                                }
                                                                if (!bIsFinished)
                                                                {
                                                                    attachment.Attachment_ID = new AttachmentID(String.Empty,
                                                                        //GroupWise-Message Id
                                                                        String.Empty, //GroupWise-User Id
                                                                        String.Empty, //GroupWise-Post Office
                                                                        String.Empty, //GroupWise-Archive Name
                                                                        strAttachmentArray[lzCounter]); //Attachment Id

                                                                    m_oCalendar.Attachments.Add(attachment);

                                                                    AttachmentOffset obj = new AttachmentOffset(
                                                                        p_strTableName,
                                                                        strAttachmentArray[lzCounter], m_messageID,
                                                                        attachment.FileName);
                                                                    m_attachOffsetList.Add(obj);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                            }
                                                        } //end for
                                                    } //end if strAttachmentArray
                                                } //end if get attachmentIds
                                            } //End null check.
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        finally
                                        {
                                            arrAttachmentId = null;
                                            strAttachmentId = null;
                                            strAttachmentArray = null;
                                            attachment = null;
                                        }
                                    } break;
                                case "N67b4":
                                    {
                                        string strTemp = null;
                                        byte[] bytData = null;

                                        try
                                        {
                                            strTemp = null;
                                            strTemp = columnValue[0].ToString();
                                            m_arrAttendees = null;
                                            if (!strTemp.StartsWith("0000"))
                                            {
                                                bytData = null;
                                                ParseHexString(strTemp, out bytData);

                                                if (bytData != null && bytData.Length != 0)
                                                {
                                                    GetAttendees(ref bytData);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            bytData = null;
                                            strTemp = null;
                                        }
                                    } break;

                                //  Recurrence states or property 
                                case "N81ae":
                                    {
                                        try
                                        {
                                            // N81ae, N8017 and N8172 all feed RecurrenceState; the
                                            // one enumerated last wins.
                                            m_oCalendar.RecurrenceState = columnValue[0].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "N8017":
                                    {
                                        try
                                        {
                                            m_oCalendar.RecurrenceState = columnValue[0].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "N8172"://StateList
                                    {
                                        try
                                        {
                                            m_oCalendar.RecurrenceState = columnValue[0].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;

                                case "Q6748":
                                    {
                                        strFolderId = columnValue[0].ToString();
                                    } break;

                                case "S1a":
                                    {
                                        strType = columnValue[0].ToString();
                                        m_oCalendar.MessageClass = strType;
                                    } break;
                                case "S1000":
                                    {
                                        if (columnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            byte[] bytData = (byte[])columnValue[0];
                                            if (bytData != null)
                                            {
                                                m_oCalendar.Body = System.BitConverter.ToString(bytData).Replace("-",
                                                    "");
                                            }
                                        }
                                        else
                                        {
                                            m_oCalendar.Body = columnValue[0].ToString();
                                        }
                                    } break;

                                case "Se1d": //Applicable for Outlook 2007
                                    {
                                        m_oCalendar.Subject = columnValue[0].ToString();
                                    } break;

                                //Applicable for Outlook 2003
                                case "S70":
                                    {
                                        m_oCalendar.Subject = columnValue[0].ToString();
                                        if (IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                        {
                                        }
                                        else
                                        {
                                            m_oCalendar.Subject = ConvertAssciStringFromUnicode(columnValue[0].ToString());
                                        }
                                    } break;
                                case "S8009":
                                    {
                                        // S8009 and S8019 both overwrite Location; the one
                                        // enumerated last wins.
                                        m_oCalendar.Location = columnValue[0].ToString();
                                    } break;
                                case "S8019":
                                    {
                                        m_oCalendar.Location = columnValue[0].ToString();
                                    } break;
                                case "S8068":
                                    {
                                        m_oCalendar.SenderEmailAddress = columnValue[0].ToString();
                                    } break;
                                case "S8186":
                                    {
                                        //Getting Value for  "AllAttendees";
                                        AllAttendees = columnValue[0].ToString();
                                    } break;
                                case "S81fe":
                                    {
                                        try
                                        {
                                            RecurrencePattern = columnValue[0].ToString();
                                            m_oCalendar.RecurrenceString = columnValue[0].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "S8215":
                                    {
                                        try
                                        {
                                            m_oCalendar.TimeZone = columnValue[0].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T10c3":
                                    {
                                        try
                                        {
                                            long temp = Convert.ToInt64(columnValue[0].ToString());
                                            m_oCalendar.Start = DateTime.FromFileTime(temp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T814e":
                                    {
                                        try
                                        {
                                            long temp = Convert.ToInt64(columnValue[0].ToString());
                                            m_oCalendar.Start = DateTime.FromFileTime(temp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T10c4":
                                    {
                                        try
                                        {
                                            long temp = Convert.ToInt64(columnValue[0].ToString());
                                            m_oCalendar.End = DateTime.FromFileTime(temp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T814d":
                                    {
                                        try
                                        {
                                            long temp = Convert.ToInt64(columnValue[0].ToString());
                                            m_oCalendar.End = DateTime.FromFileTime(temp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T6709":
                                    {
                                        try
                                        {
                                            DateTime objSenton =
                                                DateTime.FromFileTime(Convert.ToInt64(columnValue[0].ToString()));
                                            m_oCalendar.SentOn = objSenton;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T39":
                                    {
                                        try
                                        {
                                            DateTime objSenton =
                                                DateTime.FromFileTime(Convert.ToInt64(columnValue[0].ToString()));
                                            m_oCalendar.SentOn = objSenton;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T81b4":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = columnValue[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T81ad":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = columnValue[0].ToString();
                                            m_oCalendar.End = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T81bd":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = columnValue[0].ToString();
                                            m_oCalendar.ClipStart = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "T81bb":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = columnValue[0].ToString();
                                            m_oCalendar.ClipEnd = DateTime.FromFileTime(long.Parse(strTemp));
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                                case "L8193":
                                    {
                                        try
                                        {
                                            String strTemp = null;
                                            strTemp = columnValue[0].ToString();
                                            m_oCalendar.BusyStatus = int.Parse(strTemp);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;
                            } //switch keys of dictionary.
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                } //Foreach keys

                if (m_oCalendar != null)
                {
                    // Same date repair as in SetMessageTableFields_2003.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.Start = m_oCalendar.End;
                    }
                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue)
                {
                    if (m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                if (!string.IsNullOrEmpty(m_oCalendar.RTFBody))
                {
                    m_oCalendar.BodyFormat = 3;
                }
                else if (!string.IsNullOrEmpty(m_oCalendar.HTMLBody))
                {
                    m_oCalendar.BodyFormat = 2;
                }
                else if (!string.IsNullOrEmpty(m_oCalendar.Body))
                {
                    m_oCalendar.BodyFormat = 1;
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return bReturn;
        }

        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            ArrayList colVal = null;
            System.IO.StreamWriter W = null;

            if (!System.IO.File.Exists("D:\\Column  Information\\" + colName + ".csv"))
            {
                W = System.IO.File.CreateText("D:\\Column  Information\\" + colName + ".csv");
                W.Close();
            }
            using (W = System.IO.File.AppendText("D:\\Column  Information\\" + colName + ".csv"))
            {
                if (p_dictColVal.TryGetValue(colName, out colVal) && colVal[0] != null)
                {
                    W.WriteLine("");
                    DateTime objDateTime = DateTime.FromFileTime(long.Parse(colVal[0].ToString()));
                    W.WriteLine(objDateTime.ToString());
                }
                W.Close();
            }
        }


        /// <summary>
        /// Same structure as the older variants, with two differences in precedence. Date columns
        /// only fill a field that is still DateTime.MinValue, so the first parseable column
        /// enumerated wins. An empty result from N67b4 falls back to the S8058 recipient text. This
        /// variant also fills the attendee display strings used by the folder table.
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool bReturn = false;
            ArrayList arrColVal = null;
            m_oCalendar = new AppointmentItem();
            m_oCalendar.m_objIPMClassType = IPMClassType.Appointment;
            if (p_dictColVal.TryGetValue("L8043", out arrColVal) || p_dictColVal.TryGetValue("L8042", out arrColVal))
            {
                if (arrColVal != null && arrColVal.Count > 0)
                {
                    try
                    {
                        int iRecurType = int.Parse(arrColVal[0].ToString());

                        if (iRecurType >= 1 && iRecurType <= 4)
                        {
                            //(1 Daily) (2 Weekly) (3 Monthly) (4 Yearly)
                            RecurrenceType = iRecurType;
                        }
                        else
                        {
                            RecurrenceType = -1;
                        }
                    }
                    catch (Exception)
                    {
                        RecurrenceType = -1;
                    }
                }
            }
            else
            {
                RecurrenceType = -1;
            }

            try
            {
                m_oCalendar.RecurrenceType = RecurrenceType;

                foreach (string strColName in p_dictColVal.Keys)
                {
                    ArrayList colVal = p_dictColVal[strColName];
                    try
                    {
                        if (colVal != null && colVal[0] != null)
                        {
                                switch (strColName)
                                {
                                    case "Se04":
                                        {
                                            try
                                            {
                                                // The required, optional and resource display
                                                // strings go to the folder table columns of the same
                                                // names.
                                                m_oCalendar.RequiredAttendees = colVal[0].ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "Se03":
                                        {
                                            try
                                            {
                                                m_oCalendar.OptionalAttendees = colVal[0].ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "Se02":
                                        {
                                            try
                                            {
                                                m_oCalendar.Resources = colVal[0].ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;

                                    case "B8045":
                                        {
                                            if (colVal[0].ToString().ToUpper() == "TRUE")
                                                m_oCalendar.AllDayEvent = true;
                                            else
                                                m_oCalendar.AllDayEvent = false;
                                        }; break;
                                    case "L26":
                                        {
                                            try
                                            {
                                                m_oCalendar.Importance = int.Parse(colVal[0].ToString());
                                                // The stored importance is shifted up by one, as in
                                                // the older variants; for example, 1 becomes 2.
                                                m_oCalendar.Importance = m_oCalendar.Importance + 1;
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "MS8003":
                                    case "MS800e":
                                        {
                                            byte[] tempData = null;
                                            byte[] arrbyte = null;
                                            ushort Temp = 0;
                                            string hexString = null;

                                            try
                                            {
                                                // Unlike the other variants, this also sets this
                                                // object's Categories. The text is re-encoded as
                                                // UTF-8 so its bytes can be inspected. Text whose
                                                // bytes start with 04 00 or 28 00 30 00 carries a
                                                // header: the byte at offset 2 gives the header
                                                // length, and the rest decodes as UTF-16LE. Example:
                                                // with 6 at offset 2 and bytes 41 00 42 00 from
                                                // offset 6, the categories become "AB". If that
                                                // decoding throws, the raw text is kept.
                                                Categories = colVal[0].ToString();
                                                tempData = System.Text.Encoding.UTF8.GetBytes(Categories);
                                                hexString = BitConverter.ToString(tempData);
                                                hexString = hexString.Replace("-", "");
                                                if (hexString.StartsWith("0400") || hexString.StartsWith("28003000"))
                                                {
                                                    try
                                                    {
                                                        BinaryReader binaryReader = new
                                                             System.IO.BinaryReader(new System.IO.MemoryStream(tempData));
                                                        binaryReader.BaseStream.Position += 2;
                                                        Temp = binaryReader.ReadByte();
                                                        binaryReader.BaseStream.Position = 0;
                                                        binaryReader.BaseStream.Position = Temp;
                                                        arrbyte = binaryReader.ReadBytes(tempData.Length - Temp);
                                                        Categories = System.Text.Encoding.Unicode.GetString(arrbyte);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        ObjectHolder.m_objLogFile.Error("Error while reading" +
                                                                                        " categories with 0400 entry");
                                                        ObjectHolder.m_objLogFile.Error(ex.Message);
                                                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                                    }
                                                }
                                                m_oCalendar.Categories = Categories;
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                            finally
                                            {
                                                tempData = null;
                                                arrbyte = null;
                                                hexString = null;
                                            }
                                        }; break;
                                    case "N1009"://RTFBody
                                        {
                                            string strRTFBody = null;

                                            String strTemp = null;
                                            byte[] bytTemp = null;

                                            try
                                            {
                                                try
                                                {
                                                    if (colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    {
                                                        bytTemp = (byte[])colVal[0];
                                                        if (bytTemp != null)
                                                        {
                                                            strTemp = System.BitConverter.ToString(bytTemp).Replace("-", "");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strTemp = colVal[0].ToString();
                                                    }

                                                    strRTFBody = null;
                                                    bytTemp = null;
                                                    RTFBody = null;
                                                    if (!string.IsNullOrEmpty(strTemp))
                                                    {
                                                        ParseHexString(strTemp, out bytTemp);
                                                        if (bytTemp != null)
                                                        {
                                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(bytTemp, out strRTFBody);
                                                        }
                                                        m_oCalendar.RTFBody = strRTFBody;
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                            finally
                                            {
                                                strRTFBody = null;
                                                bytTemp = null;
                                                strTemp = null;
                                            }
                                        }; break;

                                    case "N1013"://HTMLBody
                                        {
                                            string strHTMLBodyHex = null;
                                            byte[] bytHTMLBody = null;
                                            ASCIIEncoding objASCIIEncoding = null;
                                            try
                                            {
                                                if (colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    bytHTMLBody = (byte[])colVal[0];
                                                }
                                                else
                                                {
                                                    strHTMLBodyHex = colVal[0].ToString();
                                                    bytHTMLBody = m_appVariables.m_objHelper.HexStringToByteArray(strHTMLBodyHex);
                                                }
                                                objASCIIEncoding = new ASCIIEncoding();
                                                m_oCalendar.HTMLBody = objASCIIEncoding.GetString(bytHTMLBody);
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                            finally
                                            {
                                                strHTMLBodyHex = null;
                                                bytHTMLBody = null;
                                                objASCIIEncoding = null;
                                            }
                                        }; break;
                                    case "N67b0":
                                        {
                                            strAppointmentId = colVal[0].ToString();
                                        }; break;

                                    case "N67b3":
                                        {
                                            ArrayList arrAttachmentId = null;
                                            String strAttachmentId = null;
                                            String[] strAttachmentArray = null;
                                            TORTEZA.DalvoNix.Attachment attachment = null;

                                            try
                                            {
                                                arrAttachmentId = p_dictColVal["N67b3"];
                                                if (arrAttachmentId[0] != null)
                                                {
                                                    strAttachmentId = arrAttachmentId[0].ToString();
                                                    strAttachmentArray = null;

                                                    if (EdbAttachment.GetAttachmentIds(strAttachmentId, out strAttachmentArray))
                                                    {
                                                        if (strAttachmentArray != null)
                                                        {
                                                            // Atach Collection.
                                                            m_oCalendar.Attachments = new System.Collections.ArrayList();
                                                            m_attachOffsetList = new ArrayList();
                                                            for (int lzCounter = 0; lzCounter < strAttachmentArray.Length; lzCounter++)
                                                            {
                                                                attachment = null;
                                                                EdbAttachment.GetAttachment(strAttachmentArray[lzCounter], false,
                                                                    p_strTableName, out attachment, m_appVariables);
                                                                if (attachment != null)
                                                                {
                                                                    bool bIsFinished = false;
                                                                    if (attachment.AsArray == null && string.IsNullOrEmpty(attachment.FileName) &&
                                                                        string.IsNullOrEmpty(attachment.Extension) && attachment.FileSize == 0 && !attachment.IsEmbeded)
                                                                    {
                                                                        bIsFinished = true;
                                                                    }
                                                                    if (!bIsFinished)
                                                                    {
                                                                        attachment.Attachment_ID = new AttachmentID(String.Empty, //GroupWise-Message Id
                                                                            String.Empty, //GroupWise-User Id
                                                                            String.Empty, //GroupWise-Post Office
                                                                            String.Empty, //GroupWise-Archive Name
                                                                            strAttachmentArray[lzCounter]); //Attachment Id

                                                                        m_oCalendar.Attachments.Add(attachment);

                                                                        AttachmentOffset obj = new AttachmentOffset(p_strTableName, strAttachmentArray[lzCounter],
                                                                            m_messageID, attachment.FileName);
                                                                        m_attachOffsetList.Add(obj);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                                }
                                                            } //end for
                                                        }//end if  strAttachmentArray != null
                                                    }//end if get AttachmentIds
                                                }//null check
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            finally
                                            {
                                                arrAttachmentId = null;
                                                strAttachmentId = null;
                                                strAttachmentArray = null;
                                                attachment = null;
                                            }
                                        }; break;
                                    case "N67b4":
                                        {
                                            ArrayList arrAttList = null;
                                            string strTemp = null;
                                            string strAttendeeList = null;
                                            string strAttendeeEmail = null;
                                            int iIndex = -1;
                                            byte[] bytData = null;

                                            try
                                            {
                                                strTemp = null;
                                                strTemp = colVal[0].ToString();
                                                m_arrAttendees = null;
                                                if (!strTemp.StartsWith("0000"))
                                                {
                                                    bytData = null;
                                                    ParseHexString(strTemp, out bytData);

                                                    if (bytData != null && bytData.Length != 0)
                                                    {
                                                        GetAttendees(ref bytData);
                                                    }
                                                }
                                                // If attributes are not availble then try to get from recipient
                                                //  list field.
                                                if (m_arrAttendees == null || m_arrAttendees.Count == 0)
                                                {
                                                    // The fallback runs whenever the decoding above left
                                                    // the attendee list null or empty, including when
                                                    // the value started with 0000.
                                                    arrAttList = null;
                                                    if (p_dictColVal.TryGetValue("S8058", out arrAttList) && arrAttList[0] != null)
                                                    {
                                                        strAttendeeList = null;
                                                        strAttendeeEmail = arrAttList[0].ToString();
                                                        iIndex = -1;

                                                        // Takes the text after the last '=' as a single
                                                        // attendee name; for example, ".../cn=user1" gives
                                                        // "user1". Text without '=' creates no list.
                                                        iIndex = strAttendeeEmail.LastIndexOf("=");
                                                        if (iIndex != -1)
                                                        {
                                                            strAttendeeList = strAttendeeEmail.Substring(iIndex + 1);

                                                            m_arrAttendees = new ArrayList();
                                                            Attendee objAttendee = new Attendee();
                                                            objAttendee.Name = strAttendeeList;
                                                            m_arrAttendees.Add(objAttendee);
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                            finally
                                            {
                                                arrAttList = null;
                                                strAttendeeList = null;
                                                strAttendeeEmail = null;
                                                bytData = null;
                                            }
                                        }; break;

                                    case "N8048": //Recurrences
                                        {
                                            try
                                            {
                                                m_oCalendar.RecurrenceState = colVal[0].ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "N8047": //Recurrences
                                        {
                                            try
                                            {
                                                m_oCalendar.RecurrenceState = colVal[0].ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;

                                    case "Q6748":
                                        {
                                            strFolderId = colVal[0].ToString();
                                        }; break;

                                    case "S1a":
                                        {
                                            strType = colVal[0].ToString();
                                            m_oCalendar.MessageClass = strType;
                                        }; break;
                                    case "S1000":
                                        {
                                            if (colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                byte[] bytData = (byte[])colVal[0];
                                                if (bytData != null)
                                                    m_oCalendar.Body = System.BitConverter.ToString(bytData).Replace("-", "");
                                            }
                                            else
                                            {
                                                m_oCalendar.Body = colVal[0].ToString();
                                            }
                                        }; break;
                                    case "Se1d": //Applicable for Outlook 2007
                                        {
                                            m_oCalendar.Subject = colVal[0].ToString();
                                        }; break;
                                    //Applicable for Outlook 2003
                                    case "S70":
                                        {
                                            m_oCalendar.Subject = colVal[0].ToString();
                                            if (IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                            {
                                            }
                                            else
                                            {
                                                m_oCalendar.Subject = ConvertAssciStringFromUnicode(colVal[0].ToString());
                                            }
                                        }; break;

                                    case "S8004":
                                        {
                                            m_oCalendar.Location = colVal[0].ToString();
                                        }; break;
                                    case "S8048":
                                        {
                                            m_oCalendar.Location = colVal[0].ToString();
                                        }; break;
                                    case "S8068":
                                        {
                                            m_oCalendar.SenderEmailAddress = colVal[0].ToString();
                                        }; break;
                                    case "S8186":
                                        {
                                            //Getting Value for  "AllAttendees";
                                            AllAttendees = colVal[0].ToString();
                                        }; break;
                                    case "S8042":
                                        {
                                            try
                                            {
                                                RecurrencePattern = colVal[0].ToString();
                                                m_oCalendar.RecurrenceString = colVal[0].ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "S8051":
                                        {
                                            try
                                            {
                                                m_oCalendar.TimeZone = colVal[0].ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;

                                    case "T803d":
                                        {
                                            try
                                            {
                                                // Fills Start only while it is unset, so the first
                                                // parseable column enumerated among T803d, T8032,
                                                // T3007, T800b and T60 wins.
                                                if (System.DateTime.MinValue == m_oCalendar.Start)
                                                {
                                                    long temp = Convert.ToInt64(colVal[0].ToString());
                                                    m_oCalendar.Start = DateTime.FromFileTime(temp);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T803e":
                                        {
                                            try
                                            {
                                                // Fills End only while it is unset, so the first
                                                // parseable column enumerated among T803e, T808a,
                                                // T3008 and T61 wins.
                                                if (System.DateTime.MinValue == m_oCalendar.End)
                                                {
                                                    long temp = Convert.ToInt64(colVal[0].ToString());
                                                    m_oCalendar.End = DateTime.FromFileTime(temp);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T6709"://SentOn
                                        {
                                            try
                                            {
                                                // Fills SentOn only while it is unset, so the first
                                                // parseable of T6709 and T39 wins.
                                                if (System.DateTime.MinValue == m_oCalendar.SentOn)
                                                {
                                                    long temp = Convert.ToInt64(colVal[0].ToString());
                                                    m_oCalendar.SentOn = DateTime.FromFileTime(temp);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T39":
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.SentOn)
                                                {
                                                    long temp = Convert.ToInt64(colVal[0].ToString());
                                                    m_oCalendar.SentOn = DateTime.FromFileTime(temp);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;

                                    case "T8032":
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.Start)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.Start = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T808a":
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.End)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.End = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T8040":
                                        {
                                            try
                                            {
                                                // Fills ClipStart only while it is unset; for public
                                                // folder scans, T803b can overwrite it.
                                                if (System.DateTime.MinValue == m_oCalendar.ClipStart)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.ClipStart = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T8041":
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.ClipEnd)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.ClipEnd = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;

                                    case "T3007":
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.Start)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.Start = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T3008": //EndTime
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.End)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.End = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;

                                    case "T800b":
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.Start)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.Start = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;

                                    case "T803b":
                                        {
                                            try
                                            {
                                                // For public folder scans this overwrites ClipStart
                                                // regardless of T8040.
                                                if (m_appVariables.isPublicFolderScan)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.ClipStart = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T803c": //EndTime
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.End)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.ClipEnd = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;

                                    case "T60":
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.Start)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.Start = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                    ObjectHolder.m_objLogFile.Info("Value set 1");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                    case "T61":
                                        {
                                            try
                                            {
                                                if (System.DateTime.MinValue == m_oCalendar.End)
                                                {
                                                    String strTemp = null;
                                                    strTemp = colVal[0].ToString();
                                                    m_oCalendar.End = DateTime.FromFileTime(long.Parse(strTemp));
                                                    strTemp = null;
                                                    ObjectHolder.m_objLogFile.Info("Value set 2");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                ObjectHolder.m_objLogFile.Info(ex.Message);
                                                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }; break;
                                }//switch keys of dictionary.
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                } // foreach keys of dictionary

                if (m_oCalendar != null)
                {
                    // Same date repair as in SetMessageTableFields_2003.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.Start = m_oCalendar.End;
                    }
                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue)
                {
                    if (m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                if (!string.IsNullOrEmpty(m_oCalendar.RTFBody))
                {
                    m_oCalendar.BodyFormat = 3;
                }
                else if (!string.IsNullOrEmpty(m_oCalendar.HTMLBody))
                {
                    m_oCalendar.BodyFormat = 2;
                }
                else if (!string.IsNullOrEmpty(m_oCalendar.Body))
                {
                    m_oCalendar.BodyFormat = 1;
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return bReturn;
        }

        /// <summary>
        /// Adds this appointment's summary row to the table kept for its folder id in
        /// hshFidDatatableMap, creating the table on first use. A null folder id adds nothing and
        /// returns false. A new table is stored only after its columns and row were added without
        /// error.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            bool bRetrun = false;
            DataTable tableFolders = null;
            try
            {
                if (this.strFolderId != null)
                {
                    if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                    {
                        tableFolders = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];

                        bRetrun = SetDatatableValues(ref tableFolders);
                        if (bRetrun)
                        {
                            m_appVariables.hshFidDatatableMap[strFolderId] = tableFolders;
                        }
                    }
                    else
                    {
                        tableFolders = new DataTable();
                        bRetrun = InitializeDatatable(ref tableFolders);
                        if (bRetrun)
                        {

                            bRetrun = SetDatatableValues(ref tableFolders);
                        }
                        if (bRetrun)
                        {
                            // Add datatable to hash.
                            m_appVariables.hshFidDatatableMap[strFolderId] = tableFolders;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return bRetrun;
        }

        /// <summary>
        /// The column names must match the keys used in SetDatatableValues. The columns get no
        /// type, so DataTable stores them as strings and converts Start and End when they are
        /// assigned.
        /// </summary>
        internal bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool bRetVal = false;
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

                bRetVal = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bRetVal;
        }

        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool bRetVal = false;
            try
            {
                // A null type throws here and makes the method return false, so no row is added.
                // Embedded NULs are removed before matching.
                strType = strType.Replace("\0", "");

                // Apart from the IPM.Configuration containment test, the type must match exactly
                // after trimming, so a subclass such as IPM.Appointment.X gets no row. A skipped
                // type still returns true, so a new folder table can be stored with no rows.
                if (strType.Trim() == "IPM.Calendar" ||
                    strType.Trim() == "IPM.Appointment" ||
                    strType.Trim() == "IPM.Configuration.Calendar" ||
                    strType.Contains("IPM.Configuration"))
                {
                    DataRow drowFldrItm = p_dtabFolderItems.NewRow();

                    drowFldrItm["Subject"] = m_oCalendar.Subject;
                    if (strDate != null)
                    {
                        drowFldrItm["Date"] = strDate;
                    }
                    drowFldrItm["Type"] = strType;
                    drowFldrItm["Folder Id"] = m_strFolderId;
                    drowFldrItm["Id"] = strAppointmentId;
                    drowFldrItm["Start Time"] = m_oCalendar.Start;
                    drowFldrItm["End Time"] = m_oCalendar.End;

                    drowFldrItm["RequiredAttendees"] = m_oCalendar.RequiredAttendees;
                    drowFldrItm["OptionalAttendees"] = m_oCalendar.OptionalAttendees;
                    drowFldrItm["Resources"] = m_oCalendar.Resources;
                    p_dtabFolderItems.Rows.Add(drowFldrItm);
                }
                bRetVal = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return bRetVal;
        }

        /// <summary>
        /// Overlays values from the folder's view table row onto the decoded item. Call it after a
        /// SetMessageTableFields_* variant has created m_oCalendar; otherwise the null item throws
        /// and the catch logs it. When m_formatVersion is EXCHANGE2010 the dates are left alone.
        /// Dates are taken only when strictly between DateTime.MinValue and DateTime.MaxValue, so
        /// both bounds count as missing. The start value also becomes ClipStart, and the end value
        /// ClipEnd. Text values replace decoded ones only when non-empty.
        /// </summary>
        internal void SetPropertiesFromViewTable(ViewTableCalendarProperties p_Row)
        {
            try
            {
                if (m_appVariables.m_formatVersion != (int)FormatVersion.EXCHANGE2010)
                {
                    //PidTagStartDate
                    if (System.DateTime.MinValue < p_Row.StartTime && p_Row.StartTime < System.DateTime.MaxValue)
                    {
                        m_oCalendar.Start = p_Row.StartTime;
                    }

                    //PidTagClipStart
                    if (System.DateTime.MinValue < p_Row.StartTime && p_Row.StartTime < System.DateTime.MaxValue)
                    {
                        m_oCalendar.ClipStart = p_Row.StartTime;
                    }

                    //PidTagEndDate
                    if (System.DateTime.MinValue < p_Row.EndTime && p_Row.EndTime < System.DateTime.MaxValue)
                    {
                        m_oCalendar.End = p_Row.EndTime;
                    }

                    // PidTagClipEnd
                    if (System.DateTime.MinValue < p_Row.EndTime && p_Row.EndTime < System.DateTime.MaxValue)
                    {
                        m_oCalendar.ClipEnd = p_Row.EndTime;
                    }
                }

                // PidTagNormalizedSubject
                if (!string.IsNullOrEmpty(p_Row.Subject))
                {
                    m_oCalendar.Subject = p_Row.Subject;
                }
                // PidTagDisplayTo
                if (!string.IsNullOrEmpty(p_Row.RequiredAttendees))
                {
                    m_oCalendar.RequiredAttendees = p_Row.RequiredAttendees;
                }
                // PidTagDisplayCc
                if (!string.IsNullOrEmpty(p_Row.OptionalAttendees))
                {
                    m_oCalendar.OptionalAttendees = p_Row.OptionalAttendees;
                }
                // PidTagDisplayBcc
                if (!string.IsNullOrEmpty(p_Row.Resources))
                {
                    m_oCalendar.Resources = p_Row.Resources;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills a new appointment from a row of the newer format. The code page and body type
        /// columns are read first, then PropertyBlob and OffPagePropertyBlob, then the plain
        /// columns, which can overwrite values taken from the blobs. Returns false only if an
        /// exception escapes the per-column handling.
        /// </summary>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            bool bReturn = false;
            AppointmentID appointmentId = new AppointmentID();
            FolderID folderId = new FolderID();
            // 1252 is the default for both code pages when the row has no CodePage value or it
            // does not parse.
            int PidTagInternetCodepage = 1252;
            int PidTagMessageCodepage = 1252;
            int ibodyType = 3;
            byte[] bytData = null;
            try
            {
                m_oCalendar = new AppointmentItem();
                m_oCalendar.m_objIPMClassType = IPMClassType.Appointment;
                ArrayList colVal = null;
                if (p_dictColVal.ContainsKey("CodePage"))
                {
                    colVal = p_dictColVal["CodePage"];
                }
                if (colVal != null)
                {
                    try
                    {
                        PidTagInternetCodepage = Convert.ToInt32(colVal[0].ToString());
                    }
                    catch (Exception)
                    {
                        PidTagInternetCodepage = 1252;
                    }
                    m_oCalendar.InternetCodepage = PidTagInternetCodepage;
                    // The message code page starts as the internet code page and is later replaced
                    // by the code page PropertyBlob reports. It selects the encoding for the body
                    // columns.
                    PidTagMessageCodepage = PidTagInternetCodepage;
                }

                if (p_dictColVal.ContainsKey("BodyType"))
                {
                    colVal = p_dictColVal["BodyType"];
                }
                if (colVal != null)
                {
                    try
                    {
                        ibodyType = Convert.ToInt32(colVal[0].ToString());
                        // Values above 3 are clamped to 3. The format chosen here decides where
                        // the body columns below are stored.
                        if (ibodyType > 3)
                            ibodyType = 3;
                    }
                    catch (Exception)
                    {
                        ibodyType = 3;
                    }
                    m_oCalendar.BodyFormat = ibodyType;
                }

                // Get the properties. Pidtag Internet code page and Sent On.
                // Column is PropertyBlob
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    // The ToString of a byte[] is "System.Byte[]", so byte arrays are cast and any
                    // other value is read as hex text. Byte 5 then picks the parser: 0x04 selects
                    // SetProperties_2016, anything else SetProperties_2013. A blob shorter than 6
                    // bytes throws on that check, and the outer catch returns false without
                    // reading any column.
                    colVal = p_dictColVal["PropertyBlob"];
                    if (colVal[0] != null)
                    {
                        if (colVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            bytData = (byte[])colVal[0];
                        }
                        else
                        {
                            bytData = m_appVariables.m_objHelper.HexStringToByteArray(colVal[0].ToString());
                        }
                    }
                    //sent on values are stored in hex format. So need to decompress. Before calling this function
                    // we verify for magic header but not for the compression value. Hence submitting for extraction
                    // and see if sent on 
                    if (bytData != null && bytData[5] == 0x04)
                    {
                        this.SetProperties_2016(ref bytData, p_strMailBoxID, out PidTagMessageCodepage);
                    }
                    else if (bytData != null)
                    {
                        this.SetProperties_2013(ref bytData, p_strMailBoxID, out PidTagMessageCodepage);
                    }
                }

                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    colVal = p_dictColVal["OffPagePropertyBlob"];
                    if (colVal[0] != null)
                    {
                        if (colVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            bytData = (byte[])colVal[0];
                        }
                        else
                        {
                            bytData = m_appVariables.m_objHelper.HexStringToByteArray(colVal[0].ToString());
                        }
                    }
                    // The off-page blob's code page is discarded; only PropertyBlob's code page
                    // affects body decoding.
                    int intTemp = 0;
                    //sent on values are stored in hex format. So need to decompress. Before calling this function
                    // we verify for magic header but not for the compression value. Hence submitting for extraction
                    // and see if sent on 
                    if (bytData != null && bytData[5] == 0x04)
                    {
                        this.SetProperties_2016(ref bytData, p_strMailBoxID, out intTemp);
                    }
                    else if (bytData != null)
                    {
                        this.SetProperties_2013(ref bytData, p_strMailBoxID, out intTemp);
                    }
                }
                ibodyType = m_oCalendar.BodyFormat;
                foreach (string columnName in p_dictColVal.Keys)
                {
                    ArrayList columnValue = p_dictColVal[columnName];

                    try
                    {
                        // Null values, the text "NULL" and empty values are skipped, so they never
                        // overwrite results from the blobs.
                        if (columnValue != null && columnValue.Count > 0 && columnValue[0] != null &&
                            columnValue[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(columnValue[0].ToString()))
                        {
                            switch (columnName)
                            {
                                case "DateSent":
                                    {
                                        // DateTime.Parse uses the current culture. Unparseable
                                        // text is logged and the column skipped.
                                        m_oCalendar.SentOn = DateTime.Parse(columnValue[0].ToString());
                                    } break;
                                case "CreationTime":
                                    {
                                        m_oCalendar.CreationTime = DateTime.Parse(columnValue[0].ToString());
                                    } break;

                                case "DateReceived":
                                    {
                                        m_oCalendar.ReceivedTime = DateTime.Parse(columnValue[0].ToString());
                                    } break;

                                case "DateCreated":
                                    {
                                        m_oCalendar.CreationTime = DateTime.Parse(columnValue[0].ToString());
                                    } break;

                                case "LastModificationTime":
                                    {
                                        m_oCalendar.LastModificationTime = DateTime.Parse(columnValue[0].ToString());
                                    } break;

                                case "IsRead":
                                    {
                                        // Only "true", in any case, marks the item read; anything
                                        // else leaves it unread.
                                        if (columnValue[0].ToString().ToLower().Equals("true"))
                                        {
                                            m_oCalendar.UnRead = false;
                                        }
                                        else
                                        {
                                            m_oCalendar.UnRead = true;
                                        }
                                    } break;

                                case "MessageId":
                                    {
                                        // The column value is not used. The id comes from
                                        // m_messageID, which must be assigned before this call.
                                        appointmentId.strCalendarID = m_messageID;
                                    } break;
                                case "FolderId":
                                    {
                                        folderId.m_strFolderID = columnValue[0].ToString();
                                        appointmentId.m_objFolderID = folderId;
                                    } break;
                                case "Size":
                                    {
                                        m_oCalendar.Size = int.Parse(columnValue[0].ToString());
                                    } break;

                                case "Importance":
                                    {
                                        // Taken as stored, without the +1 shift that the older
                                        // variants apply.
                                        m_oCalendar.Importance = int.Parse(columnValue[0].ToString());
                                    } break;
                                case "MessageClass":
                                    {
                                        m_oCalendar.MessageClass = columnValue[0].ToString();
                                    } break;

                                case "Content":
                                case "NativeBody":
                                    {
                                        string temp = "";
                                        bytData = null;

                                        if (columnValue[0] != null)
                                        {
                                            if (columnValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                bytData = (byte[])columnValue[0];
                                            }
                                            else
                                            {
                                                bytData = m_appVariables.m_objHelper.HexStringToByteArray(columnValue[0].ToString());
                                            }
                                        }
                                        if (bytData != null)
                                        {
                                            // Bodies are decoded in this order: LZFu-compressed
                                            // data first; then data whose first byte is 0x18,
                                            // which is decompressed and decoded in the code page;
                                            // otherwise the bytes are decoded as text.
                                            if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(bytData))
                                            {
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(bytData, PidTagMessageCodepage, out temp);
                                            }
                                            else if (bytData[0] == 0x18)
                                            {
                                                byte[] objByte = null;
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref bytData, out objByte);
                                                if (objByte != null)
                                                {
                                                    temp = Encoding.GetEncoding(PidTagMessageCodepage).GetString(objByte);
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    Encoding objEncoding = Encoding.GetEncoding(PidTagMessageCodepage);
                                                    // The helper's UTF-16 test takes precedence over the
                                                    // code page. Code page 65001 decodes as UTF-8. An
                                                    // unknown code page makes GetEncoding throw, and the
                                                    // catch falls back to UTF-8.
                                                    if (m_appVariables.m_objHelper.IsUnicode(ref bytData))
                                                    {
                                                        temp = new UnicodeEncoding().GetString(bytData);
                                                    }
                                                    else if (objEncoding.CodePage == 65001)
                                                    {
                                                        temp = Encoding.UTF8.GetString(bytData);
                                                    }
                                                    else
                                                    {
                                                        temp = objEncoding.GetString(bytData);
                                                    }

                                                }
                                                catch (Exception)
                                                {
                                                    temp = Encoding.UTF8.GetString(bytData);
                                                }
                                            }
                                        }

                                        // The body is routed by the BodyFormat held before the
                                        // loop. Content and NativeBody both come through here,
                                        // so the one enumerated last wins, and a format updated
                                        // by the first does not change how the second is routed.
                                        switch (ibodyType)
                                        {
                                            case 0: // - Unknown
                                            {
                                                // With an unknown format, text containing "{\rtf" in
                                                // any case is stored as RTF, and everything else as
                                                // HTML.
                                                if (temp.ToUpper().Contains("{\\RTF"))
                                                {
                                                    m_oCalendar.RTFBody = temp;
                                                    m_oCalendar.BodyFormat = 3;//RTF
                                                }
                                                else
                                                {
                                                    m_oCalendar.HTMLBody = temp;
                                                    m_oCalendar.BodyFormat = 2;//HTML
                                                }
                                            } break;
                                            case 1://Plain text
                                            {
                                                // Plain text is wrapped in a pre element and stored
                                                // as HTML, and the format becomes 2.
                                                temp = "<pre>" + temp + "</pre>";

                                                m_oCalendar.HTMLBody = temp;
                                                m_oCalendar.BodyFormat = 2;//HTML
                                            } break;
                                            case 2: // HTML
                                            {
                                                m_oCalendar.RTFBody = temp;
                                                m_oCalendar.BodyFormat = 3;//RTF
                                            } break;
                                            // Format 3 and any other value are sniffed for "{\rtf"
                                            // in the same way as format 0.
                                            default:
                                            {
                                                if (temp.ToUpper().Contains("{\\RTF"))
                                                {
                                                    m_oCalendar.RTFBody = temp;
                                                    m_oCalendar.BodyFormat = 3;//RTF
                                                }
                                                else
                                                {
                                                    m_oCalendar.HTMLBody = temp;
                                                    m_oCalendar.BodyFormat = 2;//HTML
                                                }
                                            } break;
                                        }
                                    } break;

                                case "SubobjectsBlob":
                                    {
                                        ArrayList arrAttachmentId = null;
                                        String[] strAttachmentArray = null;
                                        TORTEZA.DalvoNix.Attachment attachment = null;

                                        try
                                        {
                                            arrAttachmentId = p_dictColVal["SubobjectsBlob"];
                                            if (arrAttachmentId[0] != null)
                                            {
                                                String temp = string.Empty;
                                                if (arrAttachmentId[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    temp = System.BitConverter.ToString((byte[])arrAttachmentId[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    temp = arrAttachmentId[0].ToString();
                                                }

                                                strAttachmentArray = null;

                                                if (!string.IsNullOrEmpty(temp))
                                                {
                                                    //No need to check the values and initilize the array, it is build in the function
                                                    EdbAttachment.GetAttachmentIds_2013(temp, out strAttachmentArray, this.m_appVariables);
                                                }

                                                if (strAttachmentArray != null)
                                                {
                                                    m_oCalendar.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int lzCounter = 0; lzCounter < strAttachmentArray.Length; lzCounter++)
                                                    {
                                                        attachment = null;
                                                        // Attachments live in a table per mailbox; for
                                                        // example, mailbox id 101 reads table
                                                        // "Attachment_101".
                                                        string strTempTable = "Attachment_" + p_strMailBoxID;
                                                        EdbAttachment.GetAttachment_2013(strAttachmentArray[lzCounter], p_strMailBoxID, false,
                                                            strTempTable, out attachment, m_appVariables);
                                                        if (attachment != null)
                                                        {
                                                            // Attachment data with no extension that passes the
                                                            // OLE signature check gets a ".ole" suffix on both
                                                            // its name and its extension.
                                                            if (attachment.AsArray != null && string.IsNullOrEmpty(attachment.Extension) &&
                                                                m_appVariables.m_objHelper.CheckIfOLEFile(attachment.AsArray))
                                                            {
                                                                attachment.Extension = ".ole";
                                                                attachment.FileName = attachment.FileName + ".ole";
                                                            }
                                                            // An attachment with no data, name, extension or
                                                            // size that is not embedded is dropped. Such entries
                                                            // get neither an attachment nor an offset record.
                                                            bool bIsFinished = false;
                                                            if (attachment.AsArray == null && string.IsNullOrEmpty(attachment.FileName) &&
                                                                string.IsNullOrEmpty(attachment.Extension) && attachment.FileSize == 0 && !attachment.IsEmbeded)
                                                            {
                                                                bIsFinished = true;
                                                            }
                                                            if (!bIsFinished)
                                                            {
                                                                attachment.Attachment_ID = new AttachmentID(String.Empty, //GroupWise-Message Id
                                                                    String.Empty, //GroupWise-User Id
                                                                    String.Empty, //GroupWise-Post Office
                                                                    String.Empty, //GroupWise-Archive Name
                                                                    strAttachmentArray[lzCounter]); //Attachment Id

                                                                m_oCalendar.Attachments.Add(attachment);

                                                                // Offsets are added together with attachments, so
                                                                // m_attachOffsetList stays index-aligned with
                                                                // m_oCalendar.Attachments.
                                                                AttachmentOffset obj = new AttachmentOffset(strTempTable, strAttachmentArray[lzCounter],
                                                                    m_messageID, attachment.FileName);
                                                                m_attachOffsetList.Add(obj);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }//end if 
                                            }//end null check
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Error(ex.Message);
                                            ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            arrAttachmentId = null;
                                            strAttachmentArray = null;
                                            attachment = null;
                                        }
                                    } break;

                                case "RecipientList":
                                    {
                                        try
                                        {
                                            string strTo = null;
                                            string strCC = null;
                                            string strBCC = null;
                                            string strDataRecipient = null;

                                            if (columnValue[0] != null)
                                            {
                                                if (columnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    strDataRecipient = System.BitConverter.ToString((byte[])columnValue[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    strDataRecipient = columnValue[0].ToString();
                                                }
                                            }

                                            if (strDataRecipient != null)
                                            {
                                                EdbRecipient.GetRecepients(strDataRecipient, ref strTo, ref strCC, ref strBCC, m_appVariables);
                                            }

                                            // To, CC and BCC are assigned even when empty or null,
                                            // replacing any earlier values.
                                            m_oCalendar.To = strTo;
                                            if (!string.IsNullOrEmpty(strTo))
                                            {
                                                // Split the multiple recipients with semicolon and add to the Recipients collection.
                                                string[] strRecepnts = strTo.Split(';');
                                                // Split keeps empty pieces; for example, "A;B;"
                                                // gives three entries, the last one empty. An empty
                                                // To leaves Recipients as it was.
                                                m_oCalendar.Recipients = new ArrayList();
                                                foreach (string strVal in strRecepnts)
                                                {
                                                    m_oCalendar.Recipients.Add(strVal);
                                                }
                                            }
                                            m_oCalendar.CC = strCC;
                                            m_oCalendar.BCC = strBCC;
                                            strDataRecipient = null;
                                            strTo = null;
                                            strCC = null;
                                            strBCC = null;

                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    } break;

                                case "SubjectPrefix":
                                    {
                                        // The prefix, with NULs removed, goes in front of the
                                        // subject as it stands when this column is enumerated; for
                                        // example, "RE:" and "Plan" give "RE: Plan". Subjects from
                                        // the blobs are already in place at this point. A null
                                        // subject gives "RE: ".
                                        m_oCalendar.Subject = columnValue[0].ToString().Replace("\0", string.Empty) + " " + m_oCalendar.Subject;
                                    } break;

                                case "Sensitivity":
                                    {
                                        // Only the value 2 is acted on; other values leave the
                                        // defaults.
                                        if (int.Parse(columnValue[0].ToString()) == 2) // private
                                        {
                                            m_oCalendar.IsPrivate = true;
                                            m_oCalendar.Sensitivity = 2;
                                        }
                                    } break;
                            } //switch
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }

                // Carries the folder id and message id gathered in the loop. Either part stays
                // empty when its column was absent.
                m_oCalendar.Appointment_ID = appointmentId;

                if (m_oCalendar != null)
                {
                    // Same date repair as in SetMessageTableFields_2003.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.Start = m_oCalendar.End;
                    }
                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue)
                {
                    if (m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }

                bReturn = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return bReturn;
        }

        /// <summary>
        /// Decodes the fixed-width property blob. After 6 header bytes comes a UInt16 count, then
        /// 8-byte entries of UInt16 type, UInt16 id and UInt32 value. For integer types the value
        /// is inline; for dates and strings it is an offset into p_btData. Always returns false.
        /// p_PidTagInternetCodepage returns the code page found in the blob, or the item's code
        /// page on entry.
        /// </summary>
        internal bool SetProperties_2013(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool bReturn = false;
            MemoryStream memStrm = new MemoryStream(p_btData);
            BinaryReader binRead = new BinaryReader(memStrm);
            UInt16 ushProperties = 0;
            UInt32 uintPropertyValue = 0;
            UInt16 usPropertyId = 0;
            UInt16 usPropertyType = 0;
            UInt16 usRecordLoc = 0;
            UInt32 lPubtType = 0;
            UInt64 longTemp = 0;
            DateTime dtPSTTime = DateTime.MinValue;
            Recurrence objReccur = new Recurrence();
            SysReader2CommanMethods readObj = null;
            Weekly objWeekly = new Weekly();
            Daily objDaily = new Daily();
            Yearly objYearly = new Yearly();
            string strTemp = "";
            byte[] bytTemp = null;
            // Set before anything can fail, so the out value is defined on every path.
            p_PidTagInternetCodepage = this.m_oCalendar.InternetCodepage;
            try
            {
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {

                    memStrm.Position += 0x06;
                    ushProperties = binRead.ReadUInt16();
                    // Stops after the counted entries or when fewer than 8 bytes remain. Example:
                    // a count of 3 uses bytes 8 to 31.
                    while (ushProperties > 0 && binRead.BaseStream.Length - binRead.BaseStream.Position >= 8)
                    {
                        try
                        {
                            usPropertyType = binRead.ReadUInt16();
                            usPropertyId = binRead.ReadUInt16();
                            uintPropertyValue = binRead.ReadUInt32();

                            // strTemp, lPubtType and dtPSTTime are not reset per entry. An entry
                            // whose type does not set one of them sees the value left by an
                            // earlier entry, and the switch below reads them whatever the type.
                            if (usPropertyType == 0x1818 || usPropertyType == 0x0808)
                            {
                                lPubtType = uintPropertyValue;
                            }
                            else if (usPropertyType == 0xC8C8)
                            {
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref uintPropertyValue, out strTemp);
                            }
                            else if (usPropertyType == 0x3838)
                            {
                                // Dates are stored out of line, and the FILETIME starts one byte
                                // past the offset. The read position is restored afterwards so the
                                // next entry follows on. An invalid FILETIME leaves
                                // DateTime.MinValue.
                                usRecordLoc = (UInt16)binRead.BaseStream.Position;
                                dtPSTTime = DateTime.MinValue;
                                binRead.BaseStream.Position = (int)uintPropertyValue + 1;
                                if (binRead.BaseStream.Length - binRead.BaseStream.Position >= 8)
                                {
                                    longTemp = binRead.ReadUInt64();
                                    try
                                    {
                                        dtPSTTime = DateTime.FromFileTime((long)longTemp);
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                                binRead.BaseStream.Position = usRecordLoc;
                            }
                            //PT_UNICODE_BYTE[ASCII in Exch]
                            else if (usPropertyType == 0x4848)
                            {
                                // Strings are decoded with the item's current code page, which a
                                // 0x3FDE entry can change partway through the blob.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref uintPropertyValue, m_oCalendar.InternetCodepage, out strTemp);
                            }
                            //PT_STRING8
                            else if (usPropertyType == 0x5050)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref uintPropertyValue, m_oCalendar.InternetCodepage, out strTemp);
                            }

                            // Same per-mailbox id remapping as in SetProperties_2016.
                            if (objMailbox.m_extendedPropertyNameMapping != null && objMailbox.m_extendedPropertyNameMapping.ContainsKey(usPropertyId.ToString()))
                            {
                                try
                                {
                                    string tempString = objMailbox.m_extendedPropertyNameMapping[usPropertyId.ToString()] as string;
                                    if (!string.IsNullOrEmpty(tempString))
                                    {
                                        usPropertyId = Convert.ToUInt16(tempString);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }

                            switch (usPropertyId)
                            {
                                case 0x8216: //AppointmentRecur
                                    {
                                        bytTemp = null;
                                        try
                                        {
                                            // Stored as hex of the UTF-16LE bytes, as in
                                            // SetProperties_2016.
                                            strTemp = System.BitConverter.ToString(Encoding.Unicode.GetBytes(strTemp)).Replace("-", "");
                                            m_oCalendar.RecurrenceState = strTemp;
                                            m_oCalendar.IsRecurring = true;
                                        }
                                        catch
                                        {
                                        }
                                    };
                                    break;
                                case 0x8234: //AppointmentTimezone
                                    {
                                        m_oCalendar.TimeZone = strTemp;
                                    };
                                    break;
                                case 0x825E: //TimeZoneStruct
                                    {
                                        bytTemp = null;

                                        uintPropertyValue = BitConverter.ToUInt32(p_btData, (int)binRead.BaseStream.Position - 4);
                                        this.m_appVariables.m_objHelper.ReadRecord(p_btData, ref uintPropertyValue,  out bytTemp);
                                        if (bytTemp != null)
                                        {
                                            // The start and end time zone records are kept as hex
                                            // text of their raw bytes.
                                            m_oCalendar.StartTimeZone = System.BitConverter.ToString(bytTemp).Replace("-", "");
                                        }
                                    }
                                    break;
                                case 0x825F: //TimeZoneStruct
                                    {
                                        bytTemp = null;
                                        uintPropertyValue = BitConverter.ToUInt32(p_btData, (int)binRead.BaseStream.Position - 4);
                                        this.m_appVariables.m_objHelper.ReadRecord(p_btData, ref uintPropertyValue, out bytTemp);
                                        if (bytTemp != null)
                                        {
                                            m_oCalendar.EndTimeZone = System.BitConverter.ToString(bytTemp).Replace("-", "");
                                        }
                                    }
                                    break;
                                case 0x8066: //TimeZone
                                    {
                                        m_oCalendar.TimeZone = strTemp;
                                    }
                                    break;
                                case 0x8081: //SentOn
                                    {
                                        m_oCalendar.SentOn = dtPSTTime;
                                    }
                                    break;
                                case 0x8231:
                                    {
                                        objReccur.RecurreneType = lPubtType.ToString();
                                        // Any value is stored as the recurrence type, including 0
                                        // and values above 4. Only a nonzero value marks the item
                                        // recurring.
                                        m_oCalendar.RecurrenceType = (int)lPubtType;
                                        switch (lPubtType)
                                        {
                                            case 1: //daily
                                                objReccur.RecurrencePattern = RecType.DAILY;
                                                break;
                                            case 2: //weekly
                                                objReccur.RecurrencePattern = RecType.WEEKLY;
                                                break;
                                            case 3: //monthly
                                                objReccur.RecurrencePattern = RecType.MONTHLY;
                                                break;
                                            case 4: //yearly
                                                objReccur.RecurrencePattern = RecType.YEARLY;
                                                break;
                                            default:
                                                break;
                                        }
                                        if (lPubtType != 0)
                                        {
                                            m_oCalendar.IsRecurring = true;
                                        }
                                    }; break;
                                case 0x8021:
                                    {
                                        objReccur.RecurrenceStartDate = dtPSTTime;
                                        m_oCalendar.IsRecurring = true;
                                    }; break;
                                case 0x8075:
                                    {
                                        objReccur.RecurrenceEndDate = dtPSTTime;
                                        m_oCalendar.IsRecurring = true;
                                    }; break;

                                case 0x0037: //PidTagSubject
                                    {
                                        // The subject record is read again as UTF-8, whatever the
                                        // item's code page.
                                        uintPropertyValue = BitConverter.ToUInt32(p_btData, (int)binRead.BaseStream.Position - 4);
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, ref uintPropertyValue, Encoding.UTF8.CodePage, out strTemp);
                                        m_oCalendar.Subject = strTemp;
                                    }; break;
                                case 0x0E1D: //PidTagNormalizedSubject
                                    {
                                        // 0x0037 and 0x0070 overwrite the subject, while 0x0E1D
                                        // fills it only while it is empty, so the final subject
                                        // depends on entry order.
                                        if (String.IsNullOrEmpty(m_oCalendar.Subject))
                                        {
                                            m_oCalendar.Subject = strTemp;
                                        }
                                    }; break;
                                case 0x0070: // PidTagConversationTopic
                                    {
                                        m_oCalendar.Subject = strTemp;
                                    }; break;
                                case 0x0E02: //PidTagDisplayBcc
                                    {
                                        if (String.IsNullOrEmpty(m_oCalendar.Subject))//blank
                                        {
                                            m_oCalendar.Subject = strTemp;
                                        }
                                    }; break;
                                case 0x8208: //Location
                                    {
                                        m_oCalendar.Location = strTemp;
                                    }; break;
                                case 0x0063: //ResponseRequested
                                    {
                                        // In this layout, booleans are true only when the value is
                                        // 1.
                                        if (lPubtType == 0x00000001)
                                            m_oCalendar.ResponseRequested = true;
                                        else
                                            m_oCalendar.ResponseRequested = false;
                                    }; break;
                                case 0x0060: //PidTagStartDate
                                    {
                                        m_oCalendar.Start = dtPSTTime;
                                    } break;
                                case 0x0061: //PidTagEndDate
                                    {
                                        m_oCalendar.End = dtPSTTime;
                                    } break;
                                case 0x8235: // PidLidClipStart
                                    {
                                        m_oCalendar.ClipStart = dtPSTTime;
                                    } break;
                                case 0x8236: // PidLidClipEnd
                                    {
                                        m_oCalendar.ClipEnd = dtPSTTime;
                                    } break;
                                case 0x820E: // AppointmentEndWhole
                                    {
                                        if (m_oCalendar.ClipEnd == System.DateTime.MinValue)
                                        {
                                            m_oCalendar.ClipEnd = dtPSTTime;
                                        }
                                    } break;
                                case 0x0C1A: // PidTagSenderName
                                    {
                                        m_oCalendar.SenderName = strTemp;
                                    } break;
                                case 0x0C1E: // PidTagSenderAddrType
                                    {
                                        m_oCalendar.SenderEmailType = strTemp;
                                    } break;
                                case 0x0C1F: // PidTagSenderEmailAddress
                                    {
                                        m_oCalendar.SenderEmailAddress = strTemp;
                                    } break;
                                case 0x3FF8: // Organizer
                                    {
                                        m_oCalendar.Organizer = strTemp;
                                    } break;
                                case 0x823B: // AppointmentTo
                                    {
                                        m_oCalendar.RequiredAttendees = strTemp;
                                    } break;

                                case 0x4019:
                                    {
                                        m_oCalendar.Flags = (int)lPubtType;
                                    } break;
                                case 0x8002:
                                    {
                                        m_oCalendar.Categories = strTemp;
                                    } break;
                                // Either reminder entry marks the reminder as set, whatever its
                                // value.
                                case 0x8502: //PidLidReminderSignalTime 
                                    {
                                        m_oCalendar.ReminderTime = dtPSTTime;
                                        m_oCalendar.ReminderSet = true;
                                    } break;
                                case 0x8501: //reminder adavance
                                    {
                                        m_oCalendar.ReminderMinutesBeforeStart = (int)lPubtType;
                                        m_oCalendar.ReminderSet = true;
                                    } break;
                                case 0x8516: // CommonStart 
                                    {
                                        m_oCalendar.CommonStart = dtPSTTime;
                                    } break;
                                case 0x8517: // CommonEnd 
                                    {
                                        m_oCalendar.CommonEnd = dtPSTTime;
                                    } break;
                                case 0x8205: // BusyStatus
                                    {
                                        m_oCalendar.BusyStatus = (int)lPubtType;
                                    } break;
                                case 0x8217: // MeetingStatus 
                                    {
                                        m_oCalendar.MeetingStatus = (int)lPubtType;
                                    } break;
                                case 0x8218: // ResponseStatus 
                                    {
                                        m_oCalendar.ResponseStatus = (int)lPubtType;
                                    } break;
                                case 0x8213: // PidLidAppointmentDuration 
                                    {
                                        m_oCalendar.Duration = (int)lPubtType;
                                    } break;
                                case 0x8223: // PidLidRecurring 
                                    {
                                        if (lPubtType == 0x00000001)
                                            m_oCalendar.IsRecurring = true;
                                        else
                                            m_oCalendar.IsRecurring = false;
                                    } break;
                                case 0x8215: // PidLidAppointmentSubType 
                                    {
                                        if (lPubtType == 0x00000001)
                                            m_oCalendar.AllDayEvent = true;
                                        else
                                            m_oCalendar.AllDayEvent = false;
                                    } break;
                                // Strings read after this entry use the new code page; those
                                // already read keep the old one.
                                case 0x3FDE: // PidTagInternetCpid
                                    {
                                        p_PidTagInternetCodepage = (int)lPubtType;
                                        m_oCalendar.InternetCodepage = p_PidTagInternetCodepage;
                                    } break;
                                case 0x0E06: // PidTagMessageDeliveryTime 
                                    {
                                        // Fills the received and sent times only if no earlier
                                        // entry set them.
                                        if (DateTime.MinValue == m_oCalendar.ReceivedTime)
                                        {
                                            m_oCalendar.ReceivedTime = dtPSTTime;
                                        }
                                    } break;
                                case 0x0039: // PidTagClientSubmitTime 
                                    {
                                        if (DateTime.MinValue == m_oCalendar.SentOn)
                                        {
                                            m_oCalendar.SentOn = dtPSTTime;
                                        }
                                    } break;
                            } //switch

                            ushProperties -= 1;
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error("in loop");
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    } //while

                    readObj = new SysReader2CommanMethods();
                    if (m_oCalendar.RecurrenceState != null)
                    {
                        readObj.setRecuurence(this.m_oCalendar);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bReturn;
        }

        /// <summary>
        /// Decodes the compact property blob, the one whose byte 5 is 0x04. After 6 header bytes
        /// comes a UInt16 count, then that many 3-byte entries, each a type byte and a UInt16 id.
        /// The values follow back to back in table order. Always returns false.
        /// p_PidTagInternetCodepage returns the code page found in the blob, or the item's code
        /// page on entry.
        /// </summary>
        internal bool SetProperties_2016(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool bReturn = false;
            MemoryStream memStrm = new MemoryStream(p_btData);
            BinaryReader binRead = new BinaryReader(memStrm);
            UInt16 ushProperties = 0;
            UInt32 uintPropertyValue = 0;
            UInt16 usPropertyId = 0;
            int usPropertyType = 0;
            UInt32 usRecordLoc = 0;
            UInt64 longTemp = 0;
            DateTime dtPSTTime = DateTime.MinValue;
            Recurrence objReccur = new Recurrence();
            SysReader2CommanMethods readObj = null;
            Weekly objWeekly = new Weekly();
            Daily objDaily = new Daily();
            Yearly objYearly = new Yearly();
            string strTemp = "";
            string strSubject = string.Empty;
            Dictionary<UInt16, int> dictProp = new Dictionary<ushort, int>();
            // Set before anything can fail, so the out value is defined on every path.
            p_PidTagInternetCodepage = this.m_oCalendar.InternetCodepage;
            try
            {
                // A mailbox id not found in hshMailbox leaves the item untouched.
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {
                    memStrm.Position += 0x06;
                    ushProperties = binRead.ReadUInt16();
                    // Each table entry is 3 bytes. Example: a count of 4 fills bytes 8 to 19, and
                    // the first value starts at offset 20.
                    for (; ushProperties > 0; ushProperties--)
                    {
                        usPropertyType = binRead.ReadByte();
                        usPropertyId = binRead.ReadUInt16();
                        // A repeated id makes Add throw. The outer catch then abandons the whole
                        // blob, including the subject fallback and the recurrence step after the
                        // loop.
                        dictProp.Add(usPropertyId, usPropertyType);
                    }

                    try
                    {
                        // Values are consumed in sequence while the dictionary is enumerated, so
                        // the enumeration has to yield entries in the order they were added to
                        // match the table. One exception ends this loop and skips all remaining
                        // values, unlike the per-entry catch in SetProperties_2013.
                        foreach (KeyValuePair<UInt16, int> item in dictProp)
                        {
                            // strTemp and uintPropertyValue are reset per entry. dtPSTTime is not:
                            // it carries over from the last date entry when the current entry is
                            // not a date.
                            strTemp = "";
                            uintPropertyValue = 0;
                            usPropertyType = item.Value;
                            usPropertyId = item.Key;
                            // This is the start of this entry's value. The string readers take it
                            // by ref and return the position after the value.
                            usRecordLoc = (UInt16)binRead.BaseStream.Position;

                            // Types 8 and 32 begin with a tag byte. Tag 36 means 8 bytes follow.
                            // Tag 32 is followed by a second tag that is peeked without being
                            // consumed, and if that tag is 36 the 8 bytes are skipped. Any other
                            // tag is itself the value; for example, a lone 9 yields 9.
                            if (usPropertyType == 8 || usPropertyType == 32)
                            {
                                uintPropertyValue = (uint)binRead.ReadByte();
                                if (uintPropertyValue == 32)
                                {
                                    uintPropertyValue = (uint)binRead.ReadByte();
                                    binRead.BaseStream.Seek(binRead.BaseStream.Position - 1, SeekOrigin.Begin);

                                    if (uintPropertyValue == 36)
                                    {
                                        binRead.ReadBytes(8);
                                    }
                                }
                                else if (uintPropertyValue == 36)
                                {
                                    binRead.ReadBytes(8);
                                }
                            }
                            else if (usPropertyType == 16)
                            {
                                // Type 16 holds a plain UInt16 value.
                                uintPropertyValue = binRead.ReadUInt16();
                            }
                            else if (usPropertyType == 24)
                            {
                                // Type 24 starts with a width tag: 25 means a one-byte value, 26
                                // a UInt16, and 27 a 4-byte value that is skipped and leaves 0.
                                // Any other tag consumes nothing more.
                                uint temp = (UInt32)binRead.ReadByte();
                                if (temp == 25)
                                {
                                    uintPropertyValue = (uint)binRead.ReadByte();
                                }
                                else if (temp == 26)
                                {
                                    uintPropertyValue = binRead.ReadUInt16();
                                }
                                else if (temp == 27)
                                {
                                    binRead.ReadBytes(4);
                                }
                            }
                            else if (usPropertyType == 64)
                            {
                                // Type 64 starts with a tag: 178 skips 4 bytes, 64 skips 16, and
                                // any other tag skips 8. uintPropertyValue keeps the tag.
                                uintPropertyValue = binRead.ReadByte();
                                if (uintPropertyValue == 178)
                                {
                                    binRead.ReadBytes(4);
                                }
                                else if (uintPropertyValue == 64)
                                {

                                    binRead.ReadBytes(16);
                                }
                                else
                                {
                                    binRead.ReadBytes(8);
                                }
                            }
                            else if (usPropertyType == 0x38)
                            {
                                dtPSTTime = DateTime.MinValue;
                                // Date tag 56 means a full 8-byte FILETIME. Any other tag means a
                                // 4-byte count of minutes since 1601-01-01, which is treated as
                                // UTC and converted to local time. Example: 1440 minutes is
                                // 1601-01-02 00:00 UTC. A short or invalid value leaves dtPSTTime
                                // at DateTime.MinValue.
                                uintPropertyValue = binRead.ReadByte();
                                if (binRead.BaseStream.Length - binRead.BaseStream.Position >= 4)
                                {
                                    try
                                    {
                                        if (uintPropertyValue == 56)
                                        {
                                            longTemp = binRead.ReadUInt64();
                                            dtPSTTime = DateTime.FromFileTime((long)longTemp);
                                        }
                                        else
                                        {
                                            longTemp = binRead.ReadUInt32();
                                            DateTime dt = new DateTime(1601, 1, 1);
                                            dt = dt.AddMinutes((long)longTemp);
                                            dtPSTTime = dt.ToLocalTime();
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                            else if (usPropertyType == 0xC8)
                            {
                                // The string and multi-value readers advance usRecordLoc past the
                                // value, and reading continues from there.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref usRecordLoc, out strTemp);
                                binRead.BaseStream.Position = usRecordLoc;
                            }
                            else if (usPropertyType == 0x48)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref usRecordLoc, m_oCalendar.InternetCodepage, out strTemp);
                                binRead.BaseStream.Position = usRecordLoc;
                            }
                            //PT_STRING8
                            else if (usPropertyType == 0x50)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref usRecordLoc, m_oCalendar.InternetCodepage, out strTemp);

                                binRead.BaseStream.Position = usRecordLoc;
                            }
                            //PT_CLSID
                            else if (usPropertyType == 0x30)
                            {
                                // Type 0x30 advances one byte past the start of its value.
                                binRead.BaseStream.Position = usRecordLoc + 1;
                            }

                            // Named-property ids differ per mailbox. The mailbox map, keyed by the
                            // id as a decimal string, turns them into the ids the switch below
                            // expects. Example: raw id 0x8005 is looked up as "32773", and a
                            // mapped value of "33302" turns it into 0x8216. A non-numeric mapped
                            // value is ignored.
                            if (objMailbox.m_extendedPropertyNameMapping != null && objMailbox.m_extendedPropertyNameMapping.ContainsKey(usPropertyId.ToString()))
                            {
                                try
                                {
                                    string tempString = objMailbox.m_extendedPropertyNameMapping[usPropertyId.ToString()] as string;
                                    if (!string.IsNullOrEmpty(tempString))
                                    {
                                        usPropertyId = Convert.ToUInt16(tempString);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }

                            switch (usPropertyId)
                            {
                                case 0x8232: // RecurrencePattern
                                    {
                                        // Takes effect only when an entry read earlier has already
                                        // marked the item recurring, so the result depends on
                                        // entry order.
                                        if (m_oCalendar.IsRecurring)
                                        {
                                            m_oCalendar.RecurrenceString = strTemp;
                                        }
                                    } break;
                                case 0x8199:
                                    {
                                        // Fills the pattern only if nothing has set it yet.
                                        if (m_oCalendar.RecurrenceString == null)
                                        {
                                            m_oCalendar.RecurrenceString = strTemp;
                                        }
                                    }; break;
                                case 0x5D0A: //PidTagSenderEmailAddress for 2016 version
                                    {
                                        m_oCalendar.SenderEmailAddress = strTemp;
                                    } break;
                                case 0x8216: //AppointmentRecur
                                    {
                                        try
                                        {
                                            // The recurrence state is kept as hex of the string's
                                            // UTF-16LE bytes; for example, "AB" becomes
                                            // "41004200".
                                            strTemp = System.BitConverter.ToString(Encoding.Unicode.GetBytes(strTemp)).Replace("-", "");
                                            m_oCalendar.RecurrenceState = strTemp;
                                            m_oCalendar.IsRecurring = true;
                                        }
                                        catch
                                        {
                                        }
                                    };
                                    break;
                                case 0x8234: //AppointmentTimezone
                                    {
                                        m_oCalendar.TimeZone = strTemp;
                                    };
                                    break;
                                case 0x825E: //StartTimeZone
                                    {
                                        m_oCalendar.StartTimeZone = processTimeZone(strTemp);
                                    }
                                    break;
                                case 0x825F: //EndTimeZone
                                    {
                                        m_oCalendar.EndTimeZone = processTimeZone(strTemp);
                                    }
                                    break;
                                case 0x8066: //TimeZone
                                    {
                                        m_oCalendar.TimeZone = strTemp;
                                    }
                                    break;
                                case 0x8081: //SentOn
                                    {
                                        m_oCalendar.SentOn = dtPSTTime;
                                    }
                                    break;
                                case 0x8231:
                                    {
                                        objReccur.RecurreneType = uintPropertyValue.ToString();
                                        m_oCalendar.RecurrenceType = (int)uintPropertyValue;
                                        switch (uintPropertyValue)
                                        {
                                            case 1: //daily
                                                objReccur.RecurrencePattern = RecType.DAILY;
                                                break;
                                            case 2: //weekly
                                                objReccur.RecurrencePattern = RecType.WEEKLY;
                                                break;
                                            case 3: //monthly
                                                objReccur.RecurrencePattern = RecType.MONTHLY;
                                                break;
                                            case 4: //yearly
                                                objReccur.RecurrencePattern = RecType.YEARLY;
                                                break;
                                            default:
                                                break;
                                        }
                                        if (uintPropertyValue != 0)
                                        {
                                            m_oCalendar.IsRecurring = true;
                                        }
                                    }; break;
                                case 0x8021:
                                    {
                                        objReccur.RecurrenceStartDate = dtPSTTime;
                                        m_oCalendar.IsRecurring = true;
                                    }; break;
                                case 0x8075:
                                    {
                                        objReccur.RecurrenceEndDate = dtPSTTime;
                                        m_oCalendar.IsRecurring = true;
                                    }; break;
                                case 0x0037: //PidTagSubject
                                    {
                                        m_oCalendar.Subject = strTemp;
                                    }; break;
                                // The conversation topic is held back and used after the loop only
                                // if no subject was found.
                                case 0x0070: // PidTagConversationTopic
                                    {
                                        strSubject = strTemp;
                                    }; break;
                                case 0x0E1D: //PidTagNormalizedSubject
                                    {
                                        m_oCalendar.Subject = strTemp;
                                    }; break;
                                case 0x8208: //PidLidLocation
                                    {
                                        m_oCalendar.Location = strTemp;
                                    }; break;                                
                                case 0x0063: //ResponseRequested
                                    {
                                        // In this layout, boolean properties are true only when
                                        // the value is 9; any other value is false.
                                        if (uintPropertyValue == 0x00000009)
                                            m_oCalendar.ResponseRequested = true;
                                        else
                                            m_oCalendar.ResponseRequested = false;
                                    }; break;
                                case 0x0060: //PidTagStartDate
                                    {
                                        m_oCalendar.Start = dtPSTTime;
                                    } break;
                                case 0x0061: //PidTagEndDate
                                    {
                                        m_oCalendar.End = dtPSTTime;
                                    } break;
                                case 0x8235: // PidLidClipStart
                                    {
                                        m_oCalendar.ClipStart = dtPSTTime;
                                    } break;
                                case 0x8236: // PidLidClipEnd
                                    {
                                        m_oCalendar.ClipEnd = dtPSTTime;
                                    } break;
                                case 0x0042: //PidTagSenderName - DisplayName was present for mail client 2016
                                    {
                                        if (String.IsNullOrEmpty(m_oCalendar.SenderName))
                                        {
                                            m_oCalendar.SenderName = strTemp;
                                        }
                                    } break;
                                case 0x0C1A: // PidTagSenderName
                                    {
                                        if (String.IsNullOrEmpty(m_oCalendar.SenderName))
                                        {
                                            m_oCalendar.SenderName = strTemp;
                                        }
                                    } break;
                                case 0x0C1E: // PidTagSenderAddrType
                                    {
                                        m_oCalendar.SenderEmailType = strTemp;
                                    } break;
                                case 0x0C1F: // PidTagSenderEmailAddress
                                case 0x5D01:
                                case 0x5D02:
                                    {
                                        // The first address fills the field. A later one replaces
                                        // it only if the current value has no '@', and such a
                                        // replacement always sets the type to SMTP. A first value
                                        // holding '@' also sets SMTP.
                                        if (String.IsNullOrEmpty(m_oCalendar.SenderEmailAddress))
                                        {
                                            m_oCalendar.SenderEmailAddress = strTemp;
                                            if (m_oCalendar.SenderEmailAddress.IndexOf("@") != -1)
                                            {
                                                m_oCalendar.SenderEmailType = "SMTP";
                                            }
                                        }
                                        else if (m_oCalendar.SenderEmailAddress.IndexOf("@") == -1)
                                        {
                                            m_oCalendar.SenderEmailAddress = strTemp;
                                            m_oCalendar.SenderEmailType = "SMTP";
                                        }
                                    } break;
                                case 0x3FF8: // Organizer
                                    {
                                        m_oCalendar.Organizer = strTemp;
                                    } break;
                                case 0x0E03:
                                case 0x0E04:
                                case 0x823B: // AppointmentTo
                                    {
                                        m_oCalendar.RequiredAttendees = strTemp;
                                    } break;
                                case 0x4019:
                                    {
                                        m_oCalendar.Flags = (int)uintPropertyValue;
                                    } break;
                                case 0x8002:
                                case 0x80B6:
                                case 0x80BF:
                                    {
                                        // The first non-empty value among the three category ids
                                        // is kept.
                                        if (String.IsNullOrEmpty(m_oCalendar.Categories))
                                        {
                                            m_oCalendar.Categories = strTemp;
                                        }
                                    } break;
                                case 0x8506: //PidLidPrivate
                                    if (uintPropertyValue == 0x00000009) { m_oCalendar.IsPrivate = true; }
                                    else { m_oCalendar.IsPrivate = false; }
                                    break;
                                case 0x8503: //PidLidReminderSet - two variants 
                                    if (uintPropertyValue == 0x00000009) { m_oCalendar.ReminderSet = true; }
                                    else { m_oCalendar.ReminderSet = false; }
                                    break;
                                case 0x8502: //PidLidReminderSignalTime 
                                    {
                                        m_oCalendar.ReminderTime = dtPSTTime;
                                    } break;
                                case 0x8501: //reminder before set earlier version go with signal time for later versions refer this property
                                    {
                                        // A value of 5 is ignored; any other value is taken as the
                                        // number of minutes before start.
                                        if (uintPropertyValue != 0x00000005) { m_oCalendar.ReminderMinutesBeforeStart = (int)uintPropertyValue; }
                                    } break;
                                case 0x8516: // CommonStart 
                                    {
                                        m_oCalendar.CommonStart = dtPSTTime;
                                    } break;
                                case 0x8517: // CommonEnd 
                                    {
                                        m_oCalendar.CommonEnd = dtPSTTime;
                                    } break;
                                case 0x8205: //two variants of dev env pidlid busystatus
                                    {
                                        // Values are reduced modulo 8; for example, 10 becomes 2
                                        // and 13 becomes 5.
                                        m_oCalendar.BusyStatus = (int)uintPropertyValue % 8;
                                    } break;
                                case 0x8217: //two variants of dev env pidlid MeetingStatus
                                    {
                                        m_oCalendar.MeetingStatus = (int)uintPropertyValue % 8;
                                    } break;
                                case 0x8218: //two variants of dev env pidlid ResponseStatus refer the dotnet for their integer + 2
                                    {
                                        m_oCalendar.ResponseStatus = (int)uintPropertyValue % 8;
                                    } break;
                                case 0x8213: // PidLidAppointmentDuration 
                                    {
                                        m_oCalendar.Duration = (int)uintPropertyValue;
                                    } break;
                                case 0x8223: // PidLidRecurring 
                                    {
                                        if (uintPropertyValue == 0x00000009)
                                            m_oCalendar.IsRecurring = true;
                                        else
                                            m_oCalendar.IsRecurring = false;
                                    } break;
                                case 0x8215: // PidLidAppointmentSubType 
                                    {
                                        if (uintPropertyValue == 0x00000009)
                                            m_oCalendar.AllDayEvent = true;
                                        else
                                            m_oCalendar.AllDayEvent = false;
                                    } break;

                                case 0x3FDE: // PidTagInternetCpid
                                    {
                                        p_PidTagInternetCodepage = (int)uintPropertyValue;
                                        m_oCalendar.InternetCodepage = p_PidTagInternetCodepage;
                                    } break;
                                case 0x0E06: // PidTagMessageDeliveryTime 
                                    {
                                        if (DateTime.MinValue == m_oCalendar.ReceivedTime)
                                        {
                                            m_oCalendar.ReceivedTime = dtPSTTime;
                                        }
                                    } break;
                                case 0x0039: // PidTagClientSubmitTime 
                                    {
                                        if (DateTime.MinValue == m_oCalendar.SentOn)
                                        {
                                            m_oCalendar.SentOn = dtPSTTime;
                                        }
                                    } break;

                            } //switch
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error("in loop");
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }

                } //idict

                dictProp.Clear();
                readObj = new SysReader2CommanMethods();
                // Falls back to the conversation topic when neither subject id produced text.
                if (String.IsNullOrEmpty(m_oCalendar.Subject))
                {
                    m_oCalendar.Subject = strSubject;
                }
                // setRecuurence runs only when a recurrence state was decoded, after all other
                // properties are in place.
                if (m_oCalendar.RecurrenceState != null)
                {
                    readObj.setRecuurence(this.m_oCalendar);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bReturn;
        }

        /// <summary>
        /// Extracts the UTF-16 name from a time zone record held as a string. The string is turned
        /// back into UTF-16LE bytes, byte 2 is read as a length, and tzLen - 6 bytes from offset 8
        /// are decoded. Example: tzLen 26 gives 20 bytes, which is 10 characters. A length below 6,
        /// or a record too short for the range, throws and yields an empty string.
        /// </summary>
        private string processTimeZone(string f_strData)
        {
            string strReturn = string.Empty;
            try
            {
                byte[] bytTemp = Encoding.Unicode.GetBytes(f_strData);
                int tzLen = bytTemp[2];
                strReturn = Encoding.Unicode.GetString(bytTemp, 8, tzLen - 6);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strReturn;
        }

        void SetRecurrence(ref Recurrence p_objRecurrence, byte[] p_btData, UInt16 p_intRecordLocation)
        {
            Stream memStrm = new MemoryStream(p_btData);
            BinaryReader binRead = new BinaryReader(memStrm);
            try
            {
                memStrm.Position = p_intRecordLocation;

                if (binRead.ReadByte() == 0x51)
                {
                    byte btTemp = binRead.ReadByte();

                    if (btTemp > 0)
                    {
                        memStrm.Position += 22;

                        UInt32 uiTemp = binRead.ReadUInt32();
                        memStrm.Position += 4;
                        uiTemp = binRead.ReadUInt32();
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
    }
}
