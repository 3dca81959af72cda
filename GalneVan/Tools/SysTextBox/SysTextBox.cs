using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysTextBox
{
    /// <summary>
    /// Text box that shows a grey hint (CueText) while it is empty and not focused.
    /// </summary>
    public class SysTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;
        private string m_strCueText;

        public string CueText
        {
            get { return m_strCueText; }
            set { m_strCueText = value; Invalidate(); }
        }

        public SysTextBox()
        {
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && !string.IsNullOrEmpty(m_strCueText) && TextLength == 0 && !Focused)
            {
                using (Graphics l_objGraphics = CreateGraphics())
                {
                    TextRenderer.DrawText(l_objGraphics, m_strCueText, Font, ClientRectangle, SystemColors.GrayText,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
    }
}
