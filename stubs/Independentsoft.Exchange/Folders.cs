// Stand-in for the folder types of Independentsoft.Exchange (EWS), only the members the project calls.
namespace Independentsoft.Exchange
{
    public class FolderId
    {
        public FolderId(string id)
        {
            Id = id;
        }

        public string Id { get; set; }

        public override string ToString()
        {
            return Id;
        }
    }

    public class Folder
    {
        public Folder(string displayName, FolderClass folderClass)
        {
            DisplayName = displayName;
            FolderClass = folderClass;
        }

        public string DisplayName { get; set; }

        public FolderClass FolderClass { get; set; }

        public FolderId FolderId { get; set; }
    }

    public class CalendarFolder : Folder
    {
        public CalendarFolder(string displayName) : base(displayName, FolderClass.CalendarFolder) { }
    }

    public class ContactsFolder : Folder
    {
        public ContactsFolder(string displayName) : base(displayName, FolderClass.ContactsFolder) { }
    }

    public class TasksFolder : Folder
    {
        public TasksFolder(string displayName) : base(displayName, FolderClass.TasksFolder) { }
    }

    public enum FolderClass
    {
        MailFolder,
        CalendarFolder,
        ContactsFolder,
        TasksFolder,
        NoteFolder,
        JournalFolder
    }

    public enum StandardFolder
    {
        MailboxRoot,
        MsgFolderRoot,
        Calendar,
        Contacts,
        Journal,
        Notes,
        Tasks
    }

    public enum FolderQueryTraversal
    {
        Shallow,
        Deep
    }

    public class PropertyPath
    {
        public PropertyPath(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class FolderPropertyPath
    {
        public static readonly PropertyPath FolderId = new PropertyPath("folder:FolderId");
    }
}
