using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CSVWriter;
using ExportModule;
using TORTEZA.DalvoNix;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace Security.Tests
{
    /// <summary>The CSV writer (014 over 013's CSVExport) with the columns the export run gives it.</summary>
    public class CsvExportTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "csvtest_" + Guid.NewGuid().ToString("N"));
        readonly Folder inbox = new Folder(new FolderID("r", "m", "f"), "John Smith", "p", "Inbox", false);
        readonly List<ItemInfo> done = new List<ItemInfo>(), failed = new List<ItemInfo>();

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        IWriter Writer(Mode mode, long sizeLimit = 0)
        {
            Directory.CreateDirectory(dir);
            var writer = new CSV_Writer_Factory().CreateInstance(new CreateWriterParams
            {
                objMode = mode, p_strPath = dir, SizeLimit = sizeLimit, csv_headers = ExportRun.CsvHeaders("Inbox.csv")
            });
            writer.DiskFullContinue = true;
            writer.OnExportSuccess += done.Add;
            writer.OnExportFailure += failed.Add;
            return writer;
        }

        static Mail Mail(string subject, string body, params Attachment[] attachments)
        {
            return new Mail
            {
                Subject = subject, Body = body, m_objIPMClassType = IPMClassType.Mail,
                m_objMailID = new MailID("r", "m", "f", subject), Attachments = new ArrayList(attachments)
            };
        }

        bool Add(IWriter writer, GenericMessageItem item)
        {
            return writer.AddItem(inbox, new TORTEZA.Writer.CreateParams
            {
                objGenericMsgItem = item, DestinationFolderPath = dir, TempStorageFolderPath = dir
            });
        }

        string[] Lines(string name)
        {
            return File.ReadAllLines(Path.Combine(dir, name)).Where(l => l.Length > 0).ToArray();
        }

        [Fact]
        public void MailsGoUnderTheirHeaderWithTheAttachmentNamesInOneCell()
        {
            var writer = Writer(Mode.New);
            Assert.True(Add(writer, Mail("First", "Hello", new Attachment { FileName = "a.txt" }, new Attachment { DisplayName = "b.pdf" })));
            Assert.True(Add(writer, new Mail { Subject = "Second", HTMLBody = "<p>Hi &amp; bye</p>", m_objMailID = new MailID("r", "m", "f", "2") }));
            writer.Release();

            var lines = Lines("Inbox.csv");
            var header = lines[0].Split(',').ToList();
            Assert.Equal(3, lines.Length);
            var first = lines[1].Split(',');
            Assert.Equal("First", first[header.IndexOf("Subject")]);
            Assert.Contains("a.txt , b.pdf", lines[1]);
            Assert.Equal("Hi & bye", lines[2].Split(',')[header.IndexOf("HTMLBody")]);
            Assert.Equal(2, done.Count);
        }

        [Fact]
        public void AppendModeAddsRowsToTheFileWithoutASecondHeader()
        {
            var writer = Writer(Mode.New);
            Add(writer, Mail("Old", "x"));
            writer.Release();

            writer = Writer(Mode.Append);
            Assert.True(Add(writer, Mail("New", "y")));
            writer.Release();

            var lines = Lines("Inbox.csv");
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("Subject,", lines[0]);
            Assert.StartsWith("New,", lines[2]);
            Assert.Single(Directory.GetFiles(dir));
        }

        [Fact]
        public void SizeLimitStartsANewFileWithItsOwnHeader()
        {
            var writer = Writer(Mode.New, 1);
            var big = new string('x', 700 * 1024);
            for (int i = 0; i < 3; i++) Assert.True(Add(writer, Mail("M" + i, big)));
            writer.Release();

            var first = Lines("Inbox.csv");
            var second = Lines("Inbox(1).csv");
            Assert.Equal(3, first.Length);
            Assert.Equal(2, second.Length);
            Assert.Equal(first[0], second[0]);
            Assert.StartsWith("M2,", second[1]);
        }

        [Fact]
        public void AnItemOfAKindWithoutColumnsFailsAndWritesNoRow()
        {
            var writer = Writer(Mode.New);
            Add(writer, Mail("Mail", "x"));
            Assert.False(Add(writer, new TaskItem { Subject = "Task", m_objIPMClassType = IPMClassType.Task }));
            writer.Release();

            Assert.Equal(2, Lines("Inbox.csv").Length);
            Assert.Equal("Task", failed.Single().Subject ?? "Task");
            Assert.Single(done);
        }
    }
}
