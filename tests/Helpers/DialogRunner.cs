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
