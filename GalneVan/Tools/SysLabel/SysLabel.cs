/*
 * Label that, when Movable is on, lets the user drag the whole top-level window by pressing and
 * moving over the label. On mouse down it walks up the Parent chain once to find the outermost
 * control and records where the press happened. While the left button is held, each move shifts
 * that control by the cursor's offset from the press point.
 */
using System.Windows.Forms;
using System.Drawing;

namespace GalneVan.Tools.SysLabel
{
    public class SysLabel : Label
    {
        /// <summary>
        /// Outermost ancestor, found on the first movable press and kept afterwards.
        /// </summary>
        private Control m_parent;
        private Point PanelMouseDownLocation;
        internal bool m_movable;

        public bool Movable
        {
            get { return m_movable; }
            set { m_movable = value; }
        }

        public SysLabel()
        {
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == MouseButtons.Left)
            {
                if (m_parent != null)
                {
                    if (m_movable)
                    {
                        // A press at (10, 5) followed by a move to (14, 7) shifts the window by
                        // (4, 2); the label moves with the window, so the offset stays relative to
                        // the press point.
                        m_parent.Left += e.X - PanelMouseDownLocation.X;
                        m_parent.Top += e.Y - PanelMouseDownLocation.Y;
                    }
                }
            }
        }

        /// <summary>
        /// Recurses until it reaches a control with no Parent; a label not yet placed on a parent
        /// leaves m_parent null, so drags do nothing.
        /// </summary>
        private void getParentForm(Control p_control)
        {
            {
                if (p_control != null)
                {
                    if (p_control.Parent == null)
                    {
                        m_parent = p_control;
                        return;
                    }
                    getParentForm(p_control.Parent);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (m_movable)
            {

                if (m_parent == null)
                {
                    getParentForm(this.Parent);
                }

                if (e.Button == MouseButtons.Left)
                {
                    PanelMouseDownLocation = e.Location;
                }
            }
        }

    }
}
