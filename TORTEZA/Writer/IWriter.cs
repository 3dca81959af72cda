using TORTEZA.DalvoNix;

namespace TORTEZA.Writer
{
    /// <summary>
    /// A writer of one export type: it takes folders and their items and tells of each item's
    /// outcome through its events.
    /// </summary>
    public interface IWriter
    {
        event ExportDriveFull OnExportDriveFull;
        event ExportFailure OnExportFailure;
        event ExportSuccess OnExportSuccess;

        bool DiskFullContinue { get; set; }

        bool AddFolder(Folder p_objFolder);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        void Release();
    }
}
