// Stand-in for Chilkat.Email (the commercial Chilkat .NET mail component, not served here): the
// members the EDB reader calls to build and read .eml files, handed on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Chilkat
{
    public class Email
    {
        private MimeMessage m_message = new MimeMessage();
        private string m_plainBody;
        private string m_htmlBody;
        private string m_charset;
        private readonly List<MimePart> m_attachments = new List<MimePart>();
        private long m_size;

        /// <summary>
        /// VerboseLogging is only kept as a flag in this stub and turns no logging on, whereas in
        /// Chilkat setting it makes LastErrorText record a detailed log of each call.
        /// </summary>
        public bool VerboseLogging { get; set; }

        public string Subject
        {
            get { return m_message.Subject ?? ""; }
            set { m_message.Subject = value; }
        }

        public DateTime EmailDate
        {
            get { return m_message.Date.LocalDateTime; }
            set { m_message.Date = new DateTimeOffset(value); }
        }

        /// <summary>The sender as "Name &lt;address&gt;"; a bare name or address is taken as given.</summary>
        public string From
        {
            get { return m_message.From.Count == 0 ? "" : m_message.From[0].ToString(); }
            set
            {
                m_message.From.Clear();
                if (string.IsNullOrEmpty(value)) return;
                string name = value, address = "";
                int lt = value.IndexOf('<'), gt = value.LastIndexOf('>');
                if (lt >= 0 && gt > lt)
                {
                    name = value.Substring(0, lt).Trim().Trim('"').Trim();
                    address = value.Substring(lt + 1, gt - lt - 1).Trim();
                }
                else if (value.Contains("@"))
                {
                    name = "";
                    address = value.Trim();
                }
                m_message.From.Add(new MailboxAddress(name, address));
            }
        }

        public string FromAddress => m_message.From.Mailboxes.Select(m => m.Address).FirstOrDefault() ?? "";
        public string FromName => m_message.From.Mailboxes.Select(m => m.Name).FirstOrDefault() ?? "";

        /// <summary>The charset of the HTML body, or "" before one is set.</summary>
        public string Charset => m_charset ?? "";

        /// <summary>The full header block of the message.</summary>
        public string Header
        {
            get
            {
                StringBuilder text = new StringBuilder();
                foreach (Header h in Build().Headers) text.Append(h.ToString()).Append("\r\n");
                return text.ToString();
            }
        }

        /// <summary>The size in bytes of the loaded (or built) message.</summary>
        public int Size
        {
            get
            {
                if (m_size > 0) return (int)m_size;
                using (MemoryStream stream = new MemoryStream()) { Build().WriteTo(stream); return (int)stream.Length; }
            }
        }

        /// <summary>
        /// Body has only a setter in this stub, and it sets the plain-text part, whereas Chilkat's
        /// Email.Body can also be read.
        /// </summary>
        public string Body { set { m_plainBody = value; } }

        public void AddHeaderField(string name, string value) => m_message.Headers.Add(name, value ?? "");

        public void AddTo(string friendlyName, string emailAddress) => m_message.To.Add(Address(friendlyName, emailAddress));
        public void AddCC(string friendlyName, string emailAddress) => m_message.Cc.Add(Address(friendlyName, emailAddress));
        public void AddBcc(string friendlyName, string emailAddress) => m_message.Bcc.Add(Address(friendlyName, emailAddress));

        private static MailboxAddress Address(string name, string address)
        {
            return new MailboxAddress(name ?? "", address ?? "");
        }

        public int NumTo => m_message.To.Count;
        public int NumCC => m_message.Cc.Count;
        public int NumBcc => m_message.Bcc.Count;
        public string GetTo(int index) => m_message.To[index].ToString();
        public string GetCC(int index) => m_message.Cc[index].ToString();
        public string GetBcc(int index) => m_message.Bcc[index].ToString();

        public void SetHtmlBody(string html)
        {
            m_htmlBody = string.IsNullOrEmpty(html) ? null : html;
            if (m_htmlBody != null && m_charset == null) m_charset = "utf-8";
        }

        /// <summary>Sets the HTML body from bytes in the given charset.</summary>
        public void SetMbHtmlBody(string charset, byte[] data)
        {
            Encoding enc;
            try { enc = Encoding.GetEncoding(charset); } catch (Exception) { enc = Encoding.UTF8; }
            m_charset = charset;
            m_htmlBody = data == null ? null : enc.GetString(data);
        }

        public void AddDataAttachment(string fileName, byte[] data)
        {
            MimePart part = new MimePart(MimeTypes.GetMimeType(fileName ?? "attachment"))
            {
                Content = new MimeContent(new MemoryStream(data ?? new byte[0])),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = fileName
            };
            m_attachments.Add(part);
        }

        public bool HasPlainTextBody() => !string.IsNullOrEmpty(m_plainBody);
        public bool HasHtmlBody() => !string.IsNullOrEmpty(m_htmlBody);
        public string GetPlainTextBody() => m_plainBody ?? "";
        public string GetHtmlBody() => m_htmlBody ?? "";

        public int NumAttachments => m_attachments.Count;
        public string GetAttachmentFilename(int index) => m_attachments[index].FileName ?? "";
        public string GetAttachmentContentID(int index) => m_attachments[index].ContentId ?? "";

        public byte[] GetAttachmentData(int index)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                m_attachments[index].Content.DecodeTo(stream);
                return stream.ToArray();
            }
        }

        private MimeMessage Build()
        {
            BodyBuilder builder = new BodyBuilder();
            if (m_plainBody != null) builder.TextBody = m_plainBody;
            if (m_htmlBody != null) builder.HtmlBody = m_htmlBody;
            MimeEntity body = builder.ToMessageBody();
            if (m_attachments.Count > 0)
            {
                Multipart mixed = new Multipart("mixed");
                if (body != null) mixed.Add(body);
                foreach (MimePart part in m_attachments) mixed.Add(part);
                body = mixed;
            }
            m_message.Body = body ?? new TextPart("plain") { Text = "" };
            return m_message;
        }

        /// <summary>The whole message as MIME text.</summary>
        public string GetMime()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Build().WriteTo(stream);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public bool SaveEml(string path)
        {
            try
            {
                Build().WriteTo(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool LoadEml(string path)
        {
            try
            {
                m_message = MimeMessage.Load(path);
                m_size = new FileInfo(path).Length;
                m_plainBody = m_message.TextBody;
                m_htmlBody = m_message.HtmlBody;
                TextPart html = m_message.BodyParts.OfType<TextPart>().FirstOrDefault(p => p.IsHtml);
                m_charset = html == null ? null : html.ContentType.Charset;
                m_attachments.Clear();
                m_attachments.AddRange(m_message.Attachments.OfType<MimePart>());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
