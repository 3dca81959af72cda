/*
 * Identifies a note item. The item id goes into both the base's m_strGenericID and strNoteID.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class NoteID : GenericItemID
    {
        public string strNoteID;

        public NoteID()
        {
        }

        public NoteID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID)
        {
            strNoteID = p_strItemID;
        }
    }
}
