/*
 * Holds the fields shared by every item type: subject, plain, HTML and RTF bodies, sender and
 * recipients, dates, flags, attachments and the item's class. The mail, journal, note, task and
 * distribution list classes extend it, and the writers read these fields from the item they are
 * given.
 */
using System;
using System.Collections;

namespace TORTEZA.DalvoNix
{
    /// <summary>Base of every item a reader hands out (mail, contact, appointment, task, note, journal, distribution list).</summary>
    [Serializable]
    public class GenericMessageItem
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        public string Categories { get; set; }
        public string MessageClass { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        /// <summary>
        /// To, CC and BCC each hold all recipients in one string, not a list.
        /// </summary>
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string FolderPath { get; set; }
        /// <summary>
        /// DateTime fields that are never set hold DateTime.MinValue. The mbox writer reads that
        /// value on SentOn as "no date" and uses Mail.ReceivedDateTime instead.
        /// </summary>
        public DateTime SentOn { get; set; }
        public DateTime ReceivedTime { get; set; }
        public int Importance { get; set; }
        public int Sensitivity { get; set; }
        public int Size { get; set; }
        public int InternetCodepage { get; set; }
        public int BodyFormat { get; set; }
        public bool UnRead { get; set; }
        /// <summary>
        /// An untyped list, null until a reader sets it.
        /// </summary>
        public ArrayList Attachments { get; set; }
        public IPMClassType m_objIPMClassType;
        public string ExtraMailProperties { get; set; }
        public string SourceFilePath { get; set; }
    }
}
