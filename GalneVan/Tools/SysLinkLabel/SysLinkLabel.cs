using System.Windows.Forms;

namespace GalneVan.Tools.SysLinkLabel
{
    public class SysLinkLabel : LinkLabel
    {
        public SysLinkLabel()
        {
        }
    }
}
