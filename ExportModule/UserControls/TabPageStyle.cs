using System.Drawing.Design;
using System.Windows.Forms;

namespace ExportModule.UserControls
{
  /// <summary>
  /// Summary description for TabPageStyle.
  /// </summary>
  public enum TabPageStyle
  {
    /// <summary>
    /// Values a tab page style can take.
    /// </summary>
    Flat,
    Default
  }
}
