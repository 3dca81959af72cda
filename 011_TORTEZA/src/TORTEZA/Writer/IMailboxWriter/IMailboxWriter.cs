using System;
using TORTEZA.DalvoNix;

namespace TORTEZA.Writer.IMailboxWriter
{
    /// <summary>A writer into a live mailbox (Exchange, Office 365): folders and items in, outcomes out through its events.</summary>
    public interface IMailboxWriter
    {
        event ExportDriveFull OnExportDriveFull;
        event ExportFailure OnExportFailure;
        event ExportSuccess OnExportSuccess;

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
    }
}
