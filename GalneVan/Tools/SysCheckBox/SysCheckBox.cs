using System.Windows.Forms;

namespace GalneVan.Tools.SysCheckBox
{
    /// <summary>
    /// Adds no members or behaviour to CheckBox.
    /// </summary>
    public class SysCheckBox : CheckBox
    {
        public SysCheckBox()
        {
        }
    }
}
