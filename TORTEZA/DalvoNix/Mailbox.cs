/*
 * Describes a mailbox: its ID, display name and a public-store flag. Neither constructor sets the
 * flag, so it starts false.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class Mailbox
    {
        public MailboxID m_objMailboxID;
        public string m_strMailboxName;
        public bool m_isPublicStore;

        public Mailbox()
        {
        }

        public Mailbox(MailboxID p_objMailboxID, string p_strMailboxName)
        {
            m_objMailboxID = p_objMailboxID;
            m_strMailboxName = p_strMailboxName;
        }
    }
}
