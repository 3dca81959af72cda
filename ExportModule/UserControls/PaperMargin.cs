/*
 * Provides a Windows Forms control for editing four page margins (top, bottom, left, right),
 * loading its group box colour and starting values from an XML node. The XML constructor reads the
 * background colour as either comma-separated RGB or a colour name. It then fills each margin box
 * from child nodes whose first attribute names the side. Each box is a read-only NumericUpDown
 * with one decimal place, bounded 2.0 to 10.0 by the designer setup. Validated handlers refill an
 * emptied box, and a text-change check sets m_boolInvalidSettings and shows the red error label
 * when any value exceeds 10.0.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using static ExportModule.Settings;
using GalneVan.Tools.SysLabel;
using GalneVan.Tools.SysPanel;
using Logger;
namespace ExportModule.UserControls
{
    /// <summary>
    /// User control for edit page margin
    /// </summary>
    public class PaperMargin : System.Windows.Forms.UserControl
    {
        private XmlNode m_xmlNode;
        //for container
        private Color m_backgroundColor;
        /// <summary>
        /// Holds the split parts of a comma-separated colour, of which only the first three are
        /// parsed; "10,20,30" gives red 10, green 20, blue 30.
        /// </summary>
        private string[] arRGB = null;
        /// <summary>
        /// Set to true by tbxMargin_TextChanged when any margin is above 10.0 and back to false
        /// otherwise; it keeps its last value if that check throws.
        /// </summary>
        public bool m_boolInvalidSettings = false;

        private System.ComponentModel.IContainer components = null;
        private SysPanel sysPanel1;
        private System.Windows.Forms.GroupBox grbMargine;
        private SysLabel sysLblBottom;
        private SysLabel sysLblTop;
        private SysLabel sysLblLeft;
        private SysLabel sysLblRight;
        private System.Windows.Forms.Label lblError;
        internal System.Windows.Forms.NumericUpDown TopMarginBox;
        internal System.Windows.Forms.NumericUpDown LeftMarginBox;
        internal System.Windows.Forms.NumericUpDown BottomMarginBox;
        internal System.Windows.Forms.NumericUpDown RightMarginBox;

        /// <summary>
        /// Initialized page margin
        /// </summary>
        public PaperMargin()
        {
            InitializeComponent();
            
        }
        /// <summary>
        /// Initialized page margin
        /// </summary>
        /// <param name="xmlNode">Xml Node</param>
        public PaperMargin(XmlNode xmlNode)
        {
            InitializeComponent();
			// A comma marks an RGB triple, and any other text goes to Color.FromName. A
			// non-numeric part makes int.Parse throw, and a part outside 0–255 makes FromArgb
			// throw, so bad colour text fails construction.
			if (xmlNode.Attributes[ExportConfigKeys.BackColorKey].Value.ToString().Contains(",")) // RGB color value
			{
				arRGB = xmlNode.Attributes[ExportConfigKeys.BackColorKey].Value.ToString().Split(',');
				m_backgroundColor = System.Drawing.Color.FromArgb(int.Parse(arRGB[0]), int.Parse(arRGB[1]), int.Parse(arRGB[2]));
			}
			else
			{
				m_backgroundColor = System.Drawing.Color.FromName(xmlNode.Attributes[ExportConfigKeys.BackColorKey].Value.ToString()); // Color Name
			}
            grbMargine.BackColor = m_backgroundColor;

            if (xmlNode.HasChildNodes)
            {
                foreach (XmlNode node in xmlNode.ChildNodes)
                {
                    // The side is chosen by the node's first attribute, whatever its name, and
                    // values other than Left, Right, Top or Bottom are ignored. A later node for
                    // the same side overwrites an earlier one.
                    switch (node.Attributes[0].Value.ToString())
                    {
                        case "Left":
                            LeftMarginBox.Text = node.Attributes[ExportConfigKeys.ValueKey].Value.ToString();
                            break;
                        case "Right":
                            RightMarginBox.Text = node.Attributes[ExportConfigKeys.ValueKey].Value.ToString();
                            break;
                        case "Top":
                            TopMarginBox.Text = node.Attributes[ExportConfigKeys.ValueKey].Value.ToString();
                            break;
                        case "Bottom":
                            BottomMarginBox.Text = node.Attributes[ExportConfigKeys.ValueKey].Value.ToString();
                            break;
                    }
                }
            }
        }

        private void tbxMargin_TextChanged(object sender, EventArgs e)
        {
            try
            {
                decimal[] margins = new decimal[4];
                #region update 04/07/2008
               
                // Empty boxes get "1" before conversion so Convert.ToDecimal does not fail on
                // empty text; non-numeric text still throws and is swallowed by the catch, leaving
                // the label and flag unchanged.
                if (string.IsNullOrEmpty(TopMarginBox.Text))
                    TopMarginBox.Text = "1";
                if (string.IsNullOrEmpty(BottomMarginBox.Text))
                    BottomMarginBox.Text = "1";
                if (string.IsNullOrEmpty(LeftMarginBox.Text))
                    LeftMarginBox.Text = "1";
                if (string.IsNullOrEmpty(RightMarginBox.Text))
                    RightMarginBox.Text = "1";

                margins[0] = Convert.ToDecimal(TopMarginBox.Text);
                margins[1] = Convert.ToDecimal(BottomMarginBox.Text);
                margins[2] = Convert.ToDecimal(LeftMarginBox.Text);
                margins[3] = Convert.ToDecimal(RightMarginBox.Text);

                #endregion

                // Once a margin above the limit is found the loop breaks, so a later in-range
                // margin cannot clear boolFound. For example, margins 3, 12, 4, 5 stop at 12 and
                // show the error.
                bool boolFound = false;
                foreach (decimal myValue in margins)
                {
                    if (boolFound == false)
                        checkMarginAboveLimit(myValue, ref boolFound);
                    else
                        break;
                }
                if (boolFound)
                {
                    lblError.Visible = true;
                    m_boolInvalidSettings = true;
                }
                else
                {
                    lblError.Visible = false;
                    m_boolInvalidSettings = false ;
                }

            }
            catch (Exception)
            {
            }
        }

        private void checkMarginAboveLimit(decimal dceValue, ref bool boolFound)
        {
            // decimal.Compare is positive only when dceValue is strictly greater, so 10.0 itself
            // passes and 10.1 flags the error. boolFound is overwritten on every call.
            int i = decimal.Compare(dceValue, 10.0M);
            if (i > 0)
            {
                boolFound = true;
            }
            else
                boolFound = false;
        }

        private void tbxMargin_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // This method controls the type of keys that can be pressed. It will only
                // allow the following : letters (.), digits (0-9) and control (i.e. (Backspace)
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                {
                    e.Handled = true;
                }
                else
                {
                    // Digits get a second check that rejects only '0', since it alone parses below
                    // 1, while '1' to '9' pass.
                    if (char.IsDigit(e.KeyChar) == true)
                    {
                        if (int.Parse(e.KeyChar.ToString()) < 1)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void marginBox_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Each side's Validated handler refills only its own box, using "1.0" when it was left
        /// empty.
        /// </summary>
        private void tbxTopMargin_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(TopMarginBox.Text))
            {
                TopMarginBox.Text = "1.0";
            }
        }

        private void tbxBottomMargin_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(BottomMarginBox.Text))
            {
                BottomMarginBox.Text = "1.0";
            }
        }

        private void tbxLeftMargin_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(LeftMarginBox.Text))
            {
                LeftMarginBox.Text = "1.0";
            }
        }

        private void tbxRightMargin_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(RightMarginBox.Text))
            {
                RightMarginBox.Text = "1.0";
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only when called with disposing true, then lets the
            // base class clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Nests the group box inside a fill-docked panel. Each NumericUpDown decimal array ends in
        /// 65536, which sets a scale of one decimal place, so {1,…} gives a 0.1 increment, {20,…}
        /// gives 2.0 as minimum and starting value, and {100,…} gives a 10.0 maximum. The boxes are
        /// ReadOnly, so text cannot be typed but the arrows still step the value; each box's
        /// KeyPress goes to marginBox_KeyPress and its Validated event to its side's handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.sysPanel1 = new SysPanel();
            this.grbMargine = new System.Windows.Forms.GroupBox();
            this.RightMarginBox = new System.Windows.Forms.NumericUpDown();
            this.LeftMarginBox = new System.Windows.Forms.NumericUpDown();
            this.BottomMarginBox = new System.Windows.Forms.NumericUpDown();
            this.TopMarginBox = new System.Windows.Forms.NumericUpDown();
            this.lblError = new System.Windows.Forms.Label();
            this.sysLblRight = new SysLabel();
            this.sysLblLeft = new SysLabel();
            this.sysLblBottom = new SysLabel();
            this.sysLblTop = new SysLabel();
            this.sysPanel1.SuspendLayout();
            this.grbMargine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RightMarginBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftMarginBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BottomMarginBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TopMarginBox)).BeginInit();
            this.SuspendLayout();
            // 
            // sysPanel1
            // 
            this.sysPanel1.Controls.Add(this.grbMargine);
            this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = default(SysPanel.MyEnum);
            this.sysPanel1.Size = new System.Drawing.Size(629, 91);
            this.sysPanel1.TabIndex = 0;
            // 
            // grbMargine
            // 
            this.grbMargine.Controls.Add(this.RightMarginBox);
            this.grbMargine.Controls.Add(this.LeftMarginBox);
            this.grbMargine.Controls.Add(this.BottomMarginBox);
            this.grbMargine.Controls.Add(this.TopMarginBox);
            this.grbMargine.Controls.Add(this.lblError);
            this.grbMargine.Controls.Add(this.sysLblRight);
            this.grbMargine.Controls.Add(this.sysLblLeft);
            this.grbMargine.Controls.Add(this.sysLblBottom);
            this.grbMargine.Controls.Add(this.sysLblTop);
            this.grbMargine.Dock = System.Windows.Forms.DockStyle.Top;
            this.grbMargine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbMargine.ForeColor = System.Drawing.Color.MidnightBlue;
            this.grbMargine.Location = new System.Drawing.Point(0, 0);
            this.grbMargine.Margin = new System.Windows.Forms.Padding(0);
            this.grbMargine.Name = "grbMargine";
            this.grbMargine.Size = new System.Drawing.Size(629, 91);
            this.grbMargine.TabIndex = 3;
            this.grbMargine.TabStop = false;
            this.grbMargine.Text = "Margin (min 2.0, max 10.0 mm)";
            // 
            // RightMarginBox
            // 
            this.RightMarginBox.DecimalPlaces = 1;
            this.RightMarginBox.ForeColor = System.Drawing.Color.MidnightBlue;
            this.RightMarginBox.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.RightMarginBox.Location = new System.Drawing.Point(477, 49);
            this.RightMarginBox.Maximum = new decimal(new int[] { 100, 0, 0, 65536 });
            this.RightMarginBox.Minimum = new decimal(new int[] { 20, 0, 0, 65536 });
            this.RightMarginBox.Name = "tbxRightMargin";
            this.RightMarginBox.ReadOnly = true;
            this.RightMarginBox.Size = new System.Drawing.Size(78, 21);
            this.RightMarginBox.TabIndex = 16;
            this.RightMarginBox.Value = new decimal(new int[] { 20, 0, 0, 65536 });
            this.RightMarginBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.marginBox_KeyPress);
            this.RightMarginBox.Validated += new System.EventHandler(this.tbxRightMargin_Validated);
            // 
            // LeftMarginBox
            // 
            this.LeftMarginBox.DecimalPlaces = 1;
            this.LeftMarginBox.ForeColor = System.Drawing.Color.MidnightBlue;
            this.LeftMarginBox.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.LeftMarginBox.Location = new System.Drawing.Point(477, 21);
            this.LeftMarginBox.Maximum = new decimal(new int[] { 100, 0, 0, 65536 });
            this.LeftMarginBox.Minimum = new decimal(new int[] { 20, 0, 0, 65536 });
            this.LeftMarginBox.Name = "tbxLeftMargin";
            this.LeftMarginBox.ReadOnly = true;
            this.LeftMarginBox.Size = new System.Drawing.Size(78, 21);
            this.LeftMarginBox.TabIndex = 15;
            this.LeftMarginBox.Value = new decimal(new int[] { 20, 0, 0, 65536 });
            this.LeftMarginBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.marginBox_KeyPress);
            this.LeftMarginBox.Validated += new System.EventHandler(this.tbxLeftMargin_Validated);
            // 
            // BottomMarginBox
            // 
            this.BottomMarginBox.DecimalPlaces = 1;
            this.BottomMarginBox.ForeColor = System.Drawing.Color.MidnightBlue;
            this.BottomMarginBox.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.BottomMarginBox.Location = new System.Drawing.Point(192, 49);
            this.BottomMarginBox.Maximum = new decimal(new int[] { 100, 0, 0, 65536 });
            this.BottomMarginBox.Minimum = new decimal(new int[] { 20, 0, 0, 65536 });
            this.BottomMarginBox.Name = "tbxBottomMargin";
            this.BottomMarginBox.ReadOnly = true;
            this.BottomMarginBox.Size = new System.Drawing.Size(78, 21);
            this.BottomMarginBox.TabIndex = 14;
            this.BottomMarginBox.Value = new decimal(new int[] { 20, 0, 0, 65536 });
            this.BottomMarginBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.marginBox_KeyPress);
            this.BottomMarginBox.Validated += new System.EventHandler(this.tbxBottomMargin_Validated);
            // 
            // TopMarginBox
            // 
            this.TopMarginBox.DecimalPlaces = 1;
            this.TopMarginBox.ForeColor = System.Drawing.Color.MidnightBlue;
            this.TopMarginBox.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.TopMarginBox.Location = new System.Drawing.Point(192, 22);
            this.TopMarginBox.Maximum = new decimal(new int[] { 100, 0, 0, 65536 });
            this.TopMarginBox.Minimum = new decimal(new int[] { 20, 0, 0, 65536 });
            this.TopMarginBox.Name = "tbxTopMargin";
            this.TopMarginBox.ReadOnly = true;
            this.TopMarginBox.Size = new System.Drawing.Size(78, 21);
            this.TopMarginBox.TabIndex = 13;
            this.TopMarginBox.Value = new decimal(new int[] { 20, 0, 0, 65536 });
            this.TopMarginBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.marginBox_KeyPress);
            this.TopMarginBox.Validated += new System.EventHandler(this.tbxTopMargin_Validated);
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(19, 72);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(184, 13);
            this.lblError.TabIndex = 12;
            this.lblError.Text = "Margine should be less than 10.0 mm";
            this.lblError.Visible = false;
            // 
            // sysLblRight
            // 
            this.sysLblRight.AutoSize = true;
            this.sysLblRight.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblRight.Location = new System.Drawing.Point(378, 54);
            this.sysLblRight.Movable = false;
            this.sysLblRight.Name = "sysLblRight";
            this.sysLblRight.Size = new System.Drawing.Size(67, 13);
            this.sysLblRight.TabIndex = 11;
            this.sysLblRight.Text = "Right Margin";
            // 
            // sysLblLeft
            // 
            this.sysLblLeft.AutoSize = true;
            this.sysLblLeft.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblLeft.Location = new System.Drawing.Point(384, 25);
            this.sysLblLeft.Movable = false;
            this.sysLblLeft.Name = "sysLblLeft";
            this.sysLblLeft.Size = new System.Drawing.Size(61, 13);
            this.sysLblLeft.TabIndex = 10;
            this.sysLblLeft.Text = "Left Margin";
            // 
            // sysLblBottom
            // 
            this.sysLblBottom.AutoSize = true;
            this.sysLblBottom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblBottom.Location = new System.Drawing.Point(82, 54);
            this.sysLblBottom.Movable = false;
            this.sysLblBottom.Name = "sysLblBottom";
            this.sysLblBottom.Size = new System.Drawing.Size(76, 13);
            this.sysLblBottom.TabIndex = 9;
            this.sysLblBottom.Text = "Bottom Margin";
            // 
            // sysLblTop
            // 
            this.sysLblTop.AutoSize = true;
            this.sysLblTop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblTop.Location = new System.Drawing.Point(98, 25);
            this.sysLblTop.Movable = false;
            this.sysLblTop.Name = "sysLblTop";
            this.sysLblTop.Size = new System.Drawing.Size(60, 13);
            this.sysLblTop.TabIndex = 8;
            this.sysLblTop.Text = "Top Margin";
            // 
            // PaperMargin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sysPanel1);
            this.Name = "PaperMargin";
            this.Size = new System.Drawing.Size(629, 91);
            this.sysPanel1.ResumeLayout(false);
            this.grbMargine.ResumeLayout(false);
            this.grbMargine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RightMarginBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftMarginBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BottomMarginBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TopMarginBox)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
