/*
 * Identifies a journal item. The item id goes into both the base's m_strGenericID and
 * strJournalID.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class JournalID : GenericItemID
    {
        public string strJournalID;

        public JournalID()
        {
        }

        public JournalID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID)
        {
            strJournalID = p_strItemID;
        }
    }
}
