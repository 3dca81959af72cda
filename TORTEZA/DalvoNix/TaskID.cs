/*
 * Identifies a task item. The item id goes into both the base's m_strGenericID and strTaskID.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class TaskID : GenericItemID
    {
        public string strTaskID;

        public TaskID()
        {
        }

        public TaskID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID)
        {
            strTaskID = p_strItemID;
        }
    }
}
