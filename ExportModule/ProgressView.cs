/*
 * Displays a borderless banner with an image, a title label and a Stop link. Clicking Stop raises
 * StopRequested with an empty path so a subscriber can end the running work.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalneVan.Tools;
using GalneVan.Tools.SysLabel;
using GalneVan.Tools.SysLinkLabel;

namespace ExportModule
{
	public class ProgressView : Form
	{
		internal event ProgressView.FilePathHandler StopRequested;

		public ProgressView()
		{
			this.InitializeComponent();
		}

		private void sysLnkStop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// With no subscriber the event is null and invoking it throws; the empty catch
				// swallows that and any handler exception.
				this.StopRequested("");
			}
			catch (Exception)
			{
			}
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressView));
			this.pictureBox1 = new PictureBox();
			this.sysLblTitle = new SysLabel();
			this.sysLnkStop = new SysLinkLabel();
			((ISupportInitialize)this.pictureBox1).BeginInit();
			SuspendLayout();
			this.pictureBox1.BackColor = Color.Transparent;
			this.pictureBox1.Dock = DockStyle.Fill;
			this.pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
			this.pictureBox1.Location = new Point(0, 0);
			this.pictureBox1.Margin = new Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(408, 70);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.sysLblTitle.AutoSize = true;
			this.sysLblTitle.BackColor = Color.Transparent;
			this.sysLblTitle.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.sysLblTitle.ForeColor = Color.MidnightBlue;
			this.sysLblTitle.Location = new Point(86, 44);
			this.sysLblTitle.Movable = false;
			this.sysLblTitle.Name = "sysLblTitle";
			this.sysLblTitle.Size = new Size(203, 13);
			this.sysLblTitle.TabIndex = 1;
			this.sysLblTitle.Text = "Please wait while validating mailboxes";
			this.sysLnkStop.AutoSize = true;
			this.sysLnkStop.Location = new Point(323, 44);
			this.sysLnkStop.Name = "sysLnkStop";
			this.sysLnkStop.Size = new Size(31, 13);
			this.sysLnkStop.TabIndex = 2;
			this.sysLnkStop.TabStop = true;
			this.sysLnkStop.Text = "Stop";
			this.sysLnkStop.LinkClicked += this.sysLnkStop_LinkClicked;
			AutoScaleDimensions = new SizeF(7f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			ClientSize = new Size(408, 70);
			Controls.Add(this.sysLnkStop);
			Controls.Add(this.sysLblTitle);
			Controls.Add(this.pictureBox1);
			Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.None;
			Icon = (Icon)resources.GetObject("$this.Icon");
			Name = "ProgressView";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Please wait while validating mailbox on exchange server";
			((ISupportInitialize)this.pictureBox1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		private IContainer components;

		private PictureBox pictureBox1;

		private SysLabel sysLblTitle;

		public SysLinkLabel sysLnkStop;

		/// <summary>
		/// The only raise in this class passes an empty string.
		/// </summary>
		internal delegate void FilePathHandler(string p_FilePath);
	}
}
