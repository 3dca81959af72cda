using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>Base of the item IDs: the folder the item is in and the item's own id.</summary>
    [Serializable]
    public class GenericItemID
    {
        public FolderID m_objFolderID;
        public string m_strGenericID;

        public GenericItemID()
        {
        }

        public GenericItemID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID);
            m_strGenericID = p_strItemID;
        }

        /// <summary>The item's id made unique across readers, mailboxes and folders.</summary>
        public string GetUniqueID()
        {
            return m_objFolderID.m_objMailboxId.m_strReaderID + "_" + m_objFolderID.m_objMailboxId.m_strMailboxID + "_"
                + m_objFolderID.m_strFolderID + "_" + m_strGenericID;
        }
    }
}
