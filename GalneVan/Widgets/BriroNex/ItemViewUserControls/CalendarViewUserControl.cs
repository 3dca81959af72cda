/*
 * Builds a user control whose only child is one panel docked to fill it, created by
 * InitializeComponent when the control is constructed. DisposeMembers disposes that panel and logs
 * any exception through MainUserControl.LogError, so the exception is not passed to the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GalneVan.Tools.AlvaVan;

namespace GalneVan.Widgets.BriroNex.ItemViewUserControls
{
    public class CalendarViewUserControl : MVPUserControlView
    {

        #region Constructor(s)
        public CalendarViewUserControl()
        {
            InitializeComponent();
        }
        #endregion


        #region Protected Method(s)

        protected void DisposeMembers()
        {
            try
            {
                if (panel_Main != null)
                    panel_Main.Dispose();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError("CalendarViewUserControl", "  DisposeMembers", ex);
            }
        }
        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private Panel panel_Main;

        /// <summary>
        /// Layout stays suspended while the panel is set up and added. ResumeLayout(false) then
        /// resumes it without forcing an immediate layout pass. The panel and the control both
        /// start at 665x525.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_Main = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            this.panel_Main.Dock = DockStyle.Fill;
            this.panel_Main.Location = new System.Drawing.Point(0, 0);
            this.panel_Main.Margin = new Padding(0);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(665, 525);
            this.panel_Main.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel_Main);
            this.Name = "CalendarUserControl";
            this.Size = new Size(665, 525);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
