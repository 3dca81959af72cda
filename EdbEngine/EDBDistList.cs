using System;

namespace EdbEngine
{
    /// <summary>
    /// Holds the name, address type and email of a distribution list entry.
    /// </summary>
    [Serializable]
    class EDBDistList
    {
        /*Member Variables*/
        private string m_strName;
        private string m_strAddressType;
        private string m_strEmail;

        /// <summary>
        /// To set/get the Name attribute of the Distribution List.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            internal set { m_strName = value; }
        }

        /// <summary>
        /// To set/get the Address Type attribute of the Distribution List.
        /// </summary>
        public string AddressType
        {
            get { return m_strAddressType; }
            internal set { m_strAddressType = value; }
        }

        /// <summary>
        /// To set/get the Email attribute of the Distribution List.
        /// </summary>
        public string Email
        {
            get { return m_strEmail; }
            internal set { m_strEmail = value; }
        }

        /// <summary>
        /// Constructor to initialize the member variables.
        /// </summary>
        internal EDBDistList()
        {
            // Fields start as empty strings rather than null so callers can read them without null
            // checks.
            Name = "";
            AddressType = "";
            Email = "";
        }
    }
}
