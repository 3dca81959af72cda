namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>Where on a page a stamp goes.</summary>
    public enum Position
    {
        TopLeft,
        TopMiddle,
        TopRight,
        BottomLeft,
        BottomMiddle,
        BottomRight
    }
}
