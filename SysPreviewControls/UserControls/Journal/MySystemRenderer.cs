/*
 * Draws tool strips in the system style but leaves out their border.
 */
using System.Windows.Forms;

namespace SysPreviewControls.UserControls.Journal
{
    public class MySystemRenderer : ToolStripSystemRenderer
    {
        public MySystemRenderer()
            : base() { }

        /// <summary>
        /// The empty body stops the base class from painting the border.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
