using System;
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
        event ExportFileNameChanged onExportFileNameChanged;

        bool DiskFullContinue { get; set; }

        bool AddFolder(Folder p_objFolder);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
        bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
        Guid GetWriterID();
        void RaiseOnExportDriveFull();
        void RaiseOnExportFailure(ItemInfo p_Info);
        void RaiseOnExportSuccess(ItemInfo p_Info);
        void RaiseOnFileNameChanged(ExportFileInfo p_Info);
        void Release();
    }
}
