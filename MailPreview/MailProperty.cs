/*
 * Holds one mail message's subject, recipients, sender, date, attachment, body and a tag as public
 * strings, each starting empty rather than null.
 */
namespace MailPreview
{
    class MailProperty
    {
        public string StrSubject;
        public string StrTo;
        public string StrCc;
        public string StrFrom;
        /// <summary>
        /// The date is stored as text, so nothing here parses or checks it.
        /// </summary>
        public string StrDate;
        public string StrAttachment;
        public string StrBody;
        public string strTag;
        public MailProperty()
        {
            //初始化类中变量
            StrSubject = string.Empty;
            StrTo = string.Empty;
            StrCc = string.Empty;
            StrFrom = string.Empty;
            StrDate = string.Empty;
            StrAttachment = string.Empty;
            StrBody = string.Empty;
            strTag = string.Empty;
        }
    }
}
