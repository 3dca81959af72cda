/*
 * A journal entry: the shared message fields plus its type, companies, contacts, flag, reminder,
 * times and document flags.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class JournalItem : GenericMessageItem
    {
        public string EntryID { get; set; }
        public string Type { get; set; }
        public string Companies { get; set; }
        public string TypeDescription { get; set; }
        public string Contacts { get; set; }
        public DateTime FlagDueBy { get; set; }
        public int FlagStatus { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public bool ReminderSet { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        /// <summary>
        /// CommonStart and CommonEnd are stored apart from Start and End, and nothing here keeps
        /// them equal.
        /// </summary>
        public DateTime CommonStart { get; set; }
        public DateTime CommonEnd { get; set; }
        /// <summary>
        /// Duration is stored on its own, not computed from Start and End.
        /// </summary>
        public int Duration { get; set; }
        public bool DocPosted { get; set; }
        public bool DocPrinted { get; set; }
        public bool DocRouted { get; set; }
        public bool DocSaved { get; set; }
        public bool Private { get; set; }
        public JournalID Journal_ID { get; set; }
    }
}
