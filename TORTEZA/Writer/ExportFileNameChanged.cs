/*
 * Handler signature taking the ExportFileInfo of a file saved under another name.
 */
namespace TORTEZA.Writer
{
    public delegate void ExportFileNameChanged(ExportFileInfo p_Info);
}
