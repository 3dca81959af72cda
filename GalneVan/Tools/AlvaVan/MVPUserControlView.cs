using System.Windows.Forms;

namespace GalneVan.Tools.AlvaVan
{
    /// <summary>
    /// Base of the item views (the view of a presenter/view pair).
    /// </summary>
    public class MVPUserControlView : UserControl
    {
    }
}
