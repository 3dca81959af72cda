namespace ExportModule
{
    /// <summary>
    /// What a node of the folder tree stands for (NodeInfo.Nodetype). The export dialog takes the
    /// mailbox of every checked Folder_ExportFolderStoreNode for the mailbox mapping.
    /// </summary>
    public enum NodeType
    {
        File_ExportFileNode,
        Folder_ExportFolderStoreNode,
        Folder_ExportFolderNode
    }
}
