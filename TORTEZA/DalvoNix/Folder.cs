/*
 * Describes one folder of a mailbox: its ID, mailbox name, parent, display name and whether it is
 * a system folder.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class Folder
    {
        public FolderID m_objFolderID;
        public string m_strMailboxName;
        /// <summary>
        /// The parent is held as a plain id string, not as a FolderID.
        /// </summary>
        public string m_parentFolderID;
        /// <summary>
        /// The mbox writer names each folder's file after this, using "Folder" when it is null or
        /// empty.
        /// </summary>
        public string m_strFolderName;
        public bool m_isSystemFolder;
        /// <summary>
        /// m_folderPath, m_FolderType and FolderItemCount are not set by either constructor, so
        /// they keep their defaults until assigned.
        /// </summary>
        public string m_folderPath;
        public FolderType m_FolderType;
        public int FolderItemCount { get; set; }

        public Folder()
        {
        }

        public Folder(FolderID p_objFolderID, string p_strMailboxName, string p_parentFolderID, string p_strFolderName, bool p_isSystemFolder)
        {
            m_objFolderID = p_objFolderID;
            m_strMailboxName = p_strMailboxName;
            m_parentFolderID = p_parentFolderID;
            m_strFolderName = p_strFolderName;
            m_isSystemFolder = p_isSystemFolder;
        }
    }
}
