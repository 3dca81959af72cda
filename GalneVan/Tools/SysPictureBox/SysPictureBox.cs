/*
 * PictureBox subclass with an empty constructor and no added behavior.
 */
using System.Windows.Forms;

namespace GalneVan.Tools.SysPictureBox
{
    public class SysPictureBox : PictureBox
    {

        public SysPictureBox()
        {
        }
    }
}
