/*
 * Helpers for reading log files that sit beside an EDB file: finding them, reading byte ranges,
 * building record markers, searching byte arrays for byte patterns, and pulling a charset value
 * out of HTML body text. Byte ranges come either from readData, which opens the file on each call,
 * or from readData_old, which reads a whole-file memory copy that IntializeStream must load first.
 * Static fields hold that memory copy, a lazily created hashtable and a lazily created object, all
 * shared by every caller. Most methods catch exceptions, write them to
 * EdbEngine.ObjectHolder.m_objLogFile, and return null, zero or an empty string. LogRecordParams
 * is a serializable field bag with no behaviour.
 */
using EdbEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EdbLogReader
{
    class EdbLogCommon
    {
        /// <summary>
        /// Backing store for HashtableInstance; it is created on first get and can be replaced
        /// through the setter, and being static it is shared by every caller.
        /// </summary>
        private static Hashtable m_hshTaggedColumnsForLog;
        /// <summary>
        /// Backing field for IsReadData; setting it to null makes the next get create a fresh
        /// object.
        /// </summary>
        private static object ReadScatteredData = null;
        /// <summary>
        /// Whole-file memory copy and its reader, set by IntializeStream and used by readData_old;
        /// only one file is held at a time.
        /// </summary>
        private static MemoryStream m_objMemStream = null;
        private static BinaryReader m_objBinaryReader = null;

        /// <summary>
        /// Use HashTable for the Log column.
        /// </summary>
        public static Hashtable HashtableInstance
        {
            get
            {
                if (m_hshTaggedColumnsForLog == null)
                    m_hshTaggedColumnsForLog = new Hashtable(); 
                    return m_hshTaggedColumnsForLog;
            }
            set
            {
                m_hshTaggedColumnsForLog = value;
            }
        }

         /// <summary>
        ///To read scattered data 
        /// </summary>
        public static object IsReadData
        {
            get 
            {
                if (ReadScatteredData == null)
                {
                    ReadScatteredData = new object();
                }
                return ReadScatteredData; 
            }
            set { ReadScatteredData = value; }
        }

         /// <summary>
        /// To compare two arrays
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        internal static bool Compare(byte[] b1, byte[] b2)
        {
            // Equal arrays give equal Base64 strings, so this is a byte-by-byte and length
            // comparison; a null argument makes Convert.ToBase64String throw, and nothing here
            // catches it.
            return Convert.ToBase64String(b1) == Convert.ToBase64String(b2);
        }

        /// <summary>
        /// To find a charset from bodydata
        /// </summary>
        /// <param name="p_strHtmlBody"></param>
        /// <returns></returns>
        internal static string getCharSet(string p_strHtmlBody)
        {
            // Stays empty when the input is null, has no charset, has no terminator after the
            // value, or when any step throws.
            string strCharSetValue = string.Empty;
            string strCharSet = "charset=";

            try
            {
                if (p_strHtmlBody != null)
                {
                    int intCharSetStartPostion = p_strHtmlBody.IndexOf(strCharSet, StringComparison.OrdinalIgnoreCase);

                    int intNextPostion = -1;
                    int intValLength = 0;
                    if (intCharSetStartPostion != -1)
                    {
                        // Skips past "charset=" and one optional opening quote. Example: for text
                        // ending in charset=utf-8"> the start lands on 'u', the search finds the
                        // quote five characters later, and "utf-8" is returned.
                        intCharSetStartPostion = intCharSetStartPostion + strCharSet.Length;
                        if (intCharSetStartPostion < p_strHtmlBody.Length && p_strHtmlBody[intCharSetStartPostion] == '"')
                        {
                            intCharSetStartPostion++;
                        }

                        string strTest = p_strHtmlBody.Substring(intCharSetStartPostion);
                        // Quote is chosen as terminator if charset=" appears anywhere in the body
                        // (case-sensitive); otherwise newline, quote, apostrophe or '>', then ";",
                        // then space.
                        if (p_strHtmlBody.Contains("charset=\""))
                        {
                            // This search starts at the value start itself, not one past it, so
                            // charset="" gives a terminator equal to the start, a length of zero
                            // and an empty result.
                            intNextPostion = p_strHtmlBody.IndexOf("\"", intCharSetStartPostion);
                        }
                        else
                        {
                            intNextPostion = p_strHtmlBody.IndexOfAny(new char[] { '\n', '"', '\'', '>' }, intCharSetStartPostion + 1);
                        }
                        if (intNextPostion == -1)
                        {
                            // Fallbacks run only when the previous search found nothing; if the
                            // body ends right after "charset=", the search at start+1 goes past
                            // the end and throws, which the catch turns into an empty result.
                            intNextPostion = p_strHtmlBody.IndexOf(";", intCharSetStartPostion + 1);
                        }

                        if (intNextPostion == -1)
                        {
                            intNextPostion = p_strHtmlBody.IndexOf(" ", intCharSetStartPostion + 1);
                        }
                        // With no terminator found, the length stays zero, so a value running to
                        // the end of the text, as in a body ending "charset=utf-8", yields an
                        // empty string.
                        if (intNextPostion != -1 && intNextPostion > intCharSetStartPostion)
                        {
                            intValLength = intNextPostion - intCharSetStartPostion;
                        }
                        if (intValLength > 0)
                        {
                            strCharSetValue = p_strHtmlBody.Substring(intCharSetStartPostion, intValLength);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
            return strCharSetValue;
        }

        /// <summary>
        /// To get all the log files of EDB file
        /// </summary>
        /// <param name="p_strEdbFilePath"></param>
        /// <returns></returns>
        internal static string[] getAllLogFiles(string p_strEdbFilePath)
        {
            string[] strAllLogFilesEdbDir = null;
            string strFileName = string.Empty;
            try
            {
                // Looks only in the EDB file's own folder, not subfolders; on failure the error is
                // logged and null is returned, not an empty array, so callers must check for null.
                strAllLogFilesEdbDir = Directory.GetFiles(Path.GetDirectoryName(p_strEdbFilePath), "E*.log", SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strAllLogFilesEdbDir;
        }


        /// <summary>
        /// To Convert String to ByteArray
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        internal static byte[] StringToByteArray(string hex)
        {
            // Two hex characters make one byte, e.g. "0A1F" gives {0x0A, 0x1F}; an odd length
            // makes the last Substring throw, and a non-hex character makes Convert.ToByte throw,
            // neither caught here.
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return bytes;
        }

        /// <summary>
        /// To Convert HexDecimal to Decimal
        /// </summary>
        /// <param name="p_data"></param>
        /// <returns></returns>
        internal static Int16 ConvertHexToDecimalVal(byte[] p_data)
        {
            Int16 iTotal = 0;
            try
            {
                // Reads the first two bytes in the machine's byte order; on little-endian hardware
                // {0x34, 0x12} gives 0x1234, or 4660. A null or one-byte array is logged and 0 is
                // returned.
                iTotal = BitConverter.ToInt16(p_data, 0);
            }
            catch (System.Exception exc)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exc.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exc.StackTrace);
            }
            return iTotal;
        }

        /// <summary>
        /// Produces eight bytes: the root number's four bytes followed by the table id's four, each
        /// in BitConverter order. For table 5 and root 2 on little-endian hardware: 02 00 00 00 05
        /// 00 00 00. Failures are logged at Info level here, not Error.
        /// </summary>
        internal static byte[] CreateRecordMarker(int p_iTableID, int p_iTableRootNo)
        {
            byte[] arrRecordMarker = null;
            byte[] bArry2 = null;
            try
            {
                bArry2 = BitConverter.GetBytes(p_iTableID);
                arrRecordMarker = Combine(BitConverter.GetBytes(p_iTableRootNo), bArry2);
            }
            catch (System.Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);

            }
            return arrRecordMarker;
        
        }
        /// <summary>
        /// To Combine 
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        internal static byte[] Combine(byte[] first, byte[] second)
        {
            // Result holds first then second; a null argument is logged and null is returned.
            byte[] arrRecordMarker = null;
            try
            {
                arrRecordMarker = new byte[first.Length + second.Length];
                Buffer.BlockCopy(first, 0, arrRecordMarker, 0, first.Length);
                Buffer.BlockCopy(second, 0, arrRecordMarker, first.Length, second.Length);
            }
            catch (System.Exception exc)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exc.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exc.StackTrace);

            }
            return arrRecordMarker;
        } 

        /// <summary>
        /// To read Data from log file
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <param name="p_intStartOffset"></param>
        /// <param name="p_intNumBytes"></param>
        /// <returns></returns>
        internal static byte[] readData(string p_strFilePath, int p_intStartOffset, int p_intNumBytes)
        {
            FileStream objFileStream = null;
            BinaryReader objBinaryReader = null;
            byte[] strData = null;
            try
            {
                // Read sharing lets other readers keep the file open meanwhile. ReadBytes returns
                // fewer bytes when the end of the file is reached and an empty array when the
                // offset is past it; both handles are closed in finally even on failure.
                objFileStream = new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                objBinaryReader = new BinaryReader(objFileStream);
                objFileStream.Position = p_intStartOffset;
                strData = objBinaryReader.ReadBytes(p_intNumBytes);

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (objBinaryReader != null)
                    objBinaryReader.Close();
                if (objFileStream != null)
                    objFileStream.Close();
            }
            return strData;
        }
        /// <summary>
        /// To initialize stream object and binary reader object
        /// </summary>
        /// <param name="p_strFilePath"></param>
        internal static void IntializeStream(string p_strFilePath)
        {
            try
            {
                if (m_objMemStream != null)
                {
                    // Empties the previous memory copy before replacing it. If ReadAllBytes then
                    // fails, the fields still point at the emptied stream and its reader, so later
                    // readData_old calls return empty arrays.
                    m_objMemStream.SetLength(0);
                }
                m_objMemStream = new MemoryStream(File.ReadAllBytes(p_strFilePath));
                m_objBinaryReader = new BinaryReader(m_objMemStream);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// To read data from log file
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <param name="p_intStartOffset"></param>
        /// <param name="p_intNumBytes"></param>
        /// <returns></returns>
        internal static byte[] readData_old(string p_strFilePath, int p_intStartOffset, int p_intNumBytes)
        {
            // The path argument is not used; data comes from the copy loaded by IntializeStream.
            // Before any load the fields are null, so the error is logged and null is returned; an
            // offset past the end gives an empty array.
            byte[] strData = null;
            try
            {
                m_objMemStream.Position = p_intStartOffset;
                strData = m_objBinaryReader.ReadBytes(p_intNumBytes);

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strData;
        }

        internal void createMemoryStream(string p_strFileName)
        {
            try
            {
                byte[] b = File.ReadAllBytes(p_strFileName);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

        }



        /// <summary>
        /// A new array is built on every call, so a caller changing it does not affect other
        /// callers.
        /// </summary>
        internal static byte[] HtmlStartData()
        {
            return new byte[5] { 0x3C, 0x68, 0x74, 0x6D, 0x6C };
            
        }

        /// <summary>
        /// Global variable refrence
        /// </summary>
        internal static DateTime DefaultDate = new DateTime(1756, 1, 1);

        /// <summary>
        /// Pins both arrays and tests every start position, recording each full match, overlapping
        /// ones included: Haystack {1,1,1} with Needle {1,1} gives [0,1]. The flag is a value
        /// parameter and never changes inside, so true returns an empty list at once. An empty
        /// Needle matches at every position.
        /// </summary>
        internal static unsafe List<int> IndexesOf(byte[] Haystack, byte[] Needle,bool p_IsStopScan)
        {
            var indexes = new List<int>();

            fixed (byte* H = Haystack)
            fixed (byte* N = Needle)
            {
                int i = 0;
                for (byte* hNext = H, hEnd = H + Haystack.Length; hNext < hEnd; i++, hNext++)
                {
                    if (p_IsStopScan)
                        break;
                    // Stops once fewer bytes remain than the needle length, so the inner loop
                    // never reads past the end of Haystack.
                    if (Haystack.Length - i < Needle.Length)
                        break;
                    var success = true;

                    var hInc = hNext;
                    // Each step stores the comparison then advances both pointers; the loop ends
                    // on the first mismatch or after the last needle byte.
                    for (byte* nInc = N, nEnd = N + Needle.Length; !p_IsStopScan && success && nInc < nEnd; success = *nInc == *hInc, nInc++, hInc++) ;
                    if (success)
                        indexes.Add(i);
                }
                return indexes;
            }
        }

        /// <summary>
        /// Same search as IndexesOf without pointers, but returns null instead of an empty list
        /// when nothing matches or IsEmptyLocate rejects the input. Example: self {0,1,0,1} with
        /// candidate {0,1} gives [0,2].
        /// </summary>
        internal static List<int> Locate(byte[] self, byte[] candidate, bool p_IsStopScan)
        {
            if (IsEmptyLocate(self, candidate))
                return null;

            var list = new List<int>();

            for (int i = 0; i < self.Length; i++)
            {
                if (p_IsStopScan)
                    break;
                if (IsMatch(self, i, candidate, p_IsStopScan))
                    list.Add(i);
            }

            return list.Count == 0 ? null : list;
        }

        static bool IsMatch(byte[] array, int position, byte[] candidate,bool p_IsStopScan)
        {
            // A candidate longer than the bytes left from position cannot match and would index
            // past the array's end.
            if (candidate.Length > (array.Length - position))
                return false;

            for (int i = 0; i < candidate.Length; i++)
            {
                // With the flag true every match fails, whatever the bytes.
                if (!p_IsStopScan)
                {
                    if (array[position + i] != candidate[i])
                        return false;
                }
                else
                    return false;
            }

            return true;
        }

        static bool IsEmptyLocate(byte[] array, byte[] candidate)
        {
            // Null or empty arrays, or a candidate longer than the array, mean no match is
            // possible, so Locate returns null without scanning.
            return array == null
                || candidate == null
                || array.Length == 0
                || candidate.Length == 0
                || candidate.Length > array.Length;
        }
    }

    /// <summary>
    /// Behaviour-free holder; string fields start empty while the byte arrays, the attachment list
    /// and the nested view record start null, so readers must check them. The attribute makes the
    /// whole graph, nested LogRecordParams included, eligible for runtime serialization.
    /// </summary>
    [Serializable]
    public class LogRecordParams
    {
        public string FilePath = string.Empty;
        public byte[] EdbPageNo;
        public byte[] ScatteredDataKey;
        public Int16 RecordSize;
        public byte[] MSGRecordMarker;
        public int ScatteredDataSearchStartPostion;
        public int RecordStartPosition;
        public string MailBoxID = string.Empty;
        public int ScatterdDataPosition;
        public string MSGTableName = string.Empty;
        public List<LogRecordParams> AttachmentRecordParams;
        public LogRecordParams ViewTableLogRecordParams;
        public string AttachmentID = string.Empty;
        public string AttachmentTableName = string.Empty;
    }
}
