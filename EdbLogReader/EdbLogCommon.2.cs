using System;

using System.Text;

using System.Data.OleDb;

using System.IO;

using System.Collections.Generic;

using System.Collections;



namespace EdbLogReader
{

    using EdbEngine;



    /// <summary>

    /// A Common class for EdbLogReader.

    /// </summary>

    class EdbLogCommon
    {
        internal static System.DateTime DefaultDate = new System.DateTime(1756, 1, 1);

      

        /// <summary>

        /// Contains columns of Msgs Tables to retrieve from Log files

        /// </summary>

        static Hashtable m_hshTaggedColumnsForLog;



        /// <summary>

        /// Get or set the tagged columns list for Logs

        /// </summary>

        public static Hashtable HashtableInstance

        {

            // Created empty on first read, so the getter never returns null. Setting null makes
            // the next read start a fresh table.
            get

            {

                if (m_hshTaggedColumnsForLog == null)

                {

                    m_hshTaggedColumnsForLog = new Hashtable();

                }

                return m_hshTaggedColumnsForLog;

            }

            set

            {

                m_hshTaggedColumnsForLog = value;

            }

        }

        

        /// <summary>

        /// Sets or gets the setted value wether to read Scattered data or not.

        /// </summary>

        public static Object IsReadData

        {

            // Same lazy pattern: never returns null, and a null set is replaced on the next read.
            get

            {

                if (ReadScatteredData == null)

                {

                    ReadScatteredData = new object();

                }

                return ReadScatteredData;

            }

            set

            {

                ReadScatteredData = value;

            }

        }

        static Object ReadScatteredData = null;

        /// <summary>

        /// The Memory stream

        /// </summary>

        static MemoryStream m_objMemStream = null;



        /// <summary>

        /// The Binary Reader.

        /// </summary>

        static BinaryReader m_objBinaryReader = null;



        /// <summary>

        /// Creates a Record marker based on table ID & Root page number.

        /// </summary>

        /// <param name="p_iTableID">Table ID</param>

        /// <param name="p_iTableRootNo">Table root Number</param>

        /// <returns>Record marker. If null, checkk for exceptions</returns>

        internal static byte[] CreateRecordMarker(int p_iTableID, int p_iTableRootNo)

        {

            byte[] RecordMarker = null;

            byte[] TableID = null;

            byte[] TableRootNo = null;



            try

            {

                // BitConverter uses machine byte order, little-endian on x86/x64. Table ID 5 and
                // root 2 give 02 00 00 00 05 00 00 00, with the root first.
                TableID = BitConverter.GetBytes(p_iTableID);

                TableRootNo = BitConverter.GetBytes(p_iTableRootNo);

                RecordMarker = EdbLogCommon.Combine(TableRootNo, TableID);

            }

            catch (Exception exCreateRecordMarker)

            {

                ObjectHolder.m_objLogFile.Info(exCreateRecordMarker.Message);

                ObjectHolder.m_objLogFile.Info(exCreateRecordMarker.StackTrace);

            }

            return RecordMarker;

        }



        /// <summary>

        /// Combines the 2 bytes.

        /// </summary>

        /// <param name="first">First byte</param>

        /// <param name="second">Second byte</param>

        /// <returns> combined Byte. If null, check for exception</returns>

        internal static byte[] Combine(byte[] first, byte[] second)

        {

            byte[] CombinedReturnValue = null;



            try

            {

                // {1,2} and {3} give {1,2,3}. A null argument fails before allocation, so null is
                // returned.
                CombinedReturnValue = new byte[first.Length + second.Length];

                Buffer.BlockCopy(first, 0, CombinedReturnValue, 0, first.Length);

                Buffer.BlockCopy(second, 0, CombinedReturnValue, first.Length, second.Length);

            }

            catch (Exception exCombine)

            {

                ObjectHolder.m_objLogFile.Error(exCombine.Message);

                ObjectHolder.m_objLogFile.Error(exCombine.StackTrace);

            }



            return CombinedReturnValue;

        }



        /// <summary>

        /// Reads data from the file.

        /// </summary>

        /// <param name="p_strFilePath">File Path to read</param>

        /// <param name="p_intStartOffset">Start of page/Offset</param>

        /// <param name="p_intNumBytes">NUmber of bytes to read</param>

