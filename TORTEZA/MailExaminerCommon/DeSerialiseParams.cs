using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Where a saved scan is and what it was made from.</summary>
    [Serializable]
    public struct DeSerialiseParams
    {
        public string m_strDeserialiseFilePath;
        public string m_strDestinationPath;
        public string m_strSourcePath;
        public string m_strType;
    }
}
