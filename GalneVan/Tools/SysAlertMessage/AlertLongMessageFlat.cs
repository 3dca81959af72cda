using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysAlertMessage
{
    /// <summary>
    /// The long alert in flat style: flat buttons and a thin frame.
    /// </summary>
    public class AlertLongMessageFlat : AlertLongMessage
    {
        public AlertLongMessageFlat()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
        }

        protected override void StyleButton(Button p_objButton)
        {
            p_objButton.FlatStyle = FlatStyle.Flat;
            p_objButton.FlatAppearance.BorderColor = Color.MidnightBlue;
            p_objButton.BackColor = Color.AliceBlue;
        }
    }
}
