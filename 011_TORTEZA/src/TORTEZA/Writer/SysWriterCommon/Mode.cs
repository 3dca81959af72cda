namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>How a writer opens its output: a new file, appending to one, or plain writing.</summary>
    public enum Mode
    {
        New,
        Append,
        WriteMode
    }
}
