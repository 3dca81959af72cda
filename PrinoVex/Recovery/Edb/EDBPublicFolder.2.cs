/*
 * Creates the single root public folder for a recovered database. The constructor stores the new
 * instance at slot 0 of the shared hshEDBPublicFolder table. It gives the folder a fresh GUID id
 * and copies that id to the application variables' m_publicFolderMailboxID.
 */
using System;
using System.Collections;
namespace PrinoVex.Recovery.Edb
{
    [Serializable()]
    public class EDBPublicFolder
    {
        EdbEngine.ApplicationVariables m_appVariables;

        #region Public Properties
        /// <summary>
        /// Created empty by the constructor, and nothing in this class adds to it.
        /// </summary>
        public ArrayList alistSubFolderIds;
        private string m_strPublicFolderId;
        public string strPublicFolderId
        {
            get
            {
                return m_strPublicFolderId;
            }

            set
            {
                m_strPublicFolderId = value;
            }
        }

        private string m_strName;
        public string Name
        {
            get
            {
                return m_strName;
            }

            set
            {
                m_strName = value;
            }
        }

        /// <summary>
        /// Set to an empty Hashtable by the constructor, and the public setter lets callers replace
        /// it.
        /// </summary>
        private Hashtable m_hshPublicFolders;
        public Hashtable PublicFolders
        {
            get
            {
                return m_hshPublicFolders;
            }

            set
            {
                m_hshPublicFolders = value;
            }
        }
        #endregion
        #region Constructor
        public EDBPublicFolder(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
            Name = "Public folder";
            // Each construction overwrites slot 0 and the mailbox id, so the shared state points
            // at the most recently built instance.
            m_appVariables.hshEDBPublicFolder[0] = this;
            strPublicFolderId = Guid.NewGuid().ToString();
            p_appVariables.m_publicFolderMailboxID = strPublicFolderId;
            alistSubFolderIds = new ArrayList();
            PublicFolders = new Hashtable();
        }
        #endregion
    }

}
