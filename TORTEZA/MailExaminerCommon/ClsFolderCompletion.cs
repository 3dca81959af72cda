using System;
using TORTEZA.DalvoNix;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Told when a reader has gone through a folder: the folder and how many items it holds.</summary>
    [Serializable]
    public class ClsFolderCompletion
    {
        public FolderID m_objFolderID;
        public uint m_uiFolderItemsCnt;
    }
}
