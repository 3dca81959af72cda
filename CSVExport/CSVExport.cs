/*
 * Writes rows of dictionary values to a comma-separated file, and starts a new numbered file when
 * the current one grows past a size limit. The constructor only joins folder and name.
 * AddCSVHeader, through createCSVFile, picks a free name, creates the file and writes the header,
 * while appendCSVFile points at the existing path instead. AddEntry then opens the file, appends
 * one row and closes it on each call, and split_csv_ifMaxSize_exceed moves m_csvFilePath to the
 * next numbered name and writes the stored header there. Header and entry values both pass through
 * validate, and most methods log exceptions through the shared static logger instead of throwing
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Logger;

namespace CSVExport
{
    /// <summary>
    /// Carries the folder and file name that the CSVExport constructor joins with a backslash.
    /// </summary>
    public class CSVExportParams
    {
        

        public string sDestinationPath;
        public string sFileName;

        public CSVExportParams()
        {
            sDestinationPath = string.Empty;
            sFileName = string.Empty;
        }
    }

    public class CSVExport
    {
        /// <summary>
        /// Holds only the bare file name after construction; createCSVFile and appendCSVFile
        /// replace it with the full path that AddEntry opens, so one of them has to run before
        /// AddEntry.
        /// </summary>
        public string m_DestinationFilePath;

        //Local variables

        private string m_DestinationFolderPath;//Final Destination of the CSV file
        private bool m_CSVFileCreated = false; //CSV File created Flag

        //File Stream Writer
        StreamWriter m_StreamWriter;//create local instance 

        //String builder for the CSV header data and message
        StringBuilder m_StrBuildr_header_data;

        //String builder for the CSV single entry
        StringBuilder m_StrBuilder_data;

        //stream writer for create and update CSV file
        StreamWriter m_common_stream_writer;
        /// <summary>
        /// This stream and m_common_stream_writer are opened and closed again inside each writing
        /// method rather than kept open between calls.
        /// </summary>
        FileStream m_file_stream;

        //dictionary for header data coln_name and coln data
        Dictionary<string, string> m_list_of_header_data;

        //logging
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("CSVExport");
        //csv file path
        string m_csvFilePath = string.Empty;
        /// <summary>
        /// Numeric suffix tried first at the next split; it keeps rising across splits within one
        /// instance.
        /// </summary>
        int m_splitcsvtCount = 1;

        public CSVExport(CSVExportParams p_Parmas)
        {
            m_list_of_header_data = new Dictionary<string, string>();
            m_DestinationFolderPath = p_Parmas.sDestinationPath;
            m_DestinationFilePath = p_Parmas.sFileName;
            // Joined with a literal backslash, which getFileNameWithoutExtension also splits on.
            m_csvFilePath = m_DestinationFolderPath + "\\" + m_DestinationFilePath;
        }

        private void createCSVFile()
        {
            string functionName = "createCSVFile";
            m_objLogFile.LogDebug(" In createCSVFile ");
            try
            {
                string file_ext = Path.GetExtension(m_csvFilePath);
                string m_fileNameWithoutExt = Path.GetFileNameWithoutExtension(m_csvFilePath);
                if (File.Exists(m_csvFilePath))
                {
                    int count = 1;
                    // Post-increment leaves count one past the free suffix; with report.csv and
                    // report(1).csv present, (1) exists, (2) does not, count ends at 3 and the
                    // next line steps back to 2.
                    while (File.Exists(m_DestinationFolderPath + "\\" + m_fileNameWithoutExt + "(" + count++ + ")" + file_ext))
                    {
                    }

                    m_csvFilePath = m_DestinationFolderPath + "\\" + m_fileNameWithoutExt + "(" + (--count) + ")" + file_ext;
                }

                // Both path fields now name the chosen file, so AddEntry and the size check use
                // it.
                m_DestinationFilePath = m_csvFilePath;
                m_file_stream = File.Create(m_DestinationFilePath);
                m_CSVFileCreated = true;
                // Closing the File.Create stream leaves an empty file, which the Append-mode UTF-8
                // writer opened next holds until AddCSVHeader closes it.
                m_file_stream.Close();
                m_objLogFile.LogError("CSVExport", functionName, "CSV File Created sucessfully");
                m_file_stream = new FileStream(m_DestinationFilePath, FileMode.Append, FileAccess.Write);
                m_common_stream_writer = new StreamWriter(m_file_stream, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVExport", functionName, "Exception : " + ex.ToString());
            }
            m_objLogFile.LogDebug(" Out createCSVFile ");
        }

        /// <summary>
        /// Opens the current path for appending (creating it when missing), without a UTF-8 writer,
        /// and closes it again so that AddEntry can open it.
        /// </summary>
        public void appendCSVFile()
        {
            string functionName = "appendCSVFile";
            m_objLogFile.LogDebug(" In appendCSVFile ");
            try
            {
                string file_ext = Path.GetExtension(m_csvFilePath);
                string m_fileNameWithoutExt = Path.GetFileNameWithoutExtension(m_csvFilePath);
                // No free name is searched here, so rows continue the file already at
                // m_csvFilePath, including one chosen by a split.
                m_DestinationFilePath = m_csvFilePath;
                m_file_stream = new FileStream(m_DestinationFilePath, FileMode.Append, FileAccess.Write);
                m_common_stream_writer = new StreamWriter(m_file_stream);
                m_common_stream_writer.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVExport", functionName, "Exception : " + ex.ToString());
            }
            m_objLogFile.LogDebug(" Out appendCSVFile ");
        }

        //To Create and Add CSV Header
        public void AddCSVHeader(Dictionary<string, string> p_listCSVHeaderObject)
        {
            string functionName = "AddCSVHeader";
            try
            {
                //create csv file
                createCSVFile();

                // Stored so that split_csv_ifMaxSize_exceed can write the same header into each
                // new file.
                m_list_of_header_data = p_listCSVHeaderObject;
                if (File.Exists(m_DestinationFilePath))
                {
                    m_StrBuildr_header_data = new StringBuilder();
                    // Header text comes from the dictionary values, not its keys, and every cell
                    // gets a trailing comma, so values Name and x,y give the line Name,"x,y", with
                    // a final comma.
                    foreach (string strHeader in p_listCSVHeaderObject.Values)
                    {
                        string strHeader_temp = strHeader;
                        strHeader_temp = validate(strHeader_temp);
                        m_StrBuildr_header_data.Append(strHeader_temp + ",");
                    }
                }

                //Write the csv header to csv file
                m_common_stream_writer.WriteLine(m_StrBuildr_header_data);

                m_objLogFile.LogDebug("CSV Header Data added sucessfully");

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVExport", functionName, "Exception : " + ex.ToString());
            }
            finally
            {
                // The file is closed on return; AddEntry reopens it for each row.
                if (m_common_stream_writer != null)
                    m_common_stream_writer.Close();
                if (m_file_stream != null)
                    m_file_stream.Close();
                m_StrBuildr_header_data = null;
            }
        }

        public bool AddEntry(Dictionary<string, string> p_dict_of_mail)
        {
            string functionName = "AddEntry";
            var m_StrBuilder_data = new StringBuilder();
            bool retValue = false;
            string strEntryValue = string.Empty;
            try
            {
              
                if (File.Exists(m_DestinationFilePath))
                {
                    // Cells follow the entry dictionary's enumeration order, so they line up with
                    // the header columns only when both dictionaries enumerate in the same order.
                    foreach (string strEntryKey in p_dict_of_mail.Keys)
                    {
                        p_dict_of_mail.TryGetValue(strEntryKey, out strEntryValue);
                        // A null value throws here; the catch logs it and AddEntry returns false
                        // without writing a row.
                        strEntryValue = strEntryValue.Trim();
                        strEntryValue = validate(strEntryValue);
                        m_StrBuilder_data.Append(strEntryValue + ",");
                    }
                }

                // When the file was missing, the cell loop above was skipped and this Append open
                // creates the file, so only a line break is written.
                m_file_stream = new FileStream(m_DestinationFilePath, FileMode.Append, FileAccess.Write);
                m_common_stream_writer = new StreamWriter(m_file_stream, Encoding.UTF8);

                //Write the  Data to csv file
                m_common_stream_writer.WriteLine(m_StrBuilder_data);
                // Stays false when any step before this, including opening the file, threw.
                retValue = true;

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVExport", functionName, "Exception : " + ex.ToString());
            }
            finally
            {
                m_StrBuilder_data = null;
                if (m_common_stream_writer != null)
                    m_common_stream_writer.Close();
                if (m_file_stream != null)
                    m_file_stream.Close();
            }
            return retValue;
        }

        //method to close csv file
        public void saveCSVFile()
        {
            // Both fields start null and are already closed after AddCSVHeader or AddEntry;
            // closing a closed StreamWriter or FileStream again has no further effect.
            m_common_stream_writer.Close();
            m_file_stream.Close();
        }

        //Method to format the content checking as per CSV fields
        private string validate(string p_temp)
        {
            string strTemp = p_temp.ToString();
            // The \s class also matches line breaks, so every run of spaces, tabs or newlines
            // becomes one space and a value never spans two lines.
            strTemp = Regex.Replace(strTemp, @"\s+", " ");
            strTemp = Regex.Replace(strTemp, @"\n+", " ");
            // A value with both a quote and a comma has its quotes doubled and is wrapped, so
            // a"b,c becomes "a""b,c".
            if (strTemp.Contains('"') && strTemp.Contains(','))
            {
                strTemp = strTemp.Replace("\"", "\"\"");
                strTemp = "\"" + strTemp + "\"";
            }
            else
            {
                // A value with only a quote has it doubled and is wrapped. For example, a"b
                // becomes "a""b".
                if (strTemp.Contains('"'))
                {
                    strTemp = strTemp.Replace("\"", "\"\"");
                    strTemp = "\"" + strTemp + "\"";
                }
                // A value wrapped by the quote branch holds no comma, so it is never wrapped
                // twice; x,y becomes "x,y".
                if (strTemp.Contains(','))
                {
                    strTemp = "\"" + strTemp + "\"";
                }
            }
            // Decoding runs after quoting and each replace passes once over the string, so order
            // matters: %252F ends as %2F, while %255C becomes %5C and then a backslash.
            strTemp = strTemp.Replace("%2F", "/");
            strTemp = strTemp.Replace("%25", "%");
            strTemp = strTemp.Replace("%5C", "\\");
            return strTemp;

        }

        /// <summary>
        /// function to split the csv if it exceeded the size
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public bool split_csv_ifMaxSize_exceed(long size)
        {
            // The limit is in megabytes: 5 gives a threshold of 5,242,880 bytes, and 0 is treated
            // as 10.
            long maxSize = size;
            long csvFileSize = 0;
            bool blnSplitedCSV = false;
            try
            {
                if (maxSize == 0)
                {
                    maxSize = 10;
                }
                // A missing file counts as zero bytes, so with a positive limit it is not split.
                if (!String.IsNullOrEmpty(m_csvFilePath) && File.Exists(m_csvFilePath))
                {
                    FileInfo objFileInfo = new FileInfo(m_csvFilePath);
                    objFileInfo.Refresh();
                    csvFileSize = objFileInfo.Length;
                }
                if (csvFileSize >= maxSize * 1024 * 1024)
                {
                    FileInfo objCSVFile = new FileInfo(m_csvFilePath);
                    string csvResulDirectory = objCSVFile.Directory.FullName;
                    //get the file name to create a seperate csv file
                    string fileName = getFileNameWithoutExtension(m_csvFilePath);

                    //To check file name count for file 
                    while (File.Exists((Path.Combine(csvResulDirectory, (fileName + "(" + m_splitcsvtCount.ToString() + ")" + ".csv")))))
                    {
                        m_splitcsvtCount++;
                    }
                    m_csvFilePath = (Path.Combine(csvResulDirectory, (fileName + "(" + m_splitcsvtCount.ToString()) + ")" + ".csv"));
                    // Moves past the used number so that the next split does not test it again.
                    m_splitcsvtCount++;
                    //Adding header to created csv file 
                    AddCSVHeader(m_list_of_header_data);
                    blnSplitedCSV = true;
                }
                else
                {
                    blnSplitedCSV = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVExport", "csv_file_split_ifMaxSize_exceed", "Exception : " + ex.ToString());
            }
            return blnSplitedCSV;
        }

        /// <summary>
        /// Returns the name without .csv and, when the last path segment holds both parentheses,
        /// without anything from its first '(' onward; C:\out\report(3).csv gives report and
        /// my(data).csv gives my.
        /// </summary>
        private string getFileNameWithoutExtension(string m_csvFilePath)
        {
            string fileName = string.Empty;
            string csvModifiedFileName = string.Empty;
            try
            {
                if (m_csvFilePath != null && m_csvFilePath != "")
                {
                    // A path without ".csv" gives -1 and Substring throws; the catch logs it and
                    // an empty string is returned.
                    int csvIndex = m_csvFilePath.LastIndexOf(".csv");
                    string csvTempFile = m_csvFilePath.Substring(0, csvIndex);
                    string[] csvSubString = csvTempFile.Split(new char[] { '\\' });

                    if (csvSubString[csvSubString.Length - 1].Contains('(') && csvSubString[csvSubString.Length - 1].Contains(')'))
                    {
                        // Only the last segment can pass the test inside this loop.
                        for (int icsv = 0; icsv < csvSubString.Length; icsv++)
                        {
                            if (icsv == csvSubString.Length - 1 && csvSubString[icsv].Contains('(') && csvSubString[icsv].Contains(')'))
                            {
                                int charIndex = csvSubString[icsv].IndexOf('(');
                                csvModifiedFileName = csvSubString[icsv].Substring(0, charIndex);
                            }
                        }

                    }
                    else
                    {
                        csvModifiedFileName = System.IO.Path.GetFileNameWithoutExtension(m_csvFilePath);
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVExport", "getFileNameWithoutExtension", "Exception : " + ex.ToString());
            }
            return csvModifiedFileName;
        }
    }
}
