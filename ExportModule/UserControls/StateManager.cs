using System.Drawing;
using System.Windows.Forms;

namespace ExportModule.UserControls
{
    /// <summary>
    /// Gives a control and all its children the export module's look: white background, Segoe UI,
    /// MidnightBlue text.
    /// </summary>
    internal static class StateManager
    {
        internal static void SetTheme(Control p_objControl)
        {
            p_objControl.BackColor = Color.White;
            p_objControl.ForeColor = Color.MidnightBlue;
            p_objControl.Font = new Font("Segoe UI", 8.25f);
            foreach (Control l_objChild in p_objControl.Controls)
                SetTheme(l_objChild);
        }
    }
}
