/*
 * Creates the Office 365 export panel's controls through the designer code, then applies the
 * shared UI theme to it.
 */
using System.Windows.Forms;

namespace ExportModule.UserControls
{
    public partial class Office365ExportControl : UserControl
    {
        #region CTOR-DTOR

        public Office365ExportControl()
        {
            // Runs before SetTheme so the child controls already exist when the theme is applied.
            InitializeComponent();

            // Setting UI themes
            StateManager.SetTheme(this);
        }

        #endregion
    }
}
