using System.Windows.Forms;

namespace GalneVan.Tools.SysComboBox
{
    /// <summary>
    /// Adds no members or behaviour to ComboBox.
    /// </summary>
    public class SysComboBox : ComboBox
    {
        public SysComboBox()
        {
        }
    }
}