        /// <returns>Return data from file. If null, check for exceptions</returns>

        internal static byte[] readData(string p_strFilePath, int p_intStartOffset, int p_intNumBytes)

        {

            FileStream l_objFileStream = null;

            BinaryReader l_objBinaryReader = null;

            byte[] l_objData = null;

            try

            {

                // FileShare.Read admits other readers, but the open fails while another handle has
                // write access. The file is reopened on every call.
                l_objFileStream = new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                l_objBinaryReader = new BinaryReader(l_objFileStream);

                // Only offsets up to int.MaxValue are reachable. A negative offset or count yields
                // null. Past the end, ReadBytes returns fewer bytes, possibly none.
                l_objFileStream.Position = p_intStartOffset;

                l_objData = l_objBinaryReader.ReadBytes(p_intNumBytes);

            }

            catch (Exception exReadData)

            {

                ObjectHolder.m_objLogFile.Error(exReadData.Message);

                ObjectHolder.m_objLogFile.Error(exReadData.StackTrace);

            }

            finally

            {

                if (l_objBinaryReader != null)

                    l_objBinaryReader.Close();

                if (l_objFileStream != null)

                    l_objFileStream.Close();

            }

            return l_objData;

        }



        /// <summary>

        /// Initializes a Mem stream

        /// </summary>

        /// <param name="p_strFilePath">FilePath</param>

        internal static void IntializeStream(string p_strFilePath)

        {

            try

            {

                // The old stream is emptied before the file is read. If the read then fails, that
                // empty stream stays in place and readData_old returns empty arrays.
                if(m_objMemStream != null)

                    m_objMemStream.SetLength(0);

                byte[] f_byteFileContents = File.ReadAllBytes(p_strFilePath);

                m_objMemStream = new MemoryStream(f_byteFileContents);

                m_objBinaryReader = new BinaryReader(m_objMemStream);

            }

            catch (Exception exIntializeStream)

            {

                ObjectHolder.m_objLogFile.Error(exIntializeStream.Message);

                ObjectHolder.m_objLogFile.Error(exIntializeStream.StackTrace);

            }



        }

        /// <summary>

        /// Read Data from Mem Stream

        /// </summary>

        /// <param name="p_strFilePath">FilePath</param>

        /// <param name="p_intStartOffset">Start of page/Offset</param>

        /// <param name="p_intNumBytes">NUmber of bytes to read</param>

        /// <returns>Retunr Read bytes. If null, check for exceptions</returns>

        internal static byte[] readData_old(string p_strFilePath, int p_intStartOffset, int p_intNumBytes)

        {



            byte[] l_objData = null;

            try

            {



                // Reads the stream built by the last IntializeStream call. Before any such call
                // this logs and returns null.
                m_objMemStream.Position = p_intStartOffset;

                l_objData = m_objBinaryReader.ReadBytes(p_intNumBytes);

            }

            catch (Exception exReadData)

            {

                ObjectHolder.m_objLogFile.Error(exReadData.Message);

                ObjectHolder.m_objLogFile.Error(exReadData.StackTrace);

            }

            return l_objData;

        }



        /// <summary>

        /// Creates memory stream

        /// </summary>

        /// <param name="p_strFileName">File Name</param>

        internal void createMemoryStream(string p_strFileName)

        {

            Byte[] AllBytes = null;



            try

            {

                AllBytes = File.ReadAllBytes(p_strFileName);

            }

            catch (Exception exCreateMemoryStream)

            {

                ObjectHolder.m_objLogFile.Error(exCreateMemoryStream.Message);

                ObjectHolder.m_objLogFile.Error(exCreateMemoryStream.StackTrace);

            }

        }



        /// <summary>

        /// Returns Html header

        /// </summary>

        /// <returns>byte[]. If null, chec for exceptions.</returns>

        internal static byte[] HtmlStartData()

        {

            byte[] f_arrbyteData = { 0x3c, 0x68, 0x74, 0x6d, 0x6c }; //<html



            return f_arrbyteData;

        }



        /// <summary>

        /// Searches data in Haystack & returns indexes

        /// </summary>

        /// <param name="Haystack">Haystack</param>

        /// <param name="Needle">Data supposed to be finded in Haystack</param>

        /// <param name="p_IsStopScan">Exit scan if set</param>

        /// <returns>List of indices, if null check for exceptions.</returns>

