using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class MailboxID
    {
        public string m_strReaderID;
        public string m_strMailboxID;

        public MailboxID(string p_strReaderID, string p_strMailboxID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
        }

        /// <summary>
        /// Ids of the same reader and mailbox are equal: a resumed scan restores its mailbox lists
        /// one by one, each with its own copy of the id, and looks the mailboxes up across them.
        /// </summary>
        public override bool Equals(object obj)
        {
            MailboxID other = obj as MailboxID;
            return other != null && other.m_strReaderID == m_strReaderID && other.m_strMailboxID == m_strMailboxID;
        }

        public override int GetHashCode()
        {
            return (m_strReaderID + "|" + m_strMailboxID).GetHashCode();
        }
    }
}
