/*
 * Identifies a mail item. The item id goes into both the base's m_strGenericID and m_strMailID.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class MailID : GenericItemID
    {
        public string m_strMailID;

        public MailID()
        {
        }

        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID)
        {
            m_strMailID = p_strItemID;
        }
    }
}
