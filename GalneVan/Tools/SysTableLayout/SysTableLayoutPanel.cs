/*
 * TableLayoutPanel subclass with an empty constructor and no added behavior.
 */
using System.Windows.Forms;

namespace GalneVan.Tools.SysTableLayout
{
    public class SysTableLayoutPanel : TableLayoutPanel
    {
        public SysTableLayoutPanel()
        {
        }
    }
}
