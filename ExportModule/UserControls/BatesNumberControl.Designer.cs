using Logger;
using static ExportModule.Settings;
using System;
using GalneVan.Tools.SysComboBox;
using GalneVan.Tools.SysGroupBox;
using GalneVan.Tools.SysLabel;
using GalneVan.Tools.SysTextBox;
using GalneVan.Tools.SysCheckBox;
using System.Windows.Forms;
using System.Drawing;
using GalneVan.Tools.SysPanel;
using GalneVan.Tools;
using System.Xml;
using System.Collections.Generic;

namespace ExportModule.UserControls
{
    public class BatesNumberControl : UserControl
    {
        #region "Globel declaration"

        public static ExceptionLogger m_objLogFile;

        private XmlNode m_xmlNode = null;
        private Color m_NodeClr = Color.Empty;
        private string[] m_strClr = null;

        private List<string> m_list;       
       

        #region "Windows Form Designer generated code "
		public BatesNumberControl() : base()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();
            m_strClr = null;
            this.m_list = new List<string>();            
        }

        /// <summary> 
        /// Constructor for Bates Number control
        /// </summary>
        /// <param name="f_xmlCtrl">Bates Number Controlerties node</param><object name="f_xmlCtrl" type="XmlNode"></object>
        /// <param name="f_ParentXmlCtrl">Form controlerty node</param><object name="f_ParentXmlCtrl" type="XmlNode"></object>
        public BatesNumberControl(XmlNode f_xmlCtrl, XmlNode f_ParentXmlCtrl) : base()
        {
            m_strClr = null;
            m_list = new List<string>();         

            m_objLogFile = new ExceptionLogger("BatesNumberControl");
            this.m_xmlNode = f_xmlCtrl;                     
            InitializeComponent();
            try
            {
                if (f_xmlCtrl.Attributes["BackColor"].Value.ToString().Contains(","))
                {
                    m_strClr = f_xmlCtrl.Attributes["BackColor"].Value.ToString().Split(',');
                    m_NodeClr = Color.FromArgb(int.Parse(m_strClr[0]), int.Parse(m_strClr[1]), int.Parse(m_strClr[2]));
                }
                else
                {
                    m_NodeClr = Color.FromName(f_xmlCtrl.Attributes["BackColor"].Value.ToString());
                }
                this.sysGrpNumericBates.BackColor = m_NodeClr;
                this.sysChkBatesNumber.Text = f_xmlCtrl.Attributes[ExportConfigKeys.TextKey].Value.ToString();
                this.sysChkBatesNumber.Checked = bool.Parse(f_xmlCtrl.Attributes[ExportConfigKeys.ValueKey].Value.ToString());

                sysChkBatesNumber_CheckedChanged(sysChkBatesNumber, new EventArgs());

                this.sysChkBatesNumber.Font = new Font(f_xmlCtrl.Attributes["font"].Value.ToString(), (float)8.25, FontStyle.Bold);

                this.startNumberBox.Text = f_xmlCtrl.ChildNodes[0].Attributes[ExportConfigKeys.ValueKey].Value.ToString();

                XmlNodeList l_xmlDateFormat = ExportConfigKeys.SettingsDocument.GetElementsByTagName("DateStamp");
                XmlNode l_xmlnode = l_xmlDateFormat[0];
                foreach (XmlNode xml in l_xmlnode)
                {
                    m_list.Add(xml.Attributes[ExportConfigKeys.TextKey].Value.ToString());
                    this.numericPositionBox.Items.Add(xml.Attributes[ExportConfigKeys.TextKey].Value.ToString());
                    this.datePositionBox.Items.Add(xml.Attributes[ExportConfigKeys.TextKey].Value.ToString());
                }

                this.numericPositionBox.Text = f_xmlCtrl.ChildNodes[1].Attributes[ExportConfigKeys.ValueKey].Value.ToString();

                this.IncrementBy.Value = decimal.Parse(f_xmlCtrl.ChildNodes[2].Attributes[ExportConfigKeys.ValueKey].Value.ToString());

                // Find the datestamp
                foreach (XmlNode xmlNode in f_ParentXmlCtrl.ChildNodes)
                {
                    if (xmlNode.Attributes[ExportConfigKeys.NameKey].Value == "DateStamp")
                    {
                        f_xmlCtrl = xmlNode;
                        break;
                    }
                }

                this.enableDateStamp.Text = f_xmlCtrl.Attributes[ExportConfigKeys.TextKey].Value.ToString();
                this.enableDateStamp.Checked = bool.Parse(f_xmlCtrl.Attributes[ExportConfigKeys.ValueKey].Value.ToString());

                sysChkBatesNumber_CheckedChanged(enableDateStamp, new EventArgs());

                l_xmlDateFormat = ExportConfigKeys.SettingsDocument.GetElementsByTagName("DateFormat");
                l_xmlnode = l_xmlDateFormat[0];

                foreach (XmlNode xml in l_xmlnode)
                {
                    this.dateFormatBox.Items.Add(xml.Attributes[ExportConfigKeys.TextKey].Value.ToString());   
                }

                this.datePositionBox.Text = f_xmlCtrl.ChildNodes[0].Attributes[ExportConfigKeys.ValueKey].Value.ToString();
                this.dateFormatBox.Text = f_xmlCtrl.ChildNodes[1].Attributes[ExportConfigKeys.ValueKey].Value.ToString();

                sysCmbDatePosition_Validated(datePositionBox, new EventArgs());

                sysCmbNumericPosition_Validated(numericPositionBox, new EventArgs());
                
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("BatesNumberControl", "LiveExchange", ex);
            }
        }

