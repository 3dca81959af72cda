// Stand-in for Independentsoft.Exchange.Service (the EWS client), only the members the project
// calls. It talks to the local mailbox store (MailboxStore.cs) instead of a server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Independentsoft.Exchange
{
    public class Service
    {
        private readonly string m_url;
        private readonly NetworkCredential m_credential;

        public Service(string url, NetworkCredential credential)
        {
            m_url = url;
            m_credential = credential;
        }

        /// <summary>
        /// Kept but never read here, while the library sends the requested server version along
        /// with its requests.
        /// </summary>
        public RequestServerVersion RequestServerVersion { get; set; }

        public Identity ExchangeImpersonation { get; set; }

        /// <summary>The root folder of the mailbox this session acts for, after the server's checks.</summary>
        private string MailboxDir()
        {
            // Every call here works on a local directory picked from the URL, after MailboxStore
            // checks the credential, whereas the library sends EWS requests to the server at that
            // URL.
            string serverDir = MailboxStore.ServerFolder(m_url);
            MailboxStore.CheckCredential(serverDir, m_credential);
            string address = ExchangeImpersonation != null ? ExchangeImpersonation.PrimarySmtpAddress : m_credential.UserName;
            if (MailboxStore.Password(serverDir, address) == null)
                throw new ServiceRequestException("The SMTP address has no mailbox associated with it.");
            string dir = Path.Combine(serverDir, MailboxStore.SafeName(address));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private string StandardDir(StandardFolder folder)
        {
            string root = MailboxDir();
            if (folder == StandardFolder.MailboxRoot)
                return root;
            string top = Path.Combine(root, MailboxStore.MsgFolderRootName);
            if (!Directory.Exists(top))
                MailboxStore.CreateFolder(root, MailboxStore.MsgFolderRootName, FolderClass.MailFolder);
            if (folder == StandardFolder.MsgFolderRoot)
                return top;
            string dir = Path.Combine(top, folder.ToString());
            if (!Directory.Exists(dir))
            {
                FolderClass fc = folder == StandardFolder.Journal ? FolderClass.JournalFolder
                    : folder == StandardFolder.Notes ? FolderClass.NoteFolder
                    : folder == StandardFolder.Calendar ? FolderClass.CalendarFolder
                    : folder == StandardFolder.Contacts ? FolderClass.ContactsFolder
                    : folder == StandardFolder.Tasks ? FolderClass.TasksFolder : FolderClass.MailFolder;
                MailboxStore.CreateFolder(top, folder.ToString(), fc);
            }
            return dir;
        }

        private string FolderDir(FolderId id)
        {
            string root = MailboxDir();
            if (id == null)
                throw new ServiceRequestException("Id is malformed.");
            string dir = MailboxStore.FromId(id.Id);
            if (!Directory.Exists(dir) || !(dir + Path.DirectorySeparatorChar).StartsWith(root + Path.DirectorySeparatorChar))
                throw new ServiceRequestException("The specified object was not found in the store.");
            return dir;
        }

        public FindFolderResponse FindFolder(StandardFolder parent, FolderQueryTraversal traversal)
        {
            return Find(StandardDir(parent), traversal);
        }

        public FindFolderResponse FindFolder(FolderId parent, FolderQueryTraversal traversal)
        {
            return Find(FolderDir(parent), traversal);
        }

        private static FindFolderResponse Find(string dir, FolderQueryTraversal traversal)
        {
            FindFolderResponse response = new FindFolderResponse();
            SearchOption option = traversal == FolderQueryTraversal.Deep ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (string sub in Directory.GetDirectories(dir, "*", option).Where(d => File.Exists(Path.Combine(d, ".folder"))).OrderBy(d => d))
                response.Folders.Add(MailboxStore.ReadFolder(sub));
            return response;
        }

        public FolderId CreateFolder(Folder folder, StandardFolder parent)
        {
            return new FolderId(MailboxStore.ToId(MailboxStore.CreateFolder(StandardDir(parent), folder.DisplayName, folder.FolderClass)));
        }

        public FolderId CreateFolder(Folder folder, FolderId parent)
        {
            return new FolderId(MailboxStore.ToId(MailboxStore.CreateFolder(FolderDir(parent), folder.DisplayName, folder.FolderClass)));
        }

        public FolderId CreateFolder(string displayName, StandardFolder parent)
        {
            return CreateFolder(new Folder(displayName, FolderClass.MailFolder), parent);
        }

        public Folder GetFolder(FolderId id)
        {
            return MailboxStore.ReadFolder(FolderDir(id));
        }

        /// <summary>
        /// The property list is ignored and the whole folder is read, whereas the library asks the
        /// server only for the listed properties.
        /// </summary>
        public Folder GetFolder(FolderId id, IList<PropertyPath> properties)
        {
            return GetFolder(id);
        }

        public ItemId CreateItem(Item item, FolderId folder)
        {
            return Create(item, FolderDir(folder));
        }

        public ItemId CreateItem(Item item, StandardFolder folder)
        {
            return Create(item, StandardDir(folder));
        }

        private static ItemId Create(Item item, string dir)
        {
            string file = MailboxStore.NewItemPath(dir);
            MailboxStore.WriteItem(file, item);
            item.ItemId = new ItemId(MailboxStore.ToId(file));
            return item.ItemId;
        }

        private string ItemFile(string id)
        {
            string root = MailboxDir();
            string file = MailboxStore.FromId(id);
            if (!File.Exists(file) || !file.StartsWith(root + Path.DirectorySeparatorChar))
                throw new ServiceRequestException("The specified object was not found in the store.");
            return file;
        }

        public Response MoveItem(ItemId id, FolderId folder)
        {
            string file = ItemFile(id.Id);
            string target = Path.Combine(FolderDir(folder), Path.GetFileName(file));
            File.Move(file, target);
            if (Directory.Exists(MailboxStore.AttachmentDir(file)))
                Directory.Move(MailboxStore.AttachmentDir(file), MailboxStore.AttachmentDir(target));
            ItemInfoResponse response = new ItemInfoResponse();
            response.Items.Add(new Item { ItemId = new ItemId(MailboxStore.ToId(target)) });
            return response;
        }

        public AttachmentId CreateAttachment(Attachment attachment, ItemId parent)
        {
            return CreateAttachment(attachment, parent.Id);
        }

        public AttachmentId CreateAttachment(Attachment attachment, string parentId)
        {
            if (attachment == null)
                throw new ServiceRequestException("The request failed schema validation: Attachment is missing.");
            string dir = MailboxStore.AttachmentDir(ItemFile(parentId));
            Directory.CreateDirectory(dir);
            string name = MailboxStore.SafeName(attachment.Name ?? "Attachment");
            FileAttachment file = attachment as FileAttachment;
            ItemAttachment item = attachment as ItemAttachment;
            string fileName = item != null ? name + ".xml" : name;
            string path = Path.Combine(dir, fileName);
            for (int n = 1; File.Exists(path); n++)
                path = Path.Combine(dir, "(" + n + ") " + fileName);
            if (item != null)
                MailboxStore.WriteItem(path, item.Item);
            else
                File.WriteAllBytes(path, file.Content ?? new byte[0]);
            return new AttachmentId(MailboxStore.ToId(path));
        }

        public GetServerTimeZonesResponse GetServerTimeZones()
        {
            // Returns the time zones of the local machine (its Id and DisplayName), not the
            // server's list that the library fetches.
            MailboxDir();
            GetServerTimeZonesResponse response = new GetServerTimeZonesResponse();
            foreach (TimeZoneInfo tz in TimeZoneInfo.GetSystemTimeZones())
                response.TimeZoneDefinitions.Add(new TimeZoneDefinition { Id = tz.Id, Name = tz.DisplayName });
            return response;
        }
    }

    public class Identity
    {
        public Identity(string primarySmtpAddress)
        {
            PrimarySmtpAddress = primarySmtpAddress;
        }

        public string PrimarySmtpAddress { get; set; }
    }

    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message) : base(message)
        {
            FaultString = message;
        }

        public string FaultString { get; set; }

        public string RequestBody { get; set; }
    }

    public class Response
    {
    }

    public class ItemInfoResponse : Response
    {
        public IList<Item> Items { get; } = new List<Item>();
    }

    public class FindFolderResponse : Response
    {
        public IList<Folder> Folders { get; } = new List<Folder>();
    }

    public class GetServerTimeZonesResponse : Response
    {
        public IList<TimeZoneDefinition> TimeZoneDefinitions { get; } = new List<TimeZoneDefinition>();
    }

    public enum RequestServerVersion
    {
        Exchange2007SP1,
        Exchange2007_SP1 = Exchange2007SP1,
        Exchange2010,
        Exchange2013,
        Exchange2016
    }
}
