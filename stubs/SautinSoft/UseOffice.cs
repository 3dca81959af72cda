// Stand-in for SautinSoft.UseOffice, the converter that drives an installed Microsoft Office.
// There is no Office here, so it converts the two text directions the caller asks for on its own:
// RTF_to_TEXT (RTF through RtfPipe to HTML) and HTML_to_TEXT become plain text by stripping the
// tags, and the text is written to the destination file. The caller (014 CSV_Writer) reads that
// file as text.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace SautinSoft
{
    public class UseOffice : IDisposable
    {
        public enum eDirection
        {
            RTF_to_TEXT,
            HTML_to_TEXT
        }

        public string Serial { get; set; }

        /// <summary>Returns 0 on success, 1 when the source can't be read or the result can't be written.</summary>
        public int ConvertFile(string inputFile, string outputFile, eDirection direction)
        {
            try
            {
                string text = File.ReadAllText(inputFile);
                if (direction == eDirection.RTF_to_TEXT)
                    text = RtfPipe.Rtf.ToHtml(text);
                File.WriteAllText(outputFile, HtmlToText(text));
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        private static string HtmlToText(string html)
        {
            string text = Regex.Replace(html, @"<(head|style|script)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|tr|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            return WebUtility.HtmlDecode(text).Trim();
        }

        public void Dispose()
        {
        }
    }
}
