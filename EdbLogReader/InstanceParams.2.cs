/*
 * Carries a reader request from the factory's CreateInstance overloads into CreateReaderInstance.
 */
namespace EdbLogReader
{

    using TORTEZA.Reader;

    using TORTEZA.MailExaminerCommon;



    /// <summary>

    /// Holds the parameters used to create a Log Reader instance.

    /// </summary>

    public class InstanceParams

    {

        /// <summary>
        /// The strings start empty rather than null because the factory picks its route with
        /// IsNullOrEmpty tests. m_objDeSerialiseParams is not set, so it keeps its default value.
        /// </summary>
        internal InstanceParams()

        {

            this.m_strSourcePath = string.Empty;

            this.m_strSTMPath = string.Empty;

            this.m_strFileType = string.Empty;

            this.m_DestFolderPath = string.Empty;

            this.m_objCreateParams = null;

            this.m_objReader2 = null;

            this.m_strkey = string.Empty;

        }



        internal string m_strSourcePath;

        internal string m_strSTMPath;

        internal string m_strFileType;

        internal string m_DestFolderPath;

        internal DeSerialiseParams m_objDeSerialiseParams;

        internal CreateParam m_objCreateParams;

        internal Reader2.IReader2 m_objReader2;

        internal string m_strkey;

    }

}
