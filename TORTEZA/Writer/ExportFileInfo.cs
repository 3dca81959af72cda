namespace TORTEZA.Writer
{
    /// <summary>A file a writer had to save under another name than the one first meant.</summary>
    public class ExportFileInfo
    {
    }
}
