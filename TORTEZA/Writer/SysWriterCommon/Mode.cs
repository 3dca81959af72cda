namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>How a writer opens its output: a new file or appending to one.</summary>
    public enum Mode
    {
        New,
        Append
    }
}
