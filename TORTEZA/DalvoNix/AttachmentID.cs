/*
 * Identifies an attachment by the ID of the mail item that carries it plus the attachment's own id
 * string. Every constructor fills both fields, the third by copying them from another
 * AttachmentID.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class AttachmentID
    {
        public GenericItemID m_objItemID;
        public string m_strAttachmentID;

        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID, string p_strAttachmentID)
        {
            // Always builds a MailID, so the reader, mailbox and folder ids sit in that MailID's
            // FolderID chain.
            m_objItemID = new MailID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID);
            m_strAttachmentID = p_strAttachmentID;
        }

        /// <summary>
        /// The class type is not stored, so the result is the same as from the five-argument
        /// constructor.
        /// </summary>
        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID, string p_strAttachmentID, IPMClassType p_objIPMClassType)
            : this(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID, p_strAttachmentID)
        {
        }

        public AttachmentID(AttachmentID p_objAttachmentID)
        {
            // Copies the reference, so both IDs share one item ID object, and a change to its
            // fields shows through both.
            m_objItemID = p_objAttachmentID.m_objItemID;
            m_strAttachmentID = p_objAttachmentID.m_strAttachmentID;
        }
    }
}
