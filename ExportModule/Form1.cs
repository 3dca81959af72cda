/*
 * Lays out a window with admin name and password boxes, a drop-down version list and a button that
 * opens Form2 modally. The red "Invalid server version" label starts hidden.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalneVan.Tools.SysButton;
using GalneVan.Tools.SysLabel;
using GalneVan.Tools.SysTextBox;

namespace ExportModule
{
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created once with this form, so every button click reopens the same Form2 instance.
        /// </summary>
        private Form2 _form2 = new Form2();

        private IContainer components;

        private SysButton sysButton1;

        private SysLabel syslblErrorServerVersion;

        private SysLabel sysLblServerVersion;

        private SysLabel sysLblAdminName;

        private SysLabel sysLblAdminPass;

        /// <summary>
        /// internal lets other code in this assembly read the chosen version and typed credentials.
        /// </summary>
        internal ComboBox exchangeVersionBox;

        internal SysTextBox adminNameBox;

        internal SysTextBox adminPassBox;

        public Form1()
        {
            this.InitializeComponent();
        }

        private void sysButton1_Click(object sender, System.EventArgs e)
        {
            // Blocks until Form2 is closed.
            _form2.ShowDialog(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sysButton1 = new SysButton();
            this.syslblErrorServerVersion = new SysLabel();
            this.sysLblServerVersion = new SysLabel();
            this.sysLblAdminName = new SysLabel();
            this.sysLblAdminPass = new SysLabel();
            this.exchangeVersionBox = new ComboBox();
            this.adminNameBox = new SysTextBox();
            this.adminPassBox = new SysTextBox();
            SuspendLayout();
            this.sysButton1.Location = new Point(81, 44);
            this.sysButton1.Name = "sysButton1";
            this.sysButton1.Size = new Size(75, 23);
            this.sysButton1.TabIndex = 1;
            this.sysButton1.Text = "sysButton1";
            this.sysButton1.UseVisualStyleBackColor = true;
            this.sysButton1.Click += this.sysButton1_Click;
            this.syslblErrorServerVersion.AutoSize = true;
            this.syslblErrorServerVersion.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.syslblErrorServerVersion.ForeColor = Color.Red;
            this.syslblErrorServerVersion.Location = new Point(700, 119);
            this.syslblErrorServerVersion.Movable = false;
            this.syslblErrorServerVersion.Name = "syslblErrorServerVersion";
            this.syslblErrorServerVersion.Size = new Size(114, 13);
            this.syslblErrorServerVersion.TabIndex = 20;
            this.syslblErrorServerVersion.Text = "Invalid server version";
            this.syslblErrorServerVersion.Visible = false;
            this.sysLblServerVersion.AutoSize = true;
            this.sysLblServerVersion.Location = new Point(597, 144);
            this.sysLblServerVersion.Movable = false;
            this.sysLblServerVersion.Name = "sysLblServerVersion";
            this.sysLblServerVersion.Size = new Size(54, 13);
            this.sysLblServerVersion.TabIndex = 19;
            this.sysLblServerVersion.Text = "sysLabel4";
            this.sysLblAdminName.AutoSize = true;
            this.sysLblAdminName.Location = new Point(240, 114);
            this.sysLblAdminName.Movable = false;
            this.sysLblAdminName.Name = "sysLblAdminName";
            this.sysLblAdminName.Size = new Size(54, 13);
            this.sysLblAdminName.TabIndex = 17;
            this.sysLblAdminName.Text = "sysLabel3";
            this.sysLblAdminPass.AutoSize = true;
            this.sysLblAdminPass.Location = new Point(240, 143);
            this.sysLblAdminPass.Movable = false;
            this.sysLblAdminPass.Name = "sysLblAdminPass";
            this.sysLblAdminPass.Size = new Size(54, 13);
            this.sysLblAdminPass.TabIndex = 18;
            this.sysLblAdminPass.Text = "sysLabel4";
            this.exchangeVersionBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.exchangeVersionBox.FormattingEnabled = true;
            this.exchangeVersionBox.Location = new Point(700, 140);
            this.exchangeVersionBox.Name = "comBxExchangeVersion";
            this.exchangeVersionBox.Size = new Size(184, 21);
            this.exchangeVersionBox.TabIndex = 16;
            this.adminNameBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.adminNameBox.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.adminNameBox.Location = new Point(340, 111);
            this.adminNameBox.Name = "sysTxtBxAdminName";
            this.adminNameBox.Size = new Size(224, 21);
            this.adminNameBox.TabIndex = 14;
            this.adminPassBox.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.adminPassBox.Location = new Point(340, 140);
            this.adminPassBox.Name = "sysTxtBxAdminPass";
            this.adminPassBox.Size = new Size(224, 21);
            this.adminPassBox.TabIndex = 15;
            this.adminPassBox.UseSystemPasswordChar = true;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1129, 423);
            Controls.Add(this.syslblErrorServerVersion);
            Controls.Add(this.sysLblServerVersion);
            Controls.Add(this.sysLblAdminName);
            Controls.Add(this.sysLblAdminPass);
            Controls.Add(this.exchangeVersionBox);
            Controls.Add(this.adminNameBox);
            Controls.Add(this.adminPassBox);
            Controls.Add(this.sysButton1);
            Name = "Form1";
            Text = "Form1";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
