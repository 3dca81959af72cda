namespace ExportModule
{
    /// <summary>
    /// Tag of a folder tree node: its kind, the reader's folder (a TORTEZA.DalvoNix.Folder) and the
    /// path of the file it was read from.
    /// </summary>
    public class NodeInfo
    {
        public NodeType Nodetype;
        public object Fldr;
        public string FilePath;
    }
}
