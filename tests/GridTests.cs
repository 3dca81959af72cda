/*
 * Tests for the item-list grid SysDataGridView2 in two modes. In virtual mode, CommonMethods fills
 * rows from an in-memory DataTable. In database mode, the grid pages, sorts and filters a
 * temporary SQLite file. A small ViewPresenter subclass tests the calendar preview. The grid tests
 * run on a UI thread through OnUiThread, which shows a host form. UseFormContext makes background
 * completions post to that form's thread, and it is called again before each step that starts a
 * new query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using GalneVan.Tools.SysGridView2;
using GalneVan.Widgets.BriroNex.ItemViewUserControls;
using GalneVan.Widgets.BriroNex.TabPages.Presenter;
using GalneVan.Widgets.BriroNex.ViewUserControls;
using Mono.Data.Sqlite;
using Xunit;

namespace Security.Tests
{
    /// <summary>The item-list grid (021 SysDataGridView2 with 003 CommonMethods) and the calendar
    /// preview (003), hosted in a form as the program's missing main window would host them.</summary>
    public class GridTests
    {
        /// <summary>
        /// GetViewDetails passes InitViewDetails' result to OnLoadViewDetails handlers. Here the
        /// handler records the result and returns true.
        /// </summary>
        [Fact]
        public void CalendarPresenterHandsOnTheItemsDetails()
        {
            var presenter = new CalendarPresenter();
            object shown = null;
            presenter.OnLoadViewDetails += details => { shown = details; return true; };
            var item = new Dictionary<string, string> { { "Subject", "Review" }, { "Location", "Room 4" } };
            presenter.GetViewDetails(item);
            Assert.Equal("Review at Room 4", shown);

            // A failing InitViewDetails hands nothing to the view.
            shown = null;
            // With no "Subject" key, the dictionary indexer in InitViewDetails throws
            // KeyNotFoundException. The test expects that to end quietly, with no call to the
            // handler.
            presenter.GetViewDetails(new Dictionary<string, string>());
            Assert.Null(shown);
        }

        [Fact]
        public void PresenterReadsTheCharsetOfAnHtmlBody()
        {
            var presenter = new CalendarPresenter();
            // Found regardless of case, and cut at the closing quote.
            Assert.Equal("utf-8", presenter.CharSet("<meta content=\"text/html; CHARSET=utf-8\">"));
            // Unquoted, ending at the semicolon.
            Assert.Equal("iso-8859-1", presenter.CharSet("<meta charset=iso-8859-1;>"));
            Assert.Equal("", presenter.CharSet("<p>no charset</p>"));
            // Both no charset and a null body give an empty string, not null.
            Assert.Equal("", presenter.CharSet(null));
        }

        /// <summary>
        /// Two rows exercise the edge cases: the first has an icon as PNG bytes, the second has no
        /// icon (DBNull) and a quote in its mail id.
        /// </summary>
        [Fact]
        public void ItemListFillsItsVirtualRowsFromTheTable()
        {
            OnUiThread(form =>
            {
                var grid = new SysDataGridView2 { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                var table = new DataTable();
                table.Columns.Add("Select All", typeof(bool));
                table.Columns.Add("Icon", typeof(byte[]));
                table.Columns.Add("Mail Id", typeof(string));
                table.Columns.Add("Subject", typeof(string));
                table.Columns.Add("Received", typeof(DateTime));
                table.Rows.Add(false, PngBytes(), "m1", "Hello", new DateTime(2023, 5, 9));
                table.Rows.Add(true, DBNull.Value, "O'Neil", "Quote", new DateTime(2023, 5, 10));

                // CommonMethods takes the grid by ref and serves the virtual-row event below.
                var common = new CommonMethods(ref grid);
                grid.VirtualMode = true;
                grid.GridMode = Mode.DATA;
                // Each row the grid asks for is built from the table by AddRowObject.
                grid.event_LoadVirtulRow_Gridview += (sender, e) => common.AddRowObject(ref table, e);
                grid.SetVirtualDataSource(table);
                common.AddColumns(ref table);
                // Lets the grid handle pending messages before the row counts are read.
                Application.DoEvents();

                Assert.Equal(2, grid.PrimaryGrid.VirtualRowCount);
                Assert.Equal(5, grid.PrimaryGrid.Columns.Count);
                var first = grid.PrimaryGrid.VirtualRows[0];
                // Cell 1 shows the PNG bytes as an Image.
                Assert.IsAssignableFrom<Image>(first.Cells[1].Value);
                Assert.Equal("Hello", first["Subject"].Value);
                Assert.False(first.Checked);
                // The selection flag is found by mail id, quote and all.
                var second = grid.PrimaryGrid.VirtualRows[1];
                Assert.True(second.Checked);
                Assert.Equal("Quote", second.Cells[3].Value);

                // The header check box changes every cached row only once the owner enables it.
                common.HeaderCheckBox_CheckedChanged(true);
                Assert.False((bool)table.Rows[0]["Select All"]);
                common.HeaderCheckDisable = false;
                common.HeaderCheckBox_CheckedChanged(true);
                Assert.True((bool)table.Rows[0]["Select All"]);
                // The header column's Tag records the header state.
                Assert.Equal(true, grid.PrimaryGrid.Columns[0].Tag);
            });
        }

        /// <summary>
        /// Mails gets 41 rows: subjects "Mail 00" to "Mail 39", then "Ann O'Brien" at i = 40.
        /// Received dates are one day apart, and Unread is true on even i. Contacts gets one row.
        /// </summary>
        [Fact]
        public void DatabaseGridPagesSortsAndFiltersSqliteRows()
        {
            // A unique file, deleted in finally even if an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "grid-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                // The connection is disposed before the grid opens the file itself.
                using (var connection = new SqliteConnection("Data Source=" + file))
                {
                    connection.Open();
                    foreach (string sql in new[] { "CREATE TABLE Mails (Subject TEXT, Received DATETIME, Unread BOOLEAN)",
                        "CREATE TABLE Contacts (Name TEXT, Email TEXT)", "INSERT INTO Contacts VALUES ('Ann', 'ann@test.local')" })
                        using (var command = new SqliteCommand(sql, connection))
                            command.ExecuteNonQuery();
                    for (int i = 0; i < 41; i++)
                    {
                        using (var command = new SqliteCommand("INSERT INTO Mails VALUES (@s, @r, @u)", connection))
                        {
                            // The two-digit padding makes text order match numeric order.
                            // Descending, "Mail 39" comes first, row 19 is 39 − 19 = "Mail 20",
                            // and "Ann O'Brien" sorts last.
                            command.Parameters.AddWithValue("@s", i < 40 ? "Mail " + i.ToString("00") : "Ann O'Brien");
                            command.Parameters.AddWithValue("@r", new DateTime(2023, 1, 1).AddDays(i));
                            // Row 40 is even, so Ann's Unread is true. That is why the "Checked"
                            // filter below keeps her row.
                            command.Parameters.AddWithValue("@u", i % 2 == 0);
                            command.ExecuteNonQuery();
                        }
                    }
                }

                OnUiThread(form =>
                {
                    var grid = new SysDataGridView2 { Dock = DockStyle.Fill };
                    form.Controls.Add(grid);
                    UseFormContext(form);
                    // Loads the Mails table: its three columns, and the Received column typed as
                    // DateTime.
                    grid.InitializeDatabaseMode(StoreType.SQLITE, "Data Source=" + file, "Mails");

                    Assert.Equal(3, grid.PrimaryGrid.Columns.Count);
                    Assert.Equal(typeof(DateTime), grid.PrimaryGrid.Columns["Received"].DataType);
                    Assert.Equal(41, grid.PrimaryGrid.VirtualRowCount);
                    // Row 25 lies past the first page of 16.
                    Assert.Equal("Mail 25", grid.PrimaryGrid.VirtualRows[25].Cells[0].Value);

                    // A sorted column re-queries the table in that order.
                    var subject = grid.PrimaryGrid.Columns["Subject"];
                    subject.SortDirection = DevComponents.DotNetBar.SuperGrid.SortDirection.Descending;
                    grid.PrimaryGrid.SortColumns.Add(subject);
                    // Clearing the cached rows makes the grid fetch them again in the new order.
                    grid.PrimaryGrid.VirtualRows.Clear();
                    UseFormContext(form);
                    Assert.Equal("Mail 39", grid.PrimaryGrid.VirtualRows[0].Cells[0].Value);
                    // After the re-query, the test expects the sort column to be removed from
                    // SortColumns again.
                    Assert.Empty(grid.PrimaryGrid.SortColumns);
                    Assert.Equal("Mail 20", grid.PrimaryGrid.VirtualRows[19].Cells[0].Value);

                    // Text typed in the Subject filter box (its quote doubled in the SQL) re-counts
                    // the rows when the box is left.
                    var box = grid.Controls.OfType<Panel>().First().Controls[0];
                    // Among the 41 subjects, only "Ann O'Brien" contains "'B".
                    box.Text = "'B";
                    UseFormContext(form);
                    // As the user tabbing out of the box (focus itself is not reliable under Xvfb).
                    typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
                    Assert.Equal(1, grid.PrimaryGrid.VirtualRowCount);
                    Assert.Equal("Ann O'Brien", grid.PrimaryGrid.VirtualRows[0].Cells[0].Value);

                    // A second column's filter is applied together with the first one.
                    var unread = (ComboBox)grid.Controls.OfType<Panel>().First().Controls[2];
                    // The test takes control 2 as the filter of the third column, Unread. Ann's
                    // Unread is true, so one row remains, which shows the Subject filter still
                    // applies.
                    unread.SelectedItem = "Checked";
                    UseFormContext(form);
                    typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(unread, new object[] { EventArgs.Empty });
                    Assert.Equal(1, grid.PrimaryGrid.VirtualRowCount);

                    // Loading another table shows only that table's columns and rows.
                    UseFormContext(form);
                    // Switches the same grid to Contacts. Columns and rows from Mails must not
                    // remain.
                    grid.InitializeDatabaseMode(StoreType.SQLITE, "Data Source=" + file, "Contacts");
                    Assert.Equal(new[] { "Name", "Email" }, grid.PrimaryGrid.Columns.Select(c => c.Name));
                    Assert.Equal(1, grid.PrimaryGrid.VirtualRowCount);
                    Assert.Equal("ann@test.local", grid.PrimaryGrid.VirtualRows[0].Cells[1].Value);
                });
            }
            finally
            {
                // File.Delete throws nothing when the file is missing.
                File.Delete(file);
            }
        }

        [Fact]
        public void ItemListIsEmptyAfterItIsCleared()
        {
            OnUiThread(form =>
            {
                var grid = new SysDataGridView2 { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                var table = new DataTable();
                table.Columns.Add("Subject", typeof(string));
                table.Rows.Add("Hello");
                table.Rows.Add("Quote");
                grid.VirtualMode = true;
                grid.GridMode = Mode.DATA;
                grid.SetVirtualDataSource(table);
                Assert.Equal(2, grid.PrimaryGrid.VirtualRowCount);

                // Clearing drops the virtual rows, and the count falls to 0.
                grid.ClearSysGridView();
                Assert.Equal(0, grid.PrimaryGrid.VirtualRowCount);
            });
        }

        /// <summary>
        /// Builds "Subject at Location" from a dictionary and exposes the protected getCharSet for
        /// the charset test.
        /// </summary>
        internal class CalendarPresenter : ViewPresenter
        {
            internal override object InitViewDetails(object p_objectToView)
            {
                var item = (Dictionary<string, string>)p_objectToView;
                return item["Subject"] + " at " + item["Location"];
            }

            public string CharSet(string body)
            {
                return getCharSet(body);
            }
        }

        /// <summary>
        /// A blank 2 × 2 bitmap saved as PNG bytes, the icon data the grid turns into an Image.
        /// </summary>
        private static byte[] PngBytes()
        {
            using (var bitmap = new Bitmap(2, 2))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>Has work posted from now on (a BackgroundWorker's completion) run on the form's
        /// thread, as the program's UI context does. Mono's WindowsFormsSynchronizationContext, which
        /// its controls install, posts to the first thread that used it, not this test's.</summary>
        private static void UseFormContext(Form form)
        {
            SynchronizationContext.SetSynchronizationContext(new FormContext(form));
        }

        /// <summary>
        /// Post runs the callback on the control's thread without waiting. Send waits for it. Both
        /// need the control's handle, which exists once the form is shown.
        /// </summary>
        private sealed class FormContext : SynchronizationContext
        {
            private readonly Control m_control;

            public FormContext(Control control)
            {
                m_control = control;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                m_control.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                m_control.Invoke(d, state);
            }
        }

        /// <summary>Runs body on a UI thread with a shown form, as under Application.Run.</summary>
        private static void OnUiThread(Action<Form> body)
        {
            // The form is shown before body runs, so its handle exists for FormContext's
            // BeginInvoke and Invoke.
            Helpers.DialogRunner.Run(r =>
            {
                var form = new Form();
                form.Show();
                body(form);
            });
        }
    }
}
