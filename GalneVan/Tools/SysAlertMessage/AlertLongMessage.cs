using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysAlertMessage
{
    /// <summary>
    /// Alert for long messages: the text sits in a read-only box that scrolls.
    /// </summary>
    public class AlertLongMessage : AlertMessage
    {
        protected override Size MessageSize()
        {
            return new Size(420, 200);
        }

        protected override Control CreateMessageControl()
        {
            return new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                BackColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle
            };
        }
    }
}
