/*
 * Shows a fixed-size window without maximize or minimize buttons. One docked panel fills it and
 * stretches a background image taken from the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalneVan.Tools;
using GalneVan.Tools.SysPanel;

namespace ExportModule
{
	public class Folder_Hierarchy : Form
	{
		public Folder_Hierarchy()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// components is never assigned in this class, so this check skips the container.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Folder_Hierarchy));
			this.sysPanel1 = new SysPanel();
			SuspendLayout();
			this.sysPanel1.BackgroundImage = (Image)resources.GetObject("sysPanel1.BackgroundImage");
			this.sysPanel1.BackgroundImageLayout = ImageLayout.Stretch;
			this.sysPanel1.Dock = DockStyle.Fill;
			this.sysPanel1.DoubleBuffer = false;
			this.sysPanel1.IsCurledEdge = false;
			this.sysPanel1.Location = new Point(0, 0);
			this.sysPanel1.Margin = new Padding(0);
			this.sysPanel1.Movable = false;
			this.sysPanel1.Name = "sysPanel1";
			this.sysPanel1.PanelBorderColor = SysPanel.MyEnum.None;
			this.sysPanel1.Size = new Size(375, 484);
			this.sysPanel1.TabIndex = 0;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackgroundImageLayout = ImageLayout.Stretch;
			ClientSize = new Size(375, 484);
			Controls.Add(this.sysPanel1);
			ForeColor = Color.Transparent;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Folder_Hierarchy";
			Text = "Folder Hierarchy";
			ResumeLayout(false);
		}

		private IContainer components;

		private SysPanel sysPanel1;
	}
}
