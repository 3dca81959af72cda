/*
 * Carries one reader-creation request from a CreateInstance overload to CreateReaderInstance. The
 * constructor sets the strings empty and the references null, and which strings stay empty decides
 * the route CreateReaderInstance takes.
 */
using System.Runtime.CompilerServices;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using EdbEngine;
using log4net;

namespace EdbLogReader
{
    public class InstanceParams
    {
        internal string m_strSourcePath;
        internal string m_strSTMPath;
        internal string m_strFileType;
        internal string m_DestFolderPath;

        /// <summary>
        /// The constructor does not set this, so it is null unless the deserialise path fills it.
        /// </summary>
        internal DeSerialiseParams m_objDeSerialiseParams;
        internal CreateParam m_objCreateParams;
        internal IReader2 m_objReader2;
        internal string m_strkey;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal InstanceParams()
        {
            m_strSourcePath = string.Empty;
            m_strSTMPath = string.Empty;
            m_strFileType = string.Empty;
            m_DestFolderPath = string.Empty;
            m_objCreateParams = null;
            m_objReader2 = null;
            m_strkey = string.Empty;
        }
    }
}
