using System.Drawing;
using System.Windows.Forms;

namespace ExportModule.UserControls
{
    /// <summary>
    /// Tab control that, in the Flat style, draws its tab headers itself on myBackColor: the
    /// selected tab white with bold text, the others plain.
    /// </summary>
    public class FlatTabControl : TabControl
    {
        private Color m_myBackColor = SystemColors.Control;
        private TabPageStyle m_TabPagesStyle = TabPageStyle.Default;

        public Color myBackColor
        {
            get { return m_myBackColor; }
            set { m_myBackColor = value; Invalidate(); }
        }

        public TabPageStyle TabPagesStyle
        {
            get { return m_TabPagesStyle; }
            set
            {
                m_TabPagesStyle = value;
                // OnDrawItem runs only in owner-draw mode, so any other style falls back to the
                // system's own tab drawing.
                DrawMode = value == TabPageStyle.Flat ? TabDrawMode.OwnerDrawFixed : TabDrawMode.Normal;
                Invalidate();
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            bool l_blnSelected = e.Index == SelectedIndex;
            using (SolidBrush l_objBack = new SolidBrush(l_blnSelected ? Color.White : m_myBackColor))
            {
                e.Graphics.FillRectangle(l_objBack, e.Bounds);
            }
            // The selected tab uses the control's own Font, which must not be disposed; the
            // regular copy made for other tabs is disposed after drawing.
            Font l_objFont = l_blnSelected ? Font : new Font(Font, FontStyle.Regular);
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, l_objFont, e.Bounds, Color.MidnightBlue,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            if (!l_blnSelected)
                l_objFont.Dispose();
        }
    }
}
