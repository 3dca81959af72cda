using TORTEZA.DalvoNix;

namespace TORTEZA.Writer.IMailboxWriter
{
    /// <summary>A writer into a live mailbox (Exchange, Office 365): folders and items in, outcomes out through its events.</summary>
    public interface IMailboxWriter
    {
        event ExportDriveFull OnExportDriveFull;
        event ExportFailure OnExportFailure;
        event ExportSuccess OnExportSuccess;

        bool AddFolder(Folder p_objFolder);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
    }
}
