using System;
using System.Collections;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>What a reader factory needs to make a reader: the store, where its output goes, and its extra files.</summary>
    [Serializable]
    public class CreateParam
    {
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public string m_strFileType;
        public string m_strDeSerialiseFilePath;
        /// <summary>Files that go with the source (an EDB's .stm file).</summary>
        public ArrayList m_ExtraFilesPath;
        /// <summary>The source file's own description (a TORTEZA.FileSystemItems.EDBFile), when the caller has one.</summary>
        public object m_objFileObject;
    }
}
