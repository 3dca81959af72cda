using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using GalneVan.Tools.SysAlertMessage;
using Xunit;

namespace Security.Tests.Helpers
{
    /// <summary>Runs a body on an STA thread with a message loop. A timer closes every alert
    /// (SysUtil.ShowAlert) as soon as it shows and keeps its texts in Alerts.</summary>
    public class DialogRunner
    {
        public readonly List<string> Alerts = new List<string>();

        public static DialogRunner Run(Action<DialogRunner> body)
        {
            var runner = new DialogRunner();
            ExceptionDispatchInfo error = null;
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        foreach (AlertMessage alert in Application.OpenForms.OfType<AlertMessage>().ToList())
                        {
                            runner.Alerts.Add(string.Join(" ", alert.Controls.Cast<Control>().Select(c => c.Text)));
                            alert.DialogResult = DialogResult.OK;
                        }
                    };
                    timer.Start();
                    try { body(runner); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                        open.Close();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(120000), "UI thread did not finish");
            error?.Throw();
            return runner;
        }

        /// <summary>The control named name (or the first of type T) under root.</summary>
        public static T Find<T>(Control root, string name = null) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T found && (name == null || child.Name == name))
                    return found;
                T inner = Find<T>(child, name);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>Starts a timer (on the Run thread) that hands the first shown form T to act,
        /// then closes the form if it is still open.</summary>
        public static void When<T>(Action<T> act) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                act(form);
                if (form.Visible)
                    form.Close();
            };
            timer.Start();
        }

        /// <summary>The texts of the export dialog's tree, depth first, as the start shows it for args.</summary>
        public static List<string> StartTree(params string[] args)
        {
            var shown = new List<string>();
            Action<TreeNodeCollection> walk = null;
            walk = nodes => { foreach (TreeNode n in nodes) { shown.Add(n.Text); walk(n.Nodes); } };
            Run(r =>
            {
                When<ExportModule.ExportOptionView>(dialog => walk(dialog.sysTreeView_ExportList.Nodes));
                Assert.Equal(0, ExportModule.Program.Main(args));
            });
            return shown;
        }

        /// <summary>Lets the forms handle their pending messages.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
