/*
 * Identifies a data buffer's file type by comparing byte signatures at fixed offsets against a
 * table read once from FileType.csv, which sits beside the running assembly. The
 * FileMarkerIdentifier constructor fills a dictionary keyed by type name, and each entry is a
 * FileTypeInfo holding the markers for that type. GetFileType then walks every entry and marker.
 * For each one, checkMarker copies the slice of the buffer at the marker's offset that has the
 * marker's length, and ArraysEqual compares that slice with the marker. The first matching type
 * name is returned, or "File" when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
namespace FileTypeIdentifier
{
    /// <summary>
    /// To store file type info
    /// </summary>
    public class FileTypeInfo
    {
        public string FileType = null;
        /// <summary>
        /// Several CSV rows with the same type name append to this one list, so any of those
        /// markers can identify the type.
        /// </summary>
        public List<Marker> MarkerList = null;
        public List<Trailer> TrailerList = null;
        public FileTypeInfo()
        {
            FileType = string.Empty;
            MarkerList = new List<Marker>();
            TrailerList = new List<Trailer>();
        }
    }

    /// <summary>
    /// Class for marker of file type
    /// </summary>
    public class Marker
    {
        public byte[] marker;
        /// <summary>
        /// Zero-based position in the data where the marker bytes must begin.
        /// </summary>
        public int startOffset;
    }

    /// <summary>
    /// Class for Trailer of file type
    /// </summary>
    public class Trailer
    {
        public byte[] trailer;
        public int startOffset;
    }

    public class FileMarkerIdentifier
    {
       /// <summary>
       /// Keyed by the first CSV column; it is filled only during construction and read by
       /// GetFileType.
       /// </summary>
       public Dictionary<string, FileTypeInfo> m_dictFileType = null;
       private FileTypeInfo m_objFileTypeInfo = null;
       /// <summary>
       /// Constructor
       /// </summary>
        public FileMarkerIdentifier()
        {
            m_dictFileType = new Dictionary<string, FileTypeInfo>();
            // Loading runs here, so the table is ready before any GetFileType call; a missing or
            // unreadable file leaves the dictionary empty or partly filled.
            loadFileType();
        }

       /// <summary>
       /// To load File Type from FileType.CSV
       /// </summary>
        private void loadFileType()
        {
            StreamReader reader;
            string lineStr;
            string[] words;
            byte[] internalMarker = null;
            Marker objMarker = null;
            int internalOffset = 0;
            string internalFileType = string.Empty;
            try
            {
                // The path is joined with a backslash, so the CSV must sit in the same directory
                // as the loaded assembly.
                string fileType = Path.GetDirectoryName(
                    Assembly.GetExecutingAssembly().Location) + @"\FileType.csv";
                reader = new StreamReader(fileType);
                // Reads one row per pass and stops when Peek reports end of stream; an empty file
                // makes ReadLine return null, Split then throws, and the catch leaves the
                // dictionary empty.
                do
                {
                    lineStr = reader.ReadLine();

                    words = lineStr.Split(',');
                    FileTypeInfo objFileTypeInfo;

                    // Column 0 is the type name, column 1 the hex marker, and every later column
                    // is parsed as the offset, so the last of them wins.
                    for (int j = 0; j < words.Length; j++)
                    {
                        if (j == 0)
                        {
                            internalFileType = words[j];
                        }
                        else if (j == 1)
                        {
                            if (words[j].Length >= 2)
                            {
                                internalMarker = new byte[words[j].Length / 2];
                                // The first two characters of the field are dropped before hex
                                // parsing, so a field like 0xFFD8 gives the bytes FF D8.
                                internalMarker = StringToByteArray(words[j].Substring(2));    
                            }
                        }
                        else
                        {
                            // A non-numeric offset throws here and ends loading, keeping the rows
                            // already added.
                            internalOffset = Convert.ToInt32(words[j]);
                        }
                    }

                    objMarker = new Marker();
                    objMarker.marker = internalMarker;
                    objMarker.startOffset = internalOffset;

                    //Inserting data in dictionary on behalf of file type..
                    if (!m_dictFileType.TryGetValue(internalFileType, out objFileTypeInfo))
                    {
                        // The first row for a type creates its entry; later rows for that type
                        // reach the else branch and only append a marker.
                        objFileTypeInfo = new FileTypeInfo();
                        objFileTypeInfo.FileType = internalFileType;
                        objFileTypeInfo.MarkerList.Add(objMarker);
                        m_dictFileType.Add(internalFileType, objFileTypeInfo);
                    }
                    else
                    {
                        objFileTypeInfo.MarkerList.Add(objMarker);
                        m_dictFileType[internalFileType] = objFileTypeInfo;

                    }
                } while (reader.Peek() != -1);
            }
            catch (Exception)
            {
            }
        }

       /// <summary>
       /// To convert String into ByteArray
       /// </summary>
        internal static byte[] StringToByteArray(string hex)
        {
            byte[] arr = null;
            try
            {
                // Each pair of characters becomes one base-16 byte, for example "4D5A" gives 0x4D,
                // 0x5A; an odd count or a non-hex pair throws, and the catch returns the array
                // with the unfilled bytes still zero, while a null input returns null.
                int NumberChars = hex.Trim().Length;
                arr = new byte[NumberChars / 2];
                for (int i = 0; i < NumberChars; i += 2)
                {
                    arr[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
                }
            }
            catch (Exception)
            {
            }
            return arr;
        }

       /// <summary>
       /// To get File Type from byte Array
       /// </summary>
        public string GetFileType(byte[] f_btData)
        {
            bool markerFound = false;
            string strFileType=string.Empty;
            try
            {
                Marker objTempMarker;
                // Dictionary enumeration order decides which type wins when markers of several
                // types match the same data.
                foreach (FileTypeInfo p_objFileTypeInfo in m_dictFileType.Values)
                {
                   
                    foreach (object objMarker in p_objFileTypeInfo.MarkerList)
                    {
                        objTempMarker = new Marker();
                        objTempMarker = (Marker)objMarker;
                        // Null markers are skipped, so checkMarker can safely read the marker's
                        // Length.
                        if (objTempMarker.marker != null)
                        {
                            markerFound = checkMarker(objTempMarker, f_btData);
                            if (markerFound)
                            {
                                strFileType = p_objFileTypeInfo.FileType;
                                break;
                            }
                        }
                    }
                    if (markerFound)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Both a scan with no match and an exception during the scan yield the generic "File".
            if (markerFound)
                return strFileType;
            else
                return "File";
        }

        /// <summary>
        /// To check If Marker Exists in Given Data..
        /// </summary>
        private bool checkMarker(Marker p_objMarker, byte[] p_btData)
        {
            byte[] bt = null;
            try
            {
                int start = p_objMarker.startOffset;
                // The data must be strictly longer than offset plus marker length: a 4-byte marker
                // at offset 0 needs at least 5 bytes, otherwise bt stays null and the comparison
                // fails.
                if (p_btData.Length > start + p_objMarker.marker.Length)
                {
                    bt = new byte[p_objMarker.marker.Length];
                    for (int i = 0; i < bt.Length; i++)
                    {
                        bt[i] = p_btData[start];
                        start++;
                    }   
                }
            }
            catch (Exception)
            {
            }
            // Returns true only when bt was filled and equals the marker byte for byte.
            return ArraysEqual(p_objMarker.marker, bt);
        }

        /// <summary>
        /// To check If Two array are equal
        /// </summary>
        private static bool ArraysEqual(byte[] a1, byte[] a2)
        {
            // A null second array counts as unequal; the first array must be non-null, which
            // GetFileType ensures by skipping null markers.
            if (a2 != null && a1.Length == a2.Length)
            {
                for (int i = 0; i < a1.Length; i++)
                {
                    if (a1[i] != a2[i])
                        return false;
                }
                return true;
            }
            return false;
        }
    }
}