        unsafe internal static List<int> IndexesOf(byte[] Haystack, byte[] Needle, bool p_IsStopScan)

        {

            List<int> Output = new List<int>();



            // p_IsStopScan is passed by value and never changed here. True returns an empty list
            // at once, and false scans every start position. The result is never null.
            fixed (byte* H = Haystack)

            fixed (byte* N = Needle)

            {

                int i = 0;

                for (byte* hNext = H, hEnd = H + Haystack.Length; hNext < hEnd; i++, hNext++)

                {

                    if (!p_IsStopScan)

                    {

                        bool Found = Needle.Length <= hEnd - hNext;

                        byte* hInc = hNext;

                        for (byte* nInc = N, nEnd = N + Needle.Length; !p_IsStopScan & Found && nInc < nEnd; nInc++, hInc++)

                            Found = *nInc == *hInc;



                        // Matches may overlap: needle {1,1} in {1,1,1,0} yields 0 and 1. An empty
                        // needle matches at every index.
                        if (Found)

                            Output.Add(i);

                    }

                    else

                        break;

                }



                return Output;

            }

        }



        /// <summary>

        /// Searches candidate in self & returns indexes

        /// </summary>

        /// <param name="self">Data to search in</param>

        /// <param name="candidate">Data supposed to be finded in self</param>

        /// <param name="p_IsStopScan">Exit scan if set</param>

        /// <returns>List of indices, null if nothing found.</returns>

        internal static List<int> Locate(Byte[] self, Byte[] candidate, bool p_IsStopScan)

        {

            List<int> f_lstMatches = new List<int>();

            // Returns null, never an empty list. That happens for null or empty inputs, a
            // candidate longer than the data, a true p_IsStopScan, or no match. Example: {1,1,1}
            // searched for {1,1} gives 0 and 1.
            if (IsEmptyLocate(self, candidate))

                return null;



            for (int i = 0; i < self.Length; i++)

            {

                if (p_IsStopScan)

                {

                    break;

                }



                if (!IsMatch(self, i, candidate, p_IsStopScan))

                    continue;



                f_lstMatches.Add(i);

            }



            if (f_lstMatches.Count == 0)

                return null;



            return f_lstMatches;

        }



        /// <summary>

        /// If match found at position

        /// </summary>

        /// <param name="array">Byte Array</param>

        /// <param name="position">POsition of array</param>

        /// <param name="candidate">search param</param>

        /// <param name="p_IsStopScan">if scan needs to be stopped.</param>

        /// <returns>Boolean. check for exceptions if false</returns>

        static bool IsMatch(byte[] array, int position, byte[] candidate, bool p_IsStopScan)

        {

            // With length 10, position 8 and a 3-byte candidate, 3 > 2, so no byte past the end is
            // read.
            if (candidate.Length > (array.Length - position))

                return false;



            for (int i = 0; i < candidate.Length; i++)

            {

                if (p_IsStopScan)

                {

                    return false;

                }

                else

                {

                    if (array[position + i] != candidate[i])

                        return false;

                }

            }

            return true;

        }



        /// <summary>

        /// Check if null

        /// </summary>

        /// <param name="array">Byte Array</param>

        /// <param name="candidate">Search Param</param>

        /// <returns></returns>

        static bool IsEmptyLocate(byte[] array, byte[] candidate)

        {

            return (array == null

                || candidate == null

                || array.Length == 0

                || candidate.Length == 0

                || candidate.Length > array.Length);

        }



        /// <summary>

        /// Coapre 2 byte Arrays

        /// </summary>

        /// <param name="b1"></param>

        /// <param name="b2"></param>

        /// <returns></returns>

        internal static bool Compare(byte[] b1, byte[] b2)

        {

            // Equality is judged on the Base64 text of the bytes, so every byte counts. A null
            // argument throws to the caller.
            return Convert.ToBase64String(b1) == Convert.ToBase64String(b2);

        }



        /// <summary>

        /// Gets the CharSet

        /// </summary>

        /// <param name="p_strHtmlBody">Html body</param>

        /// <returns>Charset.</returns>

        internal static string getCharSet(string p_strHtmlBody)

