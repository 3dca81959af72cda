/*
 * Builds the PST split option from an XML node and writes the result into GeneralSettings:
 * m_bApplySplitLimit follows the checkbox and m_lngPSTSplitLimit holds the limit in bytes. The
 * unit combo sets the bounds of the numeric input. Any change to the checkbox, the unit or the
 * number recomputes the byte limit. In the constructor, the checkbox is applied first. The unit is
 * then selected, which sets the bounds, and the stored size is applied last so that it lands
 * inside those bounds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using static ExportModule.Settings;

namespace ExportModule.UserControls
{
    public partial class SplitControl : UserControl
    {
        XmlNode xmlControl;
        private Color colr;
        private string[] color = null;
        public SplitControl()
        {
            InitializeComponent();
        }
        public SplitControl(XmlNode xmlNode)
        {
            InitializeComponent();

            if (xmlNode.Attributes["BackColor"].Value.ToString().Contains(","))
            {
                color = xmlNode.Attributes["BackColor"].Value.ToString().Split(',');
                colr = Color.FromArgb(int.Parse(color[0]), int.Parse(color[1]), int.Parse(color[2]));
            }
            else
            {
                colr = Color.FromName(xmlNode.Attributes["BackColor"].Value.ToString());
            }
            sysPnlSplitPST.BackColor = colr;
            sysChkPST_Split.Text = xmlNode.Attributes[ExportConfigKeys.TextKey].Value.ToString();
            sysChkPST_Split.Font =new Font( xmlNode.Attributes["Font"].Value.ToString(), 8.25f, FontStyle.Bold);
            sysChkPST_Split.Checked = bool.Parse(xmlNode.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
            // Assigning Checked raises CheckedChanged only when the value changes. This direct
            // call makes sure the enabled state and the apply flag are set even when the stored
            // value equals the default.
            SysChkPST_Split_CheckedChanged(sysChkPST_Split,new EventArgs());
            colr = Color.FromName(xmlNode.Attributes["ForeColor"].Value.ToString());
            sysChkPST_Split.ForeColor = colr;

            // Selecting "MB" raises CmbSplitType_SelectedIndexChanged, which sets the bounds to
            // 100..46080. The designer value of 1 is raised to the new minimum of 100.
            SplitTypeCombo.SelectedIndex = 0;
            if (xmlNode.HasChildNodes)
            {
                // The size is held back until the loop ends, so a SplitType child that appears
                // later still sets the bounds before the value is applied.
                decimal? storedSize = null;
                foreach (XmlNode xmlChildNode in xmlNode)
                {
                    if (xmlChildNode.Attributes[ExportConfigKeys.NameKey].Value.ToString() == "SplitPSTLable")
                    {
                        sysLblSplitPST.Text = xmlChildNode.Attributes[ExportConfigKeys.TextKey].Value.ToString();
                        sysLblSplitPST.Font = new Font(xmlChildNode.Attributes["Font"].Value.ToString(), 8.25f, FontStyle.Regular);
                        colr = Color.FromName(xmlChildNode.Attributes["ForeColor"].Value.ToString());
                        sysLblSplitPST.ForeColor = colr;
                    }
                    else if (xmlChildNode.Attributes[ExportConfigKeys.NameKey].Value.ToString() == "SplitNumericValue")
                    {
                        try
                        {
                            // Text that cannot be parsed leaves storedSize null, and the input
                            // keeps its current value.
                            storedSize = decimal.Parse(xmlChildNode.Attributes[ExportConfigKeys.ValueKey].Value);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else if (xmlChildNode.Attributes[ExportConfigKeys.NameKey].Value.ToString() == "SplitType")
                    {
                        // Choosing "GB" resets the bounds to 1..45 and the value to 1 through the
                        // combo's handler.
                        SplitTypeCombo.SelectedItem = xmlChildNode.Attributes[ExportConfigKeys.ValueKey].Value.ToString();
                    }
                }
                if (storedSize.HasValue)
                {
                    try
                    {
                        // A value outside the current bounds throws and is ignored, which keeps
                        // the previous value.
                        SplitLimitInput.Value = storedSize.Value;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        private void SysChkPST_Split_CheckedChanged(object sender, EventArgs e)
        {
            if (sysChkPST_Split.Checked)
            {
                if (!SplitLimitInput.Enabled)
                    SplitLimitInput.Enabled = true;
                if (!SplitTypeCombo.Enabled)
                    SplitTypeCombo.Enabled = true;
                NumericUpDownSplitLimit_ValueChanged();
                GeneralSettings.m_bApplySplitLimit = true;
            }
            else
            {
                if (SplitLimitInput.Enabled)
                    SplitLimitInput.Enabled = false;
                if (SplitTypeCombo.Enabled)
                    SplitTypeCombo.Enabled = false;
                GeneralSettings.m_bApplySplitLimit = false;
            }
        }

        private void CmbSplitType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Equals(SplitTypeCombo.SelectedItem, "MB"))
            {
                // Raising Minimum above a GB-mode Maximum of 45 also lifts Maximum, so this order
                // does not throw. Values below 100 are raised to 100.
                SplitLimitInput.Minimum = 100;
                SplitLimitInput.Maximum = 46080;
            }
            else
            {
                SplitLimitInput.Minimum = 1;
                // The value is reset to 1 so a megabyte figure such as 500 does not carry over as
                // 45 GB.
                SplitLimitInput.Value = SplitLimitInput.Minimum;
                SplitLimitInput.Maximum = 45;
            }
            NumericUpDownSplitLimit_ValueChanged();
        }

        /// <summary>
        /// The unit is taken from the size, not from the combo. MB values are at least 100 and GB
        /// values at most 45. For example, 500 gives 500*1024*1024 - 102400 = 524185600 bytes, and
        /// 2 gives 2*1024^3 - 104857600 = 2042626048 bytes.
        /// </summary>
        private void NumericUpDownSplitLimit_ValueChanged()
        {
            long val = 0;
            decimal tempval = decimal.Round(SplitLimitInput.Value);

            if (tempval >= 100)
            {


                long lngValue = 102400;
                val = ((long)(tempval) * 1024 * 1024) - lngValue;
            }
            else
            {
                long lngValue = 104857600;
                val = ((long)(tempval) * 1024 * 1024 * 1024) - lngValue;
            }


            // On an invalid size an alert is shown and the method returns, so m_lngPSTSplitLimit
            // keeps its last value.
            if (tempval <= Decimal.Zero || tempval > (decimal)ExportModuleState.MaxFileSize || tempval > SplitLimitInput.Maximum || tempval < SplitLimitInput.Minimum)
            {
                GalneVan.Tools.SysUtil.ShowAlert("PrinoVex  " + ExportModuleState.ModuleName, "The specified size to split the PST file is not valid. Please choose an appropriate size and try again.", GalneVan.Tools.Choice.OK, GalneVan.Tools.IconType.INFORMATION);
                return;
            }


            GeneralSettings.m_lngPSTSplitLimit = val;
        }

        private void NumericUpDownSplitLimit_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDownSplitLimit_ValueChanged();
        }

        /// <summary>
        /// Swallowing '.' stops a fraction from being typed.
        /// </summary>
        private void NumericUpDownSplitLimit_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Delete is always swallowed, while Backspace is swallowed only when the value is
        /// negative.
        /// </summary>
        private void NumericUpDownSplitLimit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                e.Handled = true;
            }
            else if (e.KeyData == Keys.Back)
            {
                if (SplitLimitInput.Value < Decimal.Zero)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// After validation, an empty box is refilled with "100".
        /// </summary>
        private void NumericUpDownSplitLimit_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SplitLimitInput.Text))
            {
                SplitLimitInput.Text = "100";
            }
        }
    }
}
