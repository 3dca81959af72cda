using System.Collections.Generic;

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>What a writer factory needs to make a writer.</summary>
    public class CreateWriterParams
    {
        public Mode objMode;
        /// <summary>Per kind of item (its IPMClassType name, or an entity's type name): the CSV file and its columns.</summary>
        public Dictionary<string, CSVParams> csv_headers;
        public string p_strPath;
        /// <summary>Largest size of one output file, in MB.</summary>
        public long SizeLimit;
    }
}
