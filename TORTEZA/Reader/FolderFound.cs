namespace TORTEZA.Reader
{
    /// <summary>A folder found (a TORTEZA.DalvoNix.Folder); some readers forward it as they got it, untyped.</summary>
    public delegate void FolderFound(object p_objFolder);
}
