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
        Other = 9
    }
}
