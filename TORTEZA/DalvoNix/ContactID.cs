/*
 * Identifies a contact item by reader, mailbox, folder and item id, all kept by the base class.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class ContactID : GenericItemID
    {
        public string strContactID;

        public ContactID()
        {
        }

        public ContactID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID)
        {
            // The same string as the base's m_strGenericID; the parameterless constructor leaves
            // both null.
            strContactID = p_strItemID;
        }
    }
}
