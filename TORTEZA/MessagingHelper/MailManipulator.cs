/*
 * Converts between the program's Mail and AppointmentItem objects and mail formats: Chilkat reads
 * an .eml into a Mail, MimeKit writes a Mail back out as MIME, and header blocks are split into
 * name/value lists. MailHeaderPropertiesMapping does not return its mail; it puts it in the public
 * m_objMail field, so callers read that field after a true return, and each successful call
 * replaces it. convertEmailItemToEml passes each recipient list through AddAddresses. When a mail
 * has only an RTF body, it uses Convert_RTF_to_HTML_UsingAspose. Failures in the writer, RTF and
 * header methods are logged through the shared static m_objLogFile and become false, null or an
 * empty dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Logger;
using MimeKit;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Mail helpers of the readers: a mail's MD5 (to tell duplicates apart), a mail read back from
    /// an .eml, and the readable text of an appointment's recurrence; and of the writers: a mail item
    /// to an .eml file, RTF bodies to HTML, transport headers to name/values.
    /// </summary>
    public class MailManipulator
    {
        /// <summary>The mail MailHeaderPropertiesMapping read.</summary>
        public Mail m_objMail;

        /// <summary>
        /// MD5 (hex) over what makes a mail: sender, recipients, subject, sent time, body and the
        /// attachments' names and bytes.
        /// </summary>
        public string GetMD5Value(Mail p_objMail)
        {
            // The '\n' separators keep neighbouring fields apart: To "ab" with CC "c" and To "a"
            // with CC "bc" would otherwise hash alike.
            StringBuilder text = new StringBuilder();
            // Only the first non-null body enters the hash, so HTML and RTF count only when Body
            // is null. SentOn enters as ticks, which does not depend on culture formatting.
            text.Append(p_objMail.SenderEmailAddress).Append('\n').Append(p_objMail.To).Append('\n').Append(p_objMail.CC).Append('\n')
                .Append(p_objMail.BCC).Append('\n').Append(p_objMail.Subject).Append('\n').Append(p_objMail.SentOn.Ticks).Append('\n')
                .Append(p_objMail.Body ?? p_objMail.HTMLBody ?? p_objMail.RTFBody);
            using (MD5 md5 = MD5.Create())
            {
                byte[] head = Encoding.UTF8.GetBytes(text.ToString());
                // TransformBlock with a null output buffer only advances the hash state, so the
                // attachments join the same digest without building one large buffer.
                md5.TransformBlock(head, 0, head.Length, null, 0);
                if (p_objMail.Attachments != null)
                {
                    // Attachments is an untyped list; entries that are not an Attachment are
                    // skipped instead of failing a cast.
                    foreach (object o in p_objMail.Attachments)
                    {
                        Attachment att = o as Attachment;
                        if (att == null) continue;
                        // Each attachment adds its name and then its bytes, so reordering the
                        // attachments changes the hash.
                        byte[] name = Encoding.UTF8.GetBytes(att.FileName ?? "");
                        md5.TransformBlock(name, 0, name.Length, null, 0);
                        if (att.AsArray != null) md5.TransformBlock(att.AsArray, 0, att.AsArray.Length, null, 0);
                    }
                }
                // The empty final block closes the digest; md5.Hash can only be read after this
                // call.
                md5.TransformFinalBlock(new byte[0], 0, 0);
                // The 16 hash bytes become 32 uppercase hex digits once BitConverter's dashes are
                // removed.
                return BitConverter.ToString(md5.Hash).Replace("-", "");
            }
        }

        /// <summary>
        /// Reads the .eml at p_strEmlPath into m_objMail: its header properties (sender,
        /// recipients, subject, date, message ID, the header block), bodies and attachments (less
        /// those the filter excludes). The mail takes p_strFolderPath. False when the file cannot
        /// be read.
        /// </summary>
        public bool MailHeaderPropertiesMapping(string p_strEmlPath, string p_strFolderPath, string p_strDestFolderPath, AttachFilterOptions p_objAttachFilter)
        {
            Chilkat.Email eml = new Chilkat.Email();
            // Returns before anything is assigned, so on a missing path, a missing file or a
            // failed load m_objMail still holds the previous mail.
            if (string.IsNullOrEmpty(p_strEmlPath) || !File.Exists(p_strEmlPath) || !eml.LoadEml(p_strEmlPath))
                return false;
            Mail mail = new Mail();
            mail.FolderPath = p_strFolderPath;
            // NUL characters become spaces, so the subject keeps its length.
            mail.Subject = eml.Subject.Replace('\0', ' ');
            mail.SenderName = eml.FromName;
            mail.SenderEmailAddress = eml.FromAddress;
            // Two To addresses give "a@x;b@y"; a count of 0 gives an empty string.
            mail.To = Join(eml.NumTo, eml.GetTo);
            mail.CC = Join(eml.NumCC, eml.GetCC);
            mail.BCC = Join(eml.NumBcc, eml.GetBcc);
            // The .eml supplies one date, so the sent and received times are both set from it.
            mail.SentOn = eml.EmailDate;
            mail.ReceivedDateTime = eml.EmailDate;
            mail.TransportMessageHeader = eml.Header;
            mail.Size = eml.Size;
            if (eml.HasPlainTextBody()) mail.Body = eml.GetPlainTextBody();
            if (eml.HasHtmlBody())
            {
                mail.HTMLBody = eml.GetHtmlBody();
                mail.ByteArrHtmlBody = Encoding.UTF8.GetBytes(mail.HTMLBody);
            }
            // An HTML part makes the format HTML even when a plain text part also exists.
            mail.BodyFormat = eml.HasHtmlBody() ? (int)Mail.MailBodyFormat.olFormatHTML : (int)Mail.MailBodyFormat.olFormatPlain;
            mail.Attachments = new ArrayList();
            for (int i = 0; i < eml.NumAttachments; i++)
            {
                Attachment att = new Attachment();
                att.FileName = eml.GetAttachmentFilename(i);
                // The extension keeps its dot ("a.PDF" gives ".PDF") and is empty when the name
                // has no dot.
                att.Extension = string.IsNullOrEmpty(att.FileName) ? "" : Path.GetExtension(att.FileName);
                // The extension, lower-cased and without its dot, is tested as a substring of
                // ExtToExclude: ".doc" is left out when ExtToExclude is "docx;pdf". Skipped
                // attachments never have their data read.
                if (p_objAttachFilter != null && (p_objAttachFilter.ExcludeAll || (p_objAttachFilter.ExcludeSpecific && !string.IsNullOrEmpty(att.Extension)
                    && !string.IsNullOrEmpty(p_objAttachFilter.ExtToExclude) && p_objAttachFilter.ExtToExclude.ToLower().Contains(att.Extension.ToLower().TrimStart('.')))))
                    continue;
                att.AsArray = eml.GetAttachmentData(i);
                // FileSize is the byte count of the data, or 0 when there is no data.
                att.FileSize = att.AsArray == null ? 0 : att.AsArray.Length;
                att.ContentID = eml.GetAttachmentContentID(i);
                mail.Attachments.Add(att);
            }
            // Counts kept attachments only; filtered ones are not included.
            mail.AttachmentCount = mail.Attachments.Count;
            m_objMail = mail;
            return true;
        }

        /// <summary>
        /// Calls the getter for indexes 0 to count-1 and joins the results with ';'.
        /// </summary>
        private static string Join(int p_intCount, Func<int, string> p_get)
        {
            string[] all = new string[p_intCount];
            for (int i = 0; i < p_intCount; i++) all[i] = p_get(i);
            return string.Join(";", all);
        }

        /// <summary>
        /// Sets the appointment's RecurrenceString from its recurrence, e.g. "Occurs every 2 day(s)
        /// effective 01/02/2020 until 01/03/2020".
        /// </summary>
        public void SetRecurrenceString(ref AppointmentItem p_objAppointment)
        {
            Recurrence rec = p_objAppointment.RecurrenceObject;
            // Without a recurrence object, RecurrenceString is left unchanged.
            if (rec == null) return;
            int interval = 0;
            bool noEnd = false;
            string unit;
            // Any pattern other than daily, weekly or monthly is described as yearly.
            switch (rec.RecurrencePattern)
            {
                case RecType.Daily:
                    unit = "day(s)";
                    // When a pattern's detail object is null, interval stays 0 and noEnd stays
                    // false.
                    if (rec.DailyRecurrence != null) { interval = rec.DailyRecurrence.Interval; noEnd = rec.DailyRecurrence.NoEndDate; }
                    break;
                case RecType.Weekly:
                    unit = "week(s)";
                    // The WeekDays text is appended after " on ".
                    if (rec.WeeklyRecurrence != null) { interval = rec.WeeklyRecurrence.Interval; noEnd = rec.WeeklyRecurrence.NoEndDate; if (!string.IsNullOrEmpty(rec.WeeklyRecurrence.WeekDays)) unit += " on " + rec.WeeklyRecurrence.WeekDays; }
                    break;
                case RecType.Monthly:
                    unit = "month(s)";
                    if (rec.MonthlyRecurrence != null) { interval = rec.MonthlyRecurrence.Interval; noEnd = rec.MonthlyRecurrence.NoEndDate; }
                    break;
                default:
                    unit = "year(s)";
                    if (rec.YearlyRecurrence != null) { interval = rec.YearlyRecurrence.Interval; noEnd = rec.YearlyRecurrence.NoEndDate; }
                    break;
            }
            // An interval of 0 or 1 is left out: interval 1 gives "Occurs every week(s)", interval
            // 3 gives "Occurs every 3 week(s)".
            string text = "Occurs every " + (interval > 1 ? interval + " " : "") + unit;
            // DateTime.MinValue marks an unset date and is skipped. ToShortDateString follows the
            // current culture.
            if (rec.RecurrenceStartDate != DateTime.MinValue) text += " effective " + rec.RecurrenceStartDate.ToShortDateString();
            // A set end date is still left out when the pattern says it has no end date.
            if (!noEnd && rec.RecurrenceEndDate != DateTime.MinValue) text += " until " + rec.RecurrenceEndDate.ToShortDateString();
            p_objAppointment.RecurrenceString = text;
        }

        /// <summary>
        /// Static, so every instance shares this one logger.
        /// </summary>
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
                // A From entry is added when either the name or the address is present; the
                // missing part becomes an empty string.
                if (!String.IsNullOrEmpty(p_objMail.SenderEmailAddress) || !String.IsNullOrEmpty(p_objMail.SenderName))
                    objMessage.From.Add(new MailboxAddress(p_objMail.SenderName ?? "", p_objMail.SenderEmailAddress ?? ""));
                AddAddresses(objMessage.To, p_objMail.To);
                AddAddresses(objMessage.Cc, p_objMail.CC);
                AddAddresses(objMessage.Bcc, p_objMail.BCC);
                objMessage.Subject = p_objMail.Subject ?? "";
                // A SentOn of DateTime.MinValue is not copied, so this code sets no date.
                if (p_objMail.SentOn > DateTime.MinValue)
                    objMessage.Date = new DateTimeOffset(p_objMail.SentOn);
                if (!String.IsNullOrEmpty(p_objMail.InternetMessageID))
                    objMessage.MessageId = p_objMail.InternetMessageID.Trim('<', '>', ' ');
                // Only HIGH and LOW are mapped; NORMAL or any other code leaves MimeKit's
                // importance untouched.
                if (p_objMail.Importance == (int)Constants.OutlookImportance.HIGH)
                    objMessage.Importance = MessageImportance.High;
                else if (p_objMail.Importance == (int)Constants.OutlookImportance.LOW)
                    objMessage.Importance = MessageImportance.Low;

                BodyBuilder objBody = new BodyBuilder();
                // The plain body is copied even when null. HTML takes precedence over RTF, and RTF
                // is converted only when there is no HTML body; a failed conversion leaves
                // HtmlBody null.
                objBody.TextBody = p_objMail.Body;
                if (!String.IsNullOrEmpty(p_objMail.HTMLBody))
                    objBody.HtmlBody = p_objMail.HTMLBody;
                else if (!String.IsNullOrEmpty(p_objMail.RTFBody))
                    objBody.HtmlBody = Convert_RTF_to_HTML_UsingAspose(p_objMail.RTFBody);
                if (p_objMail.Attachments != null)
                {
                    // The foreach casts every entry to Attachment, so an entry of another type
                    // throws; the catch logs it and the method returns false.
                    foreach (TORTEZA.DalvoNix.Attachment objAttachment in p_objMail.Attachments)
                    {
                        // Embedded attachments and attachments without data are not written to the
                        // .eml.
                        if (objAttachment == null || objAttachment.IsEmbeded || objAttachment.AsArray == null)
                            continue;
                        // A nameless attachment is saved under the name "Attachment".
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
                // Any failure, including the file write, is logged and reported as false; a partly
                // written file is not removed.
                m_objLogFile.LogError("MailManipulator", "convertEmailItemToEml", ex);
            }
            return false;
        }

        /// <summary>
        /// NULs are removed and empty entries dropped before parsing. An entry MimeKit cannot parse
        /// is kept with the entry as its display name and an empty address, so a bare "Sales Team"
        /// still appears as a recipient.
        /// </summary>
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
                // NULs are stripped before RtfPipe parses the text; a null or empty input returns
                // null without parsing.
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
            // The dictionary is created first, so callers get an empty one on null input or a
            // parse failure. Keys ignore case, so "Received" and "RECEIVED" share one list.
            p_dictHeaders = new Dictionary<string, ArrayList>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (String.IsNullOrEmpty(p_strHeaders))
                    return;
                // The block is trimmed and ended with a blank line so that HeaderList.Load sees a
                // complete header section.
                HeaderList objHeaders = HeaderList.Load(new MemoryStream(Encoding.UTF8.GetBytes(p_strHeaders.TrimEnd() + "\r\n\r\n")));
                foreach (Header objHeader in objHeaders)
                {
                    // Repeated headers, such as several Received lines, collect in their order
                    // under one key.
                    if (!p_dictHeaders.ContainsKey(objHeader.Field))
                        p_dictHeaders.Add(objHeader.Field, new ArrayList());
                    // Without decoding, the raw bytes are read as UTF-8 and trimmed only at the
                    // ends, so any internal folding stays in the value.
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
