using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ExportModule;
using Security.Tests.Helpers;
using TORTEZA.DalvoNix;
using TORTEZA.Reader.Reader2;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using static ExportModule.Settings;

namespace Security.Tests
{
    /// <summary>
    /// LIVE EXCHANGE and Office 365 export: a made EDB read by the EDB reader, exported by the
    /// export run (one mailbox writer per mapped mailbox, 016 over the Independentsoft stand-in)
    /// into the local mailbox store.
    /// </summary>
    public class ExchangeExportTests : IDisposable
    {
        readonly string store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["MailboxStorePath"] ?? "MailboxStore");
        readonly string dir = Path.Combine(Path.GetTempPath(), "exchtest_" + Guid.NewGuid().ToString("N"));
        readonly List<GenericMessageItem> read = new List<GenericMessageItem>();
        List<Folder> folders;

        public void Dispose()
        {
            foreach (string d in new[] { dir, store })
                if (Directory.Exists(d)) Directory.Delete(d, true);
        }

        /// <summary>A server folder of the store with its accounts.</summary>
        void Server(string host, params string[] accounts)
        {
            Directory.CreateDirectory(Path.Combine(store, host));
            File.WriteAllLines(Path.Combine(store, host, "Accounts.txt"), accounts);
        }

        /// <summary>The made 2010 database through the reader; its Inbox and Items folders.</summary>
        IReader2 Reader()
        {
            folders = new List<Folder>();
            IReader2 reader = ExportSource.Open(dir, "2010", folders);
            folders.RemoveAll(f => f.m_strFolderName == "Top of Information Store");
            reader.eGetMail += read.Add;
            reader.eventContactFound += read.Add;
            reader.eventCalendarFound += read.Add;
            reader.eventTaskFound += read.Add;
            reader.eventNoteFound += read.Add;
            reader.eventJournalFound += read.Add;
            reader.eventDistListFound += read.Add;
            return reader;
        }

        /// <summary>The mailbox table and credentials as the dialog leaves them: the source mailbox mapped to p_strMailbox.</summary>
        void Mapping(ExportAs type, ExchangeUserCredentials saved, string mailbox, string password)
        {
            bool exchange = type == ExportAs.EXCHANGE;
            GeneralSettings.m_strSelectedExportType = exchange ? "LIVE EXCHANGE" : "office365";
            GeneralSettings.m_objExchangeUserCredentials = exchange ? saved : null;
            GeneralSettings.m_objO365UserCredentials = exchange ? null : saved;
            GeneralSettings.m_useImpersonationExch = exchange && saved.UseImpersonation;
            GeneralSettings.m_UseImpersonationO365 = !exchange && saved.UseImpersonation;
            var table = new DataTable();
            foreach (string column in new[] { "File Path", "Selected Mailbox Name", exchange ? "Exchange Mailbox Name" : "Office 365 Account Name" })
                table.Columns.Add(column);
            if (password != null) table.Columns.Add("Account Password");
            table.Columns.Add("Validate", typeof(System.Drawing.Image));
            table.Columns.Add("ReaderId_MailboxId");
            var id = folders[0].m_objFolderID.m_objMailboxId;
            DataRow row = table.NewRow();
            row[0] = dir; row[1] = EdbMaker.MailboxName; row[2] = mailbox;
            if (password != null) row["Account Password"] = password;
            row["ReaderId_MailboxId"] = id.m_strReaderID + "_" + id.m_strMailboxID;
            table.Rows.Add(row);
            GeneralSettings.m_dtMailboxInfo = table;
            GeneralSettings.m_strDestinationFolderPath = "";
        }

        static XElement[] Items(string folder)
        {
            return Directory.GetFiles(folder, "*.xml").Select(f => XElement.Load(f)).ToArray();
        }

        [Theory]
        [InlineData(ExportAs.EXCHANGE, "127.0.0.1")]
        [InlineData(ExportAs.Office365, "outlook.office365.com")]
        public void TheTickedFoldersArriveInTheMappedMailboxWithTheirItemsAndAttachments(ExportAs type, string host)
        {
            Server(host, "admin@contoso.com\tAdm1n!", "john@contoso.com\tJ0hn!");
            IReader2 reader = Reader();
            Mapping(type, new ExchangeUserCredentials
            {
                UserAdmin = new Credentials("admin@contoso.com", "Adm1n!"), UseImpersonation = true,
                ExchangeServerIP = type == ExportAs.EXCHANGE ? host : null, ExchangeVersion = ExchangeVersion.Exchange2013
            }, "john@contoso.com", null);

            ExportRun run = ExportRun.Run(reader, folders, type, false);

            Assert.Equal(read.Count, run.SuccessCount);
            Assert.Equal(0, run.FailureCount);
            string top = Path.Combine(store, host, "john@contoso.com", EdbMaker.MailboxName, "Top of Information Store");
            XElement[] mails = Items(Path.Combine(top, "Inbox"));
            Assert.Equal(read.OfType<Mail>().Select(m => m.Subject).OrderBy(s => s), mails.Select(m => (string)m.Element("Subject")).OrderBy(s => s));
            Assert.All(mails, m => Assert.Equal("Message", m.Name.LocalName));
            Mail withAttachment = read.OfType<Mail>().Single(m => m.Attachments != null && m.Attachments.Count > 0);
            string file = Directory.GetFiles(Path.Combine(top, "Inbox"), "*.xml").Single(f => (string)XElement.Load(f).Element("Subject") == withAttachment.Subject);
            Assert.Equal(EdbMaker.AttachmentData, File.ReadAllBytes(Path.Combine(Path.ChangeExtension(file, null) + ".attachments", EdbMaker.AttachmentName)));
            Assert.Equal(new[] { "Appointment", "Contact", "DistributionList", "Journal", "Note", "Task" },
                Items(Path.Combine(top, "Items")).Select(i => i.Name.LocalName).OrderBy(n => n));
            Assert.False(Directory.Exists(Path.Combine(store, host, "admin@contoso.com", EdbMaker.MailboxName)));
        }

        [Fact]
        public void AWrongMailboxPasswordFailsTheLogonAndEveryItemOfTheMailbox()
        {
            Server("127.0.0.1", "john@contoso.com\tJ0hn!");
            IReader2 reader = Reader();
            Mapping(ExportAs.EXCHANGE, new ExchangeUserCredentials
            {
                UserAdmin = new Credentials("john@contoso.com", "wrong"), ExchangeServerIP = "127.0.0.1"
            }, "john@contoso.com", "wrong");

            ExportRun run = ExportRun.Run(reader, folders, ExportAs.EXCHANGE, false);

            Assert.Equal(0, run.SuccessCount);
            Assert.Equal(read.Count, run.FailureCount);
            Assert.Contains("logged on", run.Failures[0].ErrorMsg);
            Assert.False(Directory.Exists(Path.Combine(store, "127.0.0.1", "john@contoso.com")));
        }
    }
}