        {

            string f_strCharSet = string.Empty;

            string f_strCharSetIdent = "charset=";

            try

            {

                if (p_strHtmlBody != null)

                {

                    int f_intStartPos = p_strHtmlBody.IndexOf(f_strCharSetIdent, StringComparison.OrdinalIgnoreCase);

                    int f_intEndPos = -1;

                    int f_intLength = 0;



                    if (f_intStartPos != -1)

                    {

                        f_intStartPos = f_intStartPos + f_strCharSetIdent.Length;

                        string f_strSecondPart = p_strHtmlBody.Substring(f_intStartPos);



                        // This quote test is case-sensitive and looks at the whole body, unlike
                        // the case-insensitive search above.
                        if (p_strHtmlBody.Contains("charset=\""))

                        {

                            if (p_strHtmlBody[f_intStartPos] == '"')

                                f_intStartPos++;

                            f_intEndPos = p_strHtmlBody.IndexOf("\"", f_intStartPos);

                        }

                        else

                            f_intEndPos = p_strHtmlBody.IndexOfAny(new char[] { '\n', '"', '\'', '>' }, f_intStartPos + 1);



                        // End markers are tried in order: quote or newline, then ';', then a
                        // space. Each search starts one past the value start, so the value's first
                        // character is never taken as its end.
                        if (f_intEndPos == -1)

                            f_intEndPos = p_strHtmlBody.IndexOf(";", f_intStartPos + 1);



                        if (f_intEndPos == -1)

                            f_intEndPos = p_strHtmlBody.IndexOf(" ", f_intStartPos + 1);



                        if (f_intEndPos != -1 && (f_intEndPos > f_intStartPos))

                            f_intLength = f_intEndPos - f_intStartPos;



                        // Example: "charset=utf-8\n" starts just after '=', ends at the newline
                        // and returns "utf-8".
                        if (f_intLength > 0)

                            f_strCharSet = p_strHtmlBody.Substring(f_intStartPos, f_intLength);

                    }

                }

            }

            catch (Exception exCharSet)

            {



            }

            // Empty for a null body, no usable value, or any exception, which is swallowed without
            // logging.
            return f_strCharSet;

        }



        /// <summary>

        /// Get all Log files.

        /// </summary>

        /// <param name="p_strEdbFilePath">Edb file path</param>

        /// <returns>Log files in an array. If null, check for exceptions</returns>

        internal static string[] getAllLogFiles(string p_strEdbFilePath)

        {

            string[] f_strAllLogFiles = null;

            string f_strDirectory = string.Empty;



            try

            {

                f_strDirectory = Path.GetDirectoryName(p_strEdbFilePath);

                // Searches only the EDB file's own folder for E*.log. Directory.GetFiles
                // guarantees no order, so callers needing log sequence must sort. Returns null on
                // failure and an empty array when nothing matches.
                f_strAllLogFiles = Directory.GetFiles(f_strDirectory, "E*.log", SearchOption.TopDirectoryOnly);

            }

            catch (Exception exLogs)

            {

                ObjectHolder.m_objLogFile.Error(exLogs.Message);

                ObjectHolder.m_objLogFile.Error(exLogs.StackTrace);

            }

            return f_strAllLogFiles;

        }

        internal static byte[] StringToByteArray(string hex)

        {

            int NumberChars = hex.Length;

            // Two hex digits make one byte, in either case: "0A1f" gives {0x0A, 0x1F}. Odd length
            // or non-hex input throws to the caller.
            byte[] bytes = new byte[NumberChars / 2];

            for (int i = 0; i < NumberChars; i += 2)

                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);

            return bytes;

        }

        /// <summary>

        /// Converts hex to Short

        /// </summary>

        /// <param name="p_data">HexIn byte[]. If 0, check for exceptions.</param>

        /// <returns></returns>

        internal static Int16 ConvertHexToDecimalVal(byte[] p_data)

        {

            short f_shReturnValue = 0;

            try

            {

                // Only the first two bytes count: {0x34, 0x12} gives 0x1234 = 4660 on x86/x64.
                // Short or null input returns 0, the same as a real zero.
                f_shReturnValue = BitConverter.ToInt16(p_data, 0);

            }

            catch (Exception exConvertHexTOShort)

            {

                ObjectHolder.m_objLogFile.Error(exConvertHexTOShort.Message);

                ObjectHolder.m_objLogFile.Error(exConvertHexTOShort.StackTrace);

            }

            return f_shReturnValue;

        }

    }



}
