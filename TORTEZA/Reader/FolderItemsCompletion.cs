/*
 * Handler signature that takes one ClsFolderCompletion object as its argument.
 */
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader
{
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);
}
