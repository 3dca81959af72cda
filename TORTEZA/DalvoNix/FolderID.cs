/*
 * Identifies a folder by its mailbox ID, which holds the reader and mailbox ids, plus the folder's
 * own id string.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class FolderID
    {
        public MailboxID m_objMailboxId;
        public string m_strFolderID;
        public string m_strUniqueFolderID;
        public int m_FolderType;

        public FolderID()
        {
        }

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
        {
            // The parameterless constructor leaves this null, yet GenericItemID.GetUniqueID reads
            // through it.
            m_objMailboxId = new MailboxID(p_strReaderID, p_strMailboxID);
            m_strFolderID = p_strFolderID;
        }
    }
}
