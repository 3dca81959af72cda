using TORTEZA.DalvoNix;

namespace TORTEZA.Reader
{
    public delegate void FolderFound(Folder p_objFolder);
}
