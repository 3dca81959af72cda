/*
 * Creation parameters for an EDB store, adding the path of its .stm file.
 */
using System;

namespace TORTEZA.MailExaminerCommon
{
    [Serializable]
    public class EDBCreateParam : CreateParam
    {
        public string m_stmFilePath;
    }
}
