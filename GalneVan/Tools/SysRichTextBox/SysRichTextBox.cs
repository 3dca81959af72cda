/*
 * RichTextBox subclass with an empty constructor and no added behavior.
 */
using System.Windows.Forms;

namespace GalneVan.Tools.SysRichTextBox
{
    public class SysRichTextBox : RichTextBox
    {
        public SysRichTextBox()
        {

        }
    }

}
