namespace ExportModule
{
    /// <summary>
    /// The PDF choices of the export dialog (ExportOptionView.GetPdfSettings): margins, paper,
    /// Bates numbering, internet header view and attachments.
    /// </summary>
    public class PDFSettings2
    {
        public string Top_Margin;
        public string Bottom_Margin;
        public string Left_Margin;
        public string Right_Margin;
        public string Paper_Size;
        public string Paper_Orientation;
        public bool BatesNumbering;
        public TORTEZA.Writer.SysWriterCommon.PdfBatesNum PdfBatesNum;
        public bool MIMEView;
        public bool SaveAttachOnPin;
    }
}
