using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EdbLogReader;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using Security.Tests.Helpers;
using Xunit;

namespace Security.Tests
{
    public class EdbLogReaderTests : IDisposable
    {
        const string Key = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
        readonly string dir = Path.Combine(Path.GetTempPath(), "edblog_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void Explore(string version)
        {
            string edb = EdbLogMaker.Make(dir, version);
            var p = new CreateParam { m_strSourcePath = edb, m_strDestinationPath = dir, m_strFileType = version };
            IReader2 r = new EdbLogFactory().CreateInstance(p, Key);
            Assert.NotNull(r);
            var folders = new List<Folder>(); var boxes = new List<Mailbox>(); var mails = new List<Mail>();
            r.eGetMailbox += m => boxes.Add((Mailbox)m);
            r.eGetFolder += f => folders.Add((Folder)f);
            r.eGetMail += m => mails.Add((Mail)m);
            bool ok = r.Scan(new ScanParams());
            foreach (var f in folders) Console.WriteLine(version + " folder " + f.m_folderPath);
            foreach (var f in folders.ToList()) r.GetFolderItems(new GetParams(), f.m_objFolderID);
            foreach (var m in mails) Console.WriteLine(version + " mail " + m.Subject + " " + m.SentOn + " " + m.m_strFolderPath);
            Assert.True(ok);
        }
    }
}
