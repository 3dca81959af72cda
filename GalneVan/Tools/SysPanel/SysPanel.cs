/*
 * Panel with a white background and no border that can optionally drag its top-level window and
 * turn on double buffering. Dragging works as in SysLabel. The first movable press finds the
 * outermost parent by walking Parent links and stores the press point. Each left-button move then
 * shifts that parent by the cursor's offset from the press point. PanelBorderColor and
 * IsCurledEdge only store the values given to them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysPanel
{
    public class SysPanel : Panel
    {
        private Control m_parent;

        private Point PanelMouseDownLocation;
        private bool isDoubleBuffer;
        internal bool m_movable;



        /// <summary>
        /// Setting this flips both AllPaintingInWmPaint and OptimizedDoubleBuffer together, which
        /// reduces flicker on repaint.
        /// </summary>
        public bool DoubleBuffer
        {
            get { return isDoubleBuffer; }
            set
            {
                isDoubleBuffer = value;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, isDoubleBuffer);
            }
        }

        public bool Movable
        {
            get { return m_movable; }
            set { m_movable = value; }
        }
        public bool f_blnCurvedge;
        public enum MyEnum
        {
            Default,
            Black,
            Red,
            Blue,
            Green,
            None,
            NONE,
            Transparent,
            FrameColor1,
            BLACK,
            GreyColor,
            Show_Blue_Border_Around_Panel
        };

        //Initialize MyEnum
        MyEnum k = MyEnum.Default;
        public MyEnum PanelBorderColor { get { return k; } set { k = value; } }
        /// <summary>
        /// Browsable(true) keeps the property visible in the designer's property grid.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool IsCurledEdge
        {
            get
            {
                return f_blnCurvedge;
            }
            set
            {
                f_blnCurvedge = value;
            }
        }
        /// <summary>
        /// These defaults are applied before any designer settings, which can override them.
        /// </summary>
        public SysPanel()
        {
            BackColor = Color.White;
            BorderStyle = BorderStyle.None;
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

        /// <summary>
        /// Stops at the first control whose Parent is null; a null start leaves m_parent unset, so
        /// the panel will not move.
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

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                if (m_parent != null)
                {
                    if (m_movable)
                    {
                        // The panel moves with its window, so each move's offset is measured again
                        // from the original press point inside the panel.
                        m_parent.Left += e.X - PanelMouseDownLocation.X;
                        m_parent.Top += e.Y - PanelMouseDownLocation.Y;
                    }
                }
            }
        }

    }

}
