/*
 * A mail item: the shared message fields plus headers, flags, hashes and the path of its .eml
 * file. The mbox writer reads the .eml path, hashes, dates and ID from it. When the named .eml
 * does not exist yet, the writer has MailManipulator write it from this mail.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class Mail : GenericMessageItem
    {
        public string TransportMessageHeader { get; set; }
        public string FlagRequest { get; set; }
        public string InternetMessageID { get; set; }
        public string BodyPrefix { get; set; }
        public string MD5 { get; set; }
        public string SHA1 { get; set; }
        public string SentOnBehalfOfEmailAddress { get; set; }
        /// <summary>
        /// Separate from the base's ReceivedTime. The mbox writer dates a mail by this value when
        /// SentOn is DateTime.MinValue.
        /// </summary>
        public DateTime ReceivedDateTime { get; set; }
        public DateTime FlagDueBy { get; set; }
        public int FlagIcon { get; set; }
        public int FlagStatus { get; set; }
        public int Flags { get; set; }
        /// <summary>
        /// A count of its own, not kept in step with Attachments.
        /// </summary>
        public int AttachmentCount { get; set; }
        public byte[] ByteArrHtmlBody { get; set; }
        public MailID m_objMailID;
        /// <summary>The same ID as m_objMailID, under the name the EDB readers read it by.</summary>
        public MailID m_objMail_ID { get { return m_objMailID; } set { m_objMailID = value; } }
        public string m_strEMLFilePath;
        public string m_strFolderPath;

        /// <summary>Values as Outlook's OlBodyFormat (BodyFormat holds them as int).</summary>
        public enum MailBodyFormat
        {
            olFormatPlain = 1,
            olFormatHTML = 2,
            olFormatRichText = 3
        }
    }
}
