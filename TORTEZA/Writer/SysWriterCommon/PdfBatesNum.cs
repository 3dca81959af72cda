namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>Bates numbering and date stamp of PDF pages.</summary>
    public class PdfBatesNum
    {
        public string BatesStartNo;
        public string IncrementedBy;
        public string FontSize;
        public string _DateTimeFormat;
        public bool ChkDateTime;
        public Position _BatesNumberPosition;
        public Position _DateStampPosition;
    }
}
