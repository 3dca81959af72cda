// Stand-in for the Exchange / Office 365 server behind Independentsoft.Exchange (EWS): a local
// mailbox store. Its place is the appSetting "MailboxStorePath" (relative to the program folder).
// Layout: <store>\<server host>\Accounts.txt (one "address<TAB>password" a line: the accounts the
// server knows), <store>\<server host>\<address>\ (the mailbox root), folders as directories (a
// ".folder" file holds the display name and class), items as <id>.xml files holding what the
// client sent, attachments in <id>.attachments\ beside them. Every URL the client names reaches
// only this store: the host part picks the server folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Independentsoft.Exchange
{
    internal static class MailboxStore
    {
        internal const string MsgFolderRootName = "Top of Information Store";

        internal static string Root
        {
            get
            {
                string path = ConfigurationManager.AppSettings["MailboxStorePath"];
                if (string.IsNullOrEmpty(path))
                    path = "MailboxStore";
                return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(MailboxStore).Assembly.Location), path));
            }
        }

        /// <summary>The server folder an EWS or autodiscover URL reaches, or an exception like an unreachable host.</summary>
        internal static string ServerFolder(string url)
        {
            string host = new Uri(url).Host;
            string dir = Path.Combine(Root, host);
            if (!Directory.Exists(dir))
                throw new ServiceRequestException("Unable to connect to the remote server " + host + ".");
            return dir;
        }

        internal static IEnumerable<string> ServerFolders()
        {
            return Directory.Exists(Root) ? Directory.GetDirectories(Root) : new string[0];
        }

        /// <summary>The password of an account the server knows, or null.</summary>
        internal static string Password(string serverDir, string address)
        {
            string file = Path.Combine(serverDir, "Accounts.txt");
            if (address == null || !File.Exists(file))
                return null;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length >= 2 && string.Equals(parts[0].Trim(), address.Trim(), StringComparison.OrdinalIgnoreCase))
                    return parts[1];
            }
            return null;
        }

        internal static void CheckCredential(string serverDir, NetworkCredential credential)
        {
            string password = credential == null ? null : Password(serverDir, credential.UserName);
            if (password == null || password != credential.Password)
                throw new ServiceRequestException("The request failed. The remote server returned an error: (401) Unauthorized.");
        }

        internal static string SafeName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            name = name.Trim().TrimEnd('.');
            return name.Length == 0 ? "_" : name;
        }

        internal static string ToId(string fullPath)
        {
            return fullPath.Substring(Root.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
        }

        internal static string FromId(string id)
        {
            if (string.IsNullOrEmpty(id) || id.Contains(".."))
                throw new ServiceRequestException("Id is malformed.");
            return Path.Combine(Root, id.Replace('/', Path.DirectorySeparatorChar));
        }

        internal static Folder ReadFolder(string dir)
        {
            string meta = Path.Combine(dir, ".folder");
            Folder folder = new Folder(Path.GetFileName(dir), FolderClass.MailFolder);
            if (File.Exists(meta))
            {
                string[] lines = File.ReadAllLines(meta);
                if (lines.Length > 0) folder.DisplayName = lines[0];
                FolderClass fc;
                if (lines.Length > 1 && Enum.TryParse(lines[1], out fc)) folder.FolderClass = fc;
            }
            folder.FolderId = new FolderId(ToId(dir));
            return folder;
        }

        internal static string CreateFolder(string parentDir, string displayName, FolderClass folderClass)
        {
            string dir = Path.Combine(parentDir, SafeName(displayName));
            if (Directory.Exists(dir))
                throw new ServiceRequestException("A folder with the specified name already exists.");
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, ".folder"), new[] { displayName, folderClass.ToString() });
            return dir;
        }

        internal static string NewItemPath(string folderDir)
        {
            return Path.Combine(folderDir, Guid.NewGuid().ToString("N").Substring(0, 16) + ".xml");
        }

        internal static string AttachmentDir(string ownerFile)
        {
            return Path.Combine(Path.GetDirectoryName(ownerFile), Path.GetFileNameWithoutExtension(ownerFile) + ".attachments");
        }

        // ---- what the client sent, as XML ----

        internal static void WriteItem(string file, Item item)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter w = XmlWriter.Create(file, settings))
            {
                w.WriteStartDocument();
                WriteObject(w, item.GetType().Name, item);
                w.WriteEndDocument();
            }
        }

        static void WriteObject(XmlWriter w, string name, object value)
        {
            w.WriteStartElement(name);
            foreach (PropertyInfo p in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0 || p.Name == "ItemId")
                    continue;
                WriteValue(w, p.Name, p.GetValue(value, null));
            }
            w.WriteEndElement();
        }

        static void WriteValue(XmlWriter w, string name, object v)
        {
            if (v == null || v is byte[] || v is Item)
                return;
            Type t = v.GetType();
            if (v is string)
            {
                if (((string)v).Length > 0)
                    w.WriteElementString(name, Clean((string)v));
            }
            else if (v is DateTime)
            {
                if ((DateTime)v != DateTime.MinValue)
                    w.WriteElementString(name, ((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ss"));
            }
            else if (t.IsEnum)
            {
                // The first name declared for the value (the stand-in's enums declare aliases after it).
                string text = Enum.GetNames(t).First(n => Enum.Parse(t, n).Equals(v));
                if (!text.Equals("None", StringComparison.OrdinalIgnoreCase))
                    w.WriteElementString(name, text);
            }
            else if (t.IsPrimitive || v is decimal || v is TimeSpan)
            {
                if (v is bool || !v.Equals(Activator.CreateInstance(t)))
                    w.WriteElementString(name, Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (v is IEnumerable)
            {
                List<object> entries = ((IEnumerable)v).Cast<object>().ToList();
                if (entries.Count == 0)
                    return;
                w.WriteStartElement(name);
                foreach (object e in entries)
                {
                    if (e is string)
                        w.WriteElementString("Value", Clean((string)e));
                    else if (e != null && e.GetType().IsEnum)
                        w.WriteElementString("Value", Enum.GetNames(e.GetType()).First(n => Enum.Parse(e.GetType(), n).Equals(e)));
                    else if (e != null)
                        WriteObject(w, e.GetType().Name, e);
                }
                w.WriteEndElement();
            }
            else
            {
                WriteObject(w, name, v);
            }
        }

        static string Clean(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
                if (XmlConvert.IsXmlChar(c) || char.IsSurrogate(c)) sb.Append(c);
            return sb.ToString();
        }
    }
}
