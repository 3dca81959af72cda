/*
 * Identifies a calendar item by its reader, mailbox, folder and item IDs. The four-argument
 * constructor also copies the item ID into strCalendarID.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class AppointmentID : GenericItemID
    {
        public string strCalendarID;

        /// <summary>
        /// Leaves strCalendarID null.
        /// </summary>
        public AppointmentID()
        {
        }

        public AppointmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID)
        {
            strCalendarID = p_strItemID;
        }
    }
}
