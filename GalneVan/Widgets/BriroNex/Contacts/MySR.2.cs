/*
 * Renders tool strips in the system style, but draws no border around them.
 */
using System.Windows.Forms;

namespace GalneVan.Widgets.BriroNex.Contacts
{
    public class MySR : System.Windows.Forms.ToolStripSystemRenderer
    {
        public MySR()
            : base()
        { 
            
        }
        /// <summary>
        /// Not calling the base method means the system renderer's default border is never drawn.
        /// </summary>
        protected override void OnRenderToolStripBorder(System.Windows.Forms.ToolStripRenderEventArgs e)
        {
        }
    }
}
