using TORTEZA.DalvoNix;

namespace TORTEZA.Writer
{
    /// <summary>One item to write and where it goes.</summary>
    public class CreateParams
    {
        public GenericMessageItem objGenericMsgItem;
        public GenericEntity objGenericItem;
        public string TempStorageFolderPath;
        public string DestinationFolderPath;
    }
}
