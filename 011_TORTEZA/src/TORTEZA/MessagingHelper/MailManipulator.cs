using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Logger;
using MimeKit;
using TORTEZA.DalvoNix;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Mail helpers shared by the readers and writers: a mail item to an .eml file, RTF bodies to
    /// HTML, transport headers to name/values.
    /// </summary>
    public class MailManipulator
    {
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        /// <summary>
        /// Writes the mail's sender, recipients, subject, dates, headers, bodies and file
        /// attachments as a MIME message to p_strEmlPath. p_strTempPath is the writer's temp folder.
        /// </summary>
        public bool convertEmailItemToEml(ref Mail p_objMail, string p_strEmlPath, string p_strTempPath)
        {
            try
            {
                MimeMessage objMessage = new MimeMessage();
                if (!String.IsNullOrEmpty(p_objMail.SenderEmailAddress) || !String.IsNullOrEmpty(p_objMail.SenderName))
                    objMessage.From.Add(new MailboxAddress(p_objMail.SenderName ?? "", p_objMail.SenderEmailAddress ?? ""));
                AddAddresses(objMessage.To, p_objMail.To);
                AddAddresses(objMessage.Cc, p_objMail.CC);
                AddAddresses(objMessage.Bcc, p_objMail.BCC);
                objMessage.Subject = p_objMail.Subject ?? "";
                if (p_objMail.SentOn > DateTime.MinValue)
                    objMessage.Date = new DateTimeOffset(p_objMail.SentOn);
                if (!String.IsNullOrEmpty(p_objMail.InternetMessageID))
                    objMessage.MessageId = p_objMail.InternetMessageID.Trim('<', '>', ' ');
                if (p_objMail.Importance == (int)Constants.OutlookImportance.HIGH)
                    objMessage.Importance = MessageImportance.High;
                else if (p_objMail.Importance == (int)Constants.OutlookImportance.LOW)
                    objMessage.Importance = MessageImportance.Low;

                BodyBuilder objBody = new BodyBuilder();
                objBody.TextBody = p_objMail.Body;
                if (!String.IsNullOrEmpty(p_objMail.HTMLBody))
                    objBody.HtmlBody = p_objMail.HTMLBody;
                else if (!String.IsNullOrEmpty(p_objMail.RTFBody))
                    objBody.HtmlBody = Convert_RTF_to_HTML_UsingAspose(p_objMail.RTFBody);
                if (p_objMail.Attachments != null)
                {
                    foreach (TORTEZA.DalvoNix.Attachment objAttachment in p_objMail.Attachments)
                    {
                        if (objAttachment == null || objAttachment.IsEmbeded || objAttachment.AsArray == null)
                            continue;
                        MimeEntity objPart = objBody.Attachments.Add(String.IsNullOrEmpty(objAttachment.FileName) ? "Attachment" : objAttachment.FileName, objAttachment.AsArray);
                        if (!String.IsNullOrEmpty(objAttachment.ContentID))
                            objPart.ContentId = objAttachment.ContentID;
                    }
                }
                objMessage.Body = objBody.ToMessageBody();
                objMessage.WriteTo(p_strEmlPath);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MailManipulator", "convertEmailItemToEml", ex);
            }
            return false;
        }

        private static void AddAddresses(InternetAddressList p_objList, string p_strAddresses)
        {
            if (String.IsNullOrEmpty(p_strAddresses))
                return;
            foreach (string strAddress in p_strAddresses.Replace("\0", "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                MailboxAddress objAddress;
                if (MailboxAddress.TryParse(strAddress.Trim(), out objAddress))
                    p_objList.Add(objAddress);
                else
                    p_objList.Add(new MailboxAddress(strAddress.Trim(), ""));
            }
        }

        /// <summary>
        /// The RTF body as HTML, or null when it cannot be converted.
        /// </summary>
        public string Convert_RTF_to_HTML_UsingAspose(string p_strRtf)
        {
            try
            {
                if (!String.IsNullOrEmpty(p_strRtf))
                    return RtfPipe.Rtf.ToHtml(p_strRtf.Replace("\0", ""));
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MailManipulator", "Convert_RTF_to_HTML_UsingAspose", ex);
            }
            return null;
        }

        /// <summary>
        /// Splits a transport header block into header names and their values (one entry a
        /// header line, folded lines joined). With p_bDecode the values are RFC 2047 decoded.
        /// </summary>
        public void getInternetHeaderProps(string p_strHeaders, out Dictionary<string, ArrayList> p_dictHeaders, bool p_bDecode)
        {
            p_dictHeaders = new Dictionary<string, ArrayList>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (String.IsNullOrEmpty(p_strHeaders))
                    return;
                HeaderList objHeaders = HeaderList.Load(new MemoryStream(Encoding.UTF8.GetBytes(p_strHeaders.TrimEnd() + "\r\n\r\n")));
                foreach (Header objHeader in objHeaders)
                {
                    if (!p_dictHeaders.ContainsKey(objHeader.Field))
                        p_dictHeaders.Add(objHeader.Field, new ArrayList());
                    p_dictHeaders[objHeader.Field].Add(p_bDecode ? objHeader.Value : Encoding.UTF8.GetString(objHeader.RawValue).Trim());
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MailManipulator", "getInternetHeaderProps", ex);
            }
        }
    }
}
