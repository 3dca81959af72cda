namespace TORTEZA.Writer
{
    /// <summary>What a writer tells of one item it wrote or failed to write.</summary>
    public class ItemInfo
    {
        public string ReaderID;
        public string Subject;
        public string MD5;
        public string SHA1;
        public string EmlPath;
        public string SavedFilePath;
        public string OriginalFilePath;
        public string ErrorMsg;
        public string ExportedEntryID;
        public string FolderPath;
        public ItemType Type;
    }
}
