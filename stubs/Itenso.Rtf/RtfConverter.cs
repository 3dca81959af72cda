// Stand-in for Itenso.Rtf (RtfConverter: interpreter and HTML converter), only the members the
// project calls. The conversion hands on to RtfPipe.
namespace Itenso.Rtf
{
    public interface IRtfDocument
    {
        string Rtf { get; }
    }
}

namespace Itenso.Rtf.Interpreter
{
    internal class RtfDocument : IRtfDocument
    {
        public RtfDocument(string rtf)
        {
            Rtf = rtf;
        }

        public string Rtf { get; }
    }
}

namespace Itenso.Rtf.Support
{
    public static class RtfInterpreterTool
    {
        public static IRtfDocument BuildDoc(string rtfText)
        {
            if (string.IsNullOrEmpty(rtfText) || !rtfText.TrimStart().StartsWith("{\\rtf"))
                throw new System.ArgumentException("Invalid RTF: the text does not start with {\\rtf.");
            return new Itenso.Rtf.Interpreter.RtfDocument(rtfText);
        }
    }
}

namespace Itenso.Rtf.Converter.Html
{
    public enum RtfHtmlConvertScope
    {
        Document = 1,
        Content = 2,
        All = Document | Content
    }

    public class RtfHtmlConvertSettings
    {
        public RtfHtmlConvertScope ConvertScope { get; set; }
    }

    public class RtfHtmlConverter
    {
        private readonly IRtfDocument m_document;
        private readonly RtfHtmlConvertSettings m_settings;

        public RtfHtmlConverter(IRtfDocument rtfDocument, RtfHtmlConvertSettings settings)
        {
            m_document = rtfDocument;
            m_settings = settings;
        }

        public string Convert()
        {
            // The HTML comes from RtfPipe rather than an Itenso interpreter, and the Document
            // scope only wraps it in a fixed head and body.
            string html = RtfPipe.Rtf.ToHtml(m_document.Rtf);
            if ((m_settings.ConvertScope & RtfHtmlConvertScope.Document) != 0)
                html = "<html><head><meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\"></head><body>" + html + "</body></html>";
            return html;
        }
    }
}
