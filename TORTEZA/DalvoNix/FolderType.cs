namespace TORTEZA.DalvoNix
{
    /// <summary>Kind of folder (its IPF container class); the readers store the number in FolderID.m_FolderType.</summary>
    public enum FolderType
    {
        Calendar = 1,
        Journal = 3,
        Mail = 4,
        Note = 5,
        Task = 6,
        Contact = 7,
        Other = 9,
        // The same values as the 2003 and 2010 readers spell them.
        Contacts = Contact, Tasks = Task, Notes = Note, Journals = Journal, Default = Mail,
        // The log readers' Year\Month mail folders (EdbLog2003 and EdbLog2010/2013 spellings).
        C_MAILBOX = Mail, MAIL_FOLDER = Mail
    }
}
