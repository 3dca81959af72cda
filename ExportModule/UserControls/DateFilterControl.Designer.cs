using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using System.Xml;
using Logger;
using GalneVan.Tools.SysLabel;

namespace ExportModule.UserControls
{
    public class DateFilterControl : System.Windows.Forms.UserControl
    {
        #region Public Vars
        public static ExceptionLogger m_objLogFile;

        public bool m_bInvalidSettings;
        #endregion

        #region Private Vars
        Color m_clrBackColor;

        string[] arrColor = null;
        #endregion

        public DateFilterControl()
        {
            m_bInvalidSettings = false;
            arrColor = null;
            
            InitializeComponent();
        }

        public DateFilterControl(XmlNode xmlNode)
        {
            InitializeComponent();
            m_objLogFile = new ExceptionLogger("DateFilterControl");

            //Date Time Format

           toDatePicker.CustomFormat = "dddd, dd MMMM yyyy   hh:mm:ss tt ";
           toDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;


            fromDatePicker.CustomFormat = "dddd, dd MMMM yyyy   hh:mm:ss tt ";
            fromDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;

            fromDatePicker.Value = System.DateTime.Now;
            toDatePicker.Value = System.DateTime.Now;
            //Date Time Format Completed  

            try
            {

                  if(xmlNode.Attributes["BackColor"].Value.ToString().Contains(","))

                {
                   arrColor = xmlNode.Attributes["BackColor"].Value.ToString().Split(',');
                      m_clrBackColor=Color.FromArgb(Convert.ToInt32(arrColor[0]), Convert.ToInt32(arrColor[1]), Convert.ToInt32(arrColor[2]));
                      
                  }

                  else

                  {
                      m_clrBackColor = Color.FromName(xmlNode.Attributes["BackColor"].Value.ToString());

                  }


                this.sysGroupBoxFilterOptions.BackColor = m_clrBackColor;

                this.sysCheckBoxDateFilter.Text = xmlNode.Attributes[Settings.ExportConfigKeys.TextKey].Value.ToString();
                this.sysCheckBoxDateFilter.Font = new System.Drawing.Font(xmlNode.Attributes["Font"].Value.ToString(), (float)8.25, FontStyle.Bold);
                this.sysCheckBoxDateFilter.Checked = Convert.ToBoolean(xmlNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());

                Settings.GeneralSettings.m_bApplyDateFilter = this.sysCheckBoxDateFilter.Checked;

                if (xmlNode.HasChildNodes)
                {
                    foreach (XmlNode xmlInner in xmlNode.ChildNodes)
                    {
                        if (!string.IsNullOrEmpty(xmlInner.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString()))
                        {
                            if (xmlInner.Name == "FromDate")
                            {

                             

                                if (!string.IsNullOrEmpty(xmlInner.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString()))
                                {
                                    string[] DateTimeArr = xmlInner.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().Split('-');

                                    if (DateTimeArr.Length == 6)
                                    {
                                        fromDatePicker.Value = new DateTime(int.Parse(DateTimeArr[2]), int.Parse(DateTimeArr[1]), int.Parse(DateTimeArr[0]), int.Parse(DateTimeArr[3]), int.Parse(DateTimeArr[4]), int.Parse(DateTimeArr[5]));
                                    }
                                    else
                                    {
                                        fromDatePicker.Value = new DateTime(int.Parse(DateTimeArr[2]), int.Parse(DateTimeArr[1]), int.Parse(DateTimeArr[0]));
                                     
                                    }

                                }
                                else
                                    fromDatePicker.Value = DateTime.Now;

                                fromDatePicker.CustomFormat = "dddd, dd MMMM yyyy   hh:mm:ss tt ";
                            }
                            else if (xmlInner.Name == "ToDate")
                            {
                                if (!string.IsNullOrEmpty(xmlInner.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString()))
                                {

                                    if (Convert.ToBoolean(xmlInner.Attributes[Settings.ExportConfigKeys.SameDatesKey].Value.ToString()))
                                    {
                                        string[] DateTimeArr = xmlInner.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().Split('-');

                                        if (DateTimeArr.Length == 6)
                                        {
                                            toDatePicker.Value = new DateTime(int.Parse(DateTimeArr[2]), int.Parse(DateTimeArr[1]), int.Parse(DateTimeArr[0]), int.Parse(DateTimeArr[3]), int.Parse(DateTimeArr[4]), int.Parse(DateTimeArr[5]));
                                        }
                                        else
                                        {
                                            toDatePicker.Value = new DateTime(int.Parse(DateTimeArr[2]), int.Parse(DateTimeArr[1]), int.Parse(DateTimeArr[0]));
                                        }


                                        TimeSpan ts = new TimeSpan(24, 0, 0);
                                        toDatePicker.Value = toDatePicker.Value.Date.Subtract(ts);
                                    }
                                    else
                                    {
                                        toDatePicker.CustomFormat = "dddd, dd MMMM yyyy   hh:mm:ss tt ";
                                        toDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;

                                        string[] DateTimeArr = xmlInner.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().Split('-');
                                        if (DateTimeArr.Length == 6)
                                        {
                                            toDatePicker.Value = new DateTime(int.Parse(DateTimeArr[2]), int.Parse(DateTimeArr[1]), int.Parse(DateTimeArr[0]), int.Parse(DateTimeArr[3]), int.Parse(DateTimeArr[4]), int.Parse(DateTimeArr[5]));
                                        }
                                        else
                                        {
                                            toDatePicker.Value = new DateTime(int.Parse(DateTimeArr[2]), int.Parse(DateTimeArr[1]), int.Parse(DateTimeArr[0]), int.Parse(DateTimeArr[3]), int.Parse(DateTimeArr[4]), 0);
                                        }

                                    }
                                }
                                else
                                    toDatePicker.Value = DateTime.Now;

                                toDatePicker.CustomFormat = "dddd, dd MMMM yyyy   hh:mm:ss tt ";
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogDebug("DateFilterControl", "DateFilterControl", e);
            }
        }
        private void CheckedChange(object sender, System.EventArgs e)
        {
            if (this.sysCheckBoxDateFilter.Checked)
            {
                fromDatePicker.Enabled = true;
                toDatePicker.Enabled = true;                

                Settings.GeneralSettings.m_bApplyDateFilter = true;
            }
            else
            {
                m_bInvalidSettings = false;
                Settings.ExportModuleState.IsLogEnabled = false;

                fromDatePicker.Enabled = false;
                toDatePicker.Enabled = false;
                             

                Settings.GeneralSettings.m_bApplyDateFilter = false;
            }
        }

        private void dateTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            int result = DateTime.Compare(this.fromDatePicker.Value, this.toDatePicker.Value);

            if (result > 0)
            {
                Settings.ExportModuleState.IsLogEnabled = true;
                m_bInvalidSettings = true;
                syslblInvalidDate.Visible = true;
            }
            else if (this.toDatePicker.Value > DateTime.Now)
            {
                Settings.ExportModuleState.IsLogEnabled = true;
                syslblInvalidDate.Visible = true;
                m_bInvalidSettings = true;
            }
            else if (this.fromDatePicker.Value > DateTime.Now)
            {
                Settings.ExportModuleState.IsLogEnabled = true;
                syslblInvalidDate.Visible = true;
                m_bInvalidSettings = true;
            }
            else
            {
                Settings.ExportModuleState.IsLogEnabled = false;
                syslblInvalidDate.Visible = false;
                m_bInvalidSettings = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.sysGroupBoxFilterOptions = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.syslblInvalidDate = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysLblFrom = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysLblTo = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysCheckBoxDateFilter = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.toDatePicker = new System.Windows.Forms.DateTimePicker();
            this.fromDatePicker = new System.Windows.Forms.DateTimePicker();
            this.sysPanel1 = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysGroupBoxFilterOptions.SuspendLayout();
            this.sysPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sysGroupBoxFilterOptions
            // 
            this.sysGroupBoxFilterOptions.Controls.Add(this.syslblInvalidDate);
            this.sysGroupBoxFilterOptions.Controls.Add(this.sysLblFrom);
            this.sysGroupBoxFilterOptions.Controls.Add(this.sysLblTo);
            this.sysGroupBoxFilterOptions.Controls.Add(this.sysCheckBoxDateFilter);
            this.sysGroupBoxFilterOptions.Controls.Add(this.toDatePicker);
            this.sysGroupBoxFilterOptions.Controls.Add(this.fromDatePicker);
            this.sysGroupBoxFilterOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysGroupBoxFilterOptions.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysGroupBoxFilterOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysGroupBoxFilterOptions.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGroupBoxFilterOptions.Location = new System.Drawing.Point(0, 0);
            this.sysGroupBoxFilterOptions.Margin = new System.Windows.Forms.Padding(0);
            this.sysGroupBoxFilterOptions.Name = "sysGroupBoxFilterOptions";
            this.sysGroupBoxFilterOptions.Padding = new System.Windows.Forms.Padding(0);
            this.sysGroupBoxFilterOptions.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.sysGroupBoxFilterOptions.Size = new System.Drawing.Size(638, 90);
            this.sysGroupBoxFilterOptions.TabIndex = 14;
            this.sysGroupBoxFilterOptions.TabStop = false;
            this.sysGroupBoxFilterOptions.Text = "                                       ";
            // 
            // syslblInvalidDate
            // 
            this.syslblInvalidDate.AutoSize = true;
            this.syslblInvalidDate.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.syslblInvalidDate.ForeColor = System.Drawing.Color.Red;
            this.syslblInvalidDate.Location = new System.Drawing.Point(528, 59);
            this.syslblInvalidDate.Movable = false;
            this.syslblInvalidDate.Name = "syslblInvalidDate";
            this.syslblInvalidDate.Size = new System.Drawing.Size(68, 13);
            this.syslblInvalidDate.TabIndex = 16;
            this.syslblInvalidDate.Text = "Invalid Date";
            this.syslblInvalidDate.Visible = false;
            // 
            // sysLblFrom
            // 
            this.sysLblFrom.AutoSize = true;
            this.sysLblFrom.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.sysLblFrom.Location = new System.Drawing.Point(88, 23);
            this.sysLblFrom.Movable = false;
            this.sysLblFrom.Name = "sysLblFrom";
            this.sysLblFrom.Size = new System.Drawing.Size(75, 13);
            this.sysLblFrom.TabIndex = 14;
            this.sysLblFrom.Text = "From Date    :";
            // 
            // sysLblTo
            // 
            this.sysLblTo.AutoSize = true;
            this.sysLblTo.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.sysLblTo.Location = new System.Drawing.Point(102, 60);
            this.sysLblTo.Movable = false;
            this.sysLblTo.Name = "sysLblTo";
            this.sysLblTo.Size = new System.Drawing.Size(61, 13);
            this.sysLblTo.TabIndex = 15;
            this.sysLblTo.Text = "To Date    :";
            // 
            // sysCheckBoxDateFilter
            // 
            this.sysCheckBoxDateFilter.AutoSize = true;
            this.sysCheckBoxDateFilter.Location = new System.Drawing.Point(13, 1);
            this.sysCheckBoxDateFilter.Name = "sysCheckBoxDateFilter";
            this.sysCheckBoxDateFilter.Size = new System.Drawing.Size(15, 14);
            this.sysCheckBoxDateFilter.TabIndex = 13;
            this.sysCheckBoxDateFilter.UseVisualStyleBackColor = true;
            this.sysCheckBoxDateFilter.CheckedChanged += new System.EventHandler(this.CheckedChange);
            // 
            // toDatePicker
            // 
            this.toDatePicker.CustomFormat = "dddd, dd MMMM yyyy hh mm";
            this.toDatePicker.Enabled = false;
            this.toDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.toDatePicker.Location = new System.Drawing.Point(233, 53);
            this.toDatePicker.Name = "dateTimePickerToDate";
            this.toDatePicker.Size = new System.Drawing.Size(280, 22);
            this.toDatePicker.TabIndex = 12;
            this.toDatePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
            // 
            // fromDatePicker
            // 
            this.fromDatePicker.CustomFormat = "dddd, dd MMMM yyyy hh mm ";
            this.fromDatePicker.Enabled = false;
            this.fromDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.fromDatePicker.Location = new System.Drawing.Point(232, 16);
            this.fromDatePicker.Name = "dateTimePickerFromDate";
            this.fromDatePicker.Size = new System.Drawing.Size(281, 22);
            this.fromDatePicker.TabIndex = 9;
            this.fromDatePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
            // 
            // sysPanel1
            // 
            this.sysPanel1.Controls.Add(this.sysGroupBoxFilterOptions);
            this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.NONE;
            this.sysPanel1.Size = new System.Drawing.Size(638, 90);
            this.sysPanel1.TabIndex = 15;
            // 
            // DateFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sysPanel1);
            this.Name = "DateFilterControl";
            this.Size = new System.Drawing.Size(638, 90);
            this.sysGroupBoxFilterOptions.ResumeLayout(false);
            this.sysGroupBoxFilterOptions.PerformLayout();
            this.sysPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private IContainer components = null;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGroupBoxFilterOptions;
        private GalneVan.Tools.SysPanel.SysPanel sysPanel1;
        private SysLabel sysLblFrom;
        private SysLabel sysLblTo;
        internal System.Windows.Forms.DateTimePicker fromDatePicker;
        internal System.Windows.Forms.DateTimePicker toDatePicker;
        public GalneVan.Tools.SysCheckBox.SysCheckBox sysCheckBoxDateFilter;
       
        public GalneVan.Tools.SysLabel.SysLabel syslblInvalidDate;
       
    }
}