        private void sysChkBatesNumber_CheckedChanged(object sender, EventArgs e)
        {
            bool l_enabled = sysChkBatesNumber.Checked;
            if (!l_enabled)
            {
                PdfExportDefaults.IsBatesNumberingEnabled = false;
            }
            numericPositionBox.Enabled = l_enabled;
            IncrementBy.Enabled = l_enabled;
            startNumberBox.Enabled = l_enabled;
            enableDateStamp.Enabled = l_enabled;
            sysCmbDateFormat_CheckedChanged(enableDateStamp, new EventArgs());
        }

        private void sysCmbDateFormat_CheckedChanged(object sender, EventArgs e)
        {
            bool l_enabled = enableDateStamp.Checked && enableDateStamp.Enabled;
            dateFormatBox.Enabled = l_enabled;
            datePositionBox.Enabled = l_enabled;
        }

        private void sysTxtNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
            // At most ten digits, unless the typed key replaces a selection
            if (startNumberBox.Text.Length > 9 && e.KeyChar != '\b' && startNumberBox.SelectionLength == 0)
            {
                e.Handled = true;
            }
        }

        private void sysTxtNumber_Validated(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(startNumberBox.Text) || Convert.ToInt64(startNumberBox.Text) >= int.MaxValue)
                {
                    startNumberBox.Text = "1";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("BatesNumberControl", "sysTxtNumber_Validated", ex);
            }
        }

        private void sysCmbDatePosition_Validated(object sender, EventArgs e)
        {
            if (datePositionBox.SelectedIndex == -1)
            {
                datePositionBox.SelectedIndex = 0;
                return;
            }
            try
            {
                // The numeric stamp may not share the position of the date stamp
                foreach (string l_position in m_list)
                {
                    if (l_position.Equals(datePositionBox.SelectedItem))
                    {
                        numericPositionBox.Items.Remove(l_position);
                    }
                    else if (!numericPositionBox.Items.Contains(l_position))
                    {
                        numericPositionBox.Items.Add(l_position);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void sysCmbNumericPosition_Validated(object sender, EventArgs e)
        {
            if (numericPositionBox.SelectedIndex == -1)
            {
                numericPositionBox.SelectedIndex = 0;
                return;
            }
            try
            {
                // The date stamp may not share the position of the numeric stamp
                foreach (string l_position in m_list)
                {
                    if (l_position.Equals(numericPositionBox.SelectedItem))
                    {
                        datePositionBox.Items.Remove(l_position);
                    }
                    else if (!datePositionBox.Items.Contains(l_position))
                    {
                        datePositionBox.Items.Add(l_position);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void sysCmbDateFormat_Validated(object sender, EventArgs e)
        {
            if (dateFormatBox.SelectedIndex == -1)
            {
                dateFormatBox.SelectedIndex = 0;
            }
        }

        private void IncrementBy_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(IncrementBy.Text))
            {
                IncrementBy.Text = "1";
            }
        }

        //UserControl overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (!(components == null)) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components = null;
		
		//Bates Number for Exportmodule
		private SysGroupBox sysGrpNumericBates;
		
		private SysLabel sysLabel1;
		
		private SysLabel sysLabel2;
        internal SysTextBox startNumberBox;
        internal System.Windows.Forms.NumericUpDown IncrementBy;
        internal SysComboBox numericPositionBox;
        private SysLabel sysLabel3;
        internal SysCheckBox sysChkBatesNumber;
        private SysPanel sysPanel1;
        internal SysCheckBox enableDateStamp;
        private SysLabel syslblDateFormat;
        internal SysComboBox dateFormatBox;
        private SysLabel syslblDatePosition;
        internal SysComboBox datePositionBox;
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private void InitializeComponent()
		{
            this.sysGrpNumericBates = new SysGroupBox();
            this.enableDateStamp = new SysCheckBox();
            this.sysPanel1 = new SysPanel();
            this.syslblDateFormat = new SysLabel();
            this.sysChkBatesNumber = new SysCheckBox();
            this.dateFormatBox = new SysComboBox();
            this.sysLabel3 = new SysLabel();
            this.syslblDatePosition = new SysLabel();
            this.datePositionBox = new SysComboBox();
            this.numericPositionBox = new SysComboBox();
            this.IncrementBy = new System.Windows.Forms.NumericUpDown();
            this.sysLabel2 = new SysLabel();
            this.startNumberBox = new SysTextBox();
            this.sysLabel1 = new SysLabel();
            this.sysGrpNumericBates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IncrementBy)).BeginInit();
            this.SuspendLayout();
            // 
            // sysGrpNumericBates
            // 
            this.sysGrpNumericBates.Controls.Add(this.enableDateStamp);
            this.sysGrpNumericBates.Controls.Add(this.sysPanel1);
            this.sysGrpNumericBates.Controls.Add(this.syslblDateFormat);
            this.sysGrpNumericBates.Controls.Add(this.sysChkBatesNumber);
            this.sysGrpNumericBates.Controls.Add(this.dateFormatBox);
            this.sysGrpNumericBates.Controls.Add(this.sysLabel3);
            this.sysGrpNumericBates.Controls.Add(this.syslblDatePosition);
            this.sysGrpNumericBates.Controls.Add(this.datePositionBox);
            this.sysGrpNumericBates.Controls.Add(this.numericPositionBox);
            this.sysGrpNumericBates.Controls.Add(this.IncrementBy);
            this.sysGrpNumericBates.Controls.Add(this.sysLabel2);
            this.sysGrpNumericBates.Controls.Add(this.startNumberBox);
            this.sysGrpNumericBates.Controls.Add(this.sysLabel1);
            this.sysGrpNumericBates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysGrpNumericBates.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysGrpNumericBates.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysGrpNumericBates.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGrpNumericBates.Location = new System.Drawing.Point(0, 0);
            this.sysGrpNumericBates.Name = "sysGrpNumericBates";
            this.sysGrpNumericBates.Size = new System.Drawing.Size(626, 177);
            this.sysGrpNumericBates.TabIndex = 1;
            this.sysGrpNumericBates.TabStop = false;
            this.sysGrpNumericBates.Text = "                                              ";
            // 
            // enableDateStamp
            // 
            this.enableDateStamp.AutoSize = true;
            this.enableDateStamp.Location = new System.Drawing.Point(13, 109);
            this.enableDateStamp.Name = "sysChkDateStamp";
            this.enableDateStamp.Size = new System.Drawing.Size(15, 14);
            this.enableDateStamp.TabIndex = 16;
            this.enableDateStamp.UseVisualStyleBackColor = true;
            this.enableDateStamp.CheckedChanged += new System.EventHandler(this.sysCmbDateFormat_CheckedChanged);
            // 
            // sysPanel1
            // 
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(1, 95);
            this.sysPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = SysPanel.MyEnum.Show_Blue_Border_Around_Panel;
            this.sysPanel1.Size = new System.Drawing.Size(626, 2);
            this.sysPanel1.TabIndex = 8;
            // 
            // syslblDateFormat
            // 
            this.syslblDateFormat.AutoSize = true;
            this.syslblDateFormat.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.syslblDateFormat.Location = new System.Drawing.Point(409, 133);
            this.syslblDateFormat.Movable = false;
            this.syslblDateFormat.Name = "syslblDateFormat";
            this.syslblDateFormat.Size = new System.Drawing.Size(55, 13);
            this.syslblDateFormat.TabIndex = 15;
            this.syslblDateFormat.Text = "Format   :";
            // 
            // sysChkBatesNumber
            // 
            this.sysChkBatesNumber.AutoSize = true;
            this.sysChkBatesNumber.Location = new System.Drawing.Point(13, 1);
            this.sysChkBatesNumber.Name = "sysChkBatesNumber";
            this.sysChkBatesNumber.Size = new System.Drawing.Size(15, 14);
            this.sysChkBatesNumber.TabIndex = 7;
            this.sysChkBatesNumber.UseVisualStyleBackColor = true;
            this.sysChkBatesNumber.CheckedChanged += new System.EventHandler(this.sysChkBatesNumber_CheckedChanged);
            // 
            // dateFormatBox
            // 
            this.dateFormatBox.FormattingEnabled = true;
            this.dateFormatBox.Location = new System.Drawing.Point(474, 130);
            this.dateFormatBox.Name = "sysCmbDateFormat";
            this.dateFormatBox.Size = new System.Drawing.Size(132, 21);
            this.dateFormatBox.TabIndex = 14;
            this.dateFormatBox.Validated += new System.EventHandler(this.sysCmbDateFormat_Validated);
            // 
            // sysLabel3
            // 
            this.sysLabel3.AutoSize = true;
            this.sysLabel3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLabel3.Location = new System.Drawing.Point(10, 58);
            this.sysLabel3.Movable = false;
            this.sysLabel3.Name = "sysLabel3";
            this.sysLabel3.Size = new System.Drawing.Size(79, 13);
            this.sysLabel3.TabIndex = 6;
            this.sysLabel3.Text = "Position         :";
            // 
            // syslblDatePosition
            // 
            this.syslblDatePosition.AutoSize = true;
            this.syslblDatePosition.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.syslblDatePosition.Location = new System.Drawing.Point(12, 133);
            this.syslblDatePosition.Movable = false;
            this.syslblDatePosition.Name = "syslblDatePosition";
            this.syslblDatePosition.Size = new System.Drawing.Size(79, 13);
            this.syslblDatePosition.TabIndex = 13;
            this.syslblDatePosition.Text = "Position         :";
            // 
            // datePositionBox
            // 
            this.datePositionBox.FormattingEnabled = true;
            this.datePositionBox.Location = new System.Drawing.Point(109, 130);
            this.datePositionBox.Name = "sysCmbDatePosition";
            this.datePositionBox.Size = new System.Drawing.Size(248, 21);
            this.datePositionBox.Sorted = true;
            this.datePositionBox.TabIndex = 12;
            this.datePositionBox.Validated += new System.EventHandler(this.sysCmbDatePosition_Validated);
            // 
            // numericPositionBox
            // 
            this.numericPositionBox.FormattingEnabled = true;
            this.numericPositionBox.Location = new System.Drawing.Point(109, 55);
            this.numericPositionBox.Name = "sysCmbNumericPosition";
            this.numericPositionBox.Size = new System.Drawing.Size(248, 21);
            this.numericPositionBox.Sorted = true;
            this.numericPositionBox.TabIndex = 5;
            this.numericPositionBox.Validated += new System.EventHandler(this.sysCmbNumericPosition_Validated);
            // 
            // IncrementBy
            // 
            this.IncrementBy.Location = new System.Drawing.Point(474, 23);
            this.IncrementBy.Name = "IncrementBy";
            this.IncrementBy.ReadOnly = true;
            this.IncrementBy.Size = new System.Drawing.Size(132, 22);
            this.IncrementBy.TabIndex = 4;
            this.IncrementBy.Validated += new System.EventHandler(this.IncrementBy_Validated);
            // 
            // sysLabel2
            // 
            this.sysLabel2.AutoSize = true;
            this.sysLabel2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLabel2.Location = new System.Drawing.Point(385, 26);
            this.sysLabel2.Movable = false;
            this.sysLabel2.Name = "sysLabel2";
            this.sysLabel2.Size = new System.Drawing.Size(79, 13);
            this.sysLabel2.TabIndex = 3;
            this.sysLabel2.Text = "Increment By :";
            // 
            // startNumberBox
            // 
            this.startNumberBox.CueText = null;
            this.startNumberBox.Location = new System.Drawing.Point(109, 23);
            this.startNumberBox.Name = "sysTxtNumber";
            this.startNumberBox.Size = new System.Drawing.Size(248, 22);
            this.startNumberBox.TabIndex = 2;
            this.startNumberBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sysTxtNumber_KeyPress);
            this.startNumberBox.Validated += new System.EventHandler(this.sysTxtNumber_Validated);
            // 
            // sysLabel1
            // 
            this.sysLabel1.AutoSize = true;
            this.sysLabel1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLabel1.Location = new System.Drawing.Point(10, 26);
            this.sysLabel1.Movable = false;
            this.sysLabel1.Name = "sysLabel1";
            this.sysLabel1.Size = new System.Drawing.Size(81, 13);
            this.sysLabel1.TabIndex = 1;
            this.sysLabel1.Text = "Start Number :";
            // 
            // BatesNumberControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.sysGrpNumericBates);
            this.Name = "BatesNumberControl";
            this.Size = new System.Drawing.Size(626, 177);
            this.sysGrpNumericBates.ResumeLayout(false);
            this.sysGrpNumericBates.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IncrementBy)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
    }
}
