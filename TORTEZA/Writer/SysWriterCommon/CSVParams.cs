using System.Collections.Generic;

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>One CSV file: its name and its columns (item property name to column title).</summary>
    public class CSVParams
    {
        public string csv_file_name;
        public Dictionary<string, string> properties;
    }
}
