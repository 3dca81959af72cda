/*
 * Shows a fixed-size window, centred on screen, whose single docked panel displays a background
 * image from the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ExportModule
{
	public class MaintainFolderImage : Form
	{
		public MaintainFolderImage()
		{
			this.InitializeComponent();
		}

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MaintainFolderImage));
			this.panel1 = new Panel();
			SuspendLayout();
			this.panel1.BackgroundImage = (Image)resources.GetObject("panel1.BackgroundImage");
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(295, 465);
			this.panel1.TabIndex = 1;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(295, 465);
			Controls.Add(this.panel1);
			ForeColor = Color.Transparent;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "MaintainFolderImage";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Maintain Folder Hierarchy";
			ResumeLayout(false);
		}

		private IContainer components;

		private Panel panel1;
	}
}
