using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// Makes the reader for a file. Every factory makes readers from a path and from CreateParam;
    /// the other two forms are there for the factories that offer them, and give no reader otherwise.
    /// </summary>
    public abstract class IReaderFactory2
    {
        public abstract IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strFileType, string p_strKey);

        public virtual IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strKey)
        {
            return null;
        }

        public virtual IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strKey)
        {
            return null;
        }

        public abstract IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strKey);
    }
}
