/*
 * Button subclass whose constructor adds nothing, so it behaves as a plain Button.
 */
using System.Windows.Forms;

namespace GalneVan.Tools.SysButton
{
    public class SysButton : Button
    {
        public SysButton()
        {

        }

    }
}
