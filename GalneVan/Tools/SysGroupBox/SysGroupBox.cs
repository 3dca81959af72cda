using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysGroupBox
{
    /// <summary>
    /// Group box whose frame is drawn in GroupBoxBorderColor (the usual frame while it is Empty).
    /// </summary>
    public class SysGroupBox : GroupBox
    {
        private Color m_GroupBoxBorderColor = Color.Empty;

        public Color GroupBoxBorderColor
        {
            get { return m_GroupBoxBorderColor; }
            set { m_GroupBoxBorderColor = value; Invalidate(); }
        }

        public SysGroupBox()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_GroupBoxBorderColor.IsEmpty)
            {
                base.OnPaint(e);
                return;
            }
            Size l_objTextSize = TextRenderer.MeasureText(Text, Font);
            int l_intTop = l_objTextSize.Height / 2;
            e.Graphics.Clear(BackColor);
            using (Pen l_objPen = new Pen(m_GroupBoxBorderColor))
            {
                e.Graphics.DrawRectangle(l_objPen, 0, l_intTop, Width - 1, Height - l_intTop - 1);
            }
            if (!string.IsNullOrEmpty(Text))
            {
                Rectangle l_objTextRect = new Rectangle(6, 0, l_objTextSize.Width, l_objTextSize.Height);
                using (SolidBrush l_objBrush = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(l_objBrush, l_objTextRect);
                }
                TextRenderer.DrawText(e.Graphics, Text, Font, l_objTextRect, ForeColor);
            }
        }
    }
}
