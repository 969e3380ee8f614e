/*
 * Exercises the markup manager's WinForms controls and helpers against Host, an in-memory
 * controller that implements every controller interface the controls take. Host records the calls
 * it receives in Calls and raises the controller events itself. The controls react to those events
 * and to the host's answers. Most tests show the core control in a form through WithControl and
 * select rows with Select, which updates the list and raises the host's selection event. They then
 * click a menu item or button and compare Calls and the visible rows. The harvest test uses only
 * static members of HarvestProgressAndCancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Bentley.ECObjects;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.GeometryNET;
using Bentley.Markup;
using Bentley.UI.Controls.WinForms.ListViewEx;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit does not run tests in the same collection in parallel, so these form-showing tests do
    /// not overlap with other WinForms tests.
    /// </summary>
    [Collection("WinForms")]
    public class MarkupTests
    {
        /// <summary>
        /// Every markup gets this file name, and Select passes it once per selected name so the
        /// file and name lists stay the same length.
        /// </summary>
        const string File1 = @"r\a.dgn";

        /// <summary>Host controller over in-memory markups; records the calls it gets.</summary>
        class Host : IMarkupManagerController, ICreateMarkupController, IFilterMarkupsController,
            IMarkupCommentFormController, IMarkupEditFormController, ICustomColumnsController, IMarkupConfiguration
        {
            /// <summary>
            /// Entries are compared as exact ordered sequences, such as "Rename Beta&gt;Delta", so
            /// the strings built below must keep their format.
            /// </summary>
            public List<string> Calls = new List<string>();
            /// <summary>
            /// GetMarkupInstances copies this list, and Find searches it by Name; its order is
            /// insertion order, not the order the control displays.
            /// </summary>
            public List<IECInstance> Markups = new List<IECInstance>();
            /// <summary>
            /// AttachMarkup and DetachMarkup return the HashSet result, so attaching an already
            /// attached name returns false.
            /// </summary>
            public HashSet<string> Attached = new HashSet<string>();
            /// <summary>
            /// GetCommentInstances returns this same list for any markup, and AddNewComment appends
            /// to it.
            /// </summary>
            public ECInstanceList Comments = new ECInstanceList();
            /// <summary>
            /// Set by ShowCustomColumnsForm and ShowMarkupEditForm instead of showing a form, so
            /// tests can reach the control that would have been shown.
            /// </summary>
            public CustomColumnsControl ColumnsControl;
            public MarkupEditControl EditControl;
            public bool Active;
            IECClass m_class = new ECClass("M");
            IECClass m_commentClass = new ECClass("C");

            public Host()
            {
                // Split with no arguments splits on whitespace, giving eighteen string-typed
                // markup properties.
                foreach (string p in "Name Description ReviewModel Creator CreateDate Priority Status AssignedTo DueDate ReviewedBy ApprovedBy FileName Template PlacemarkLocation User1 User2 User3 User4".Split())
                    m_class.Add(new ECProperty(p, ECObjects.StringType));
                foreach (string p in "Comment Reviewer Date".Split())
                    m_commentClass.Add(new ECProperty(p, ECObjects.StringType));
                // Creation order is neither name order nor date order: by date Gamma is oldest,
                // then Beta, then Alpha. This lets the tests tell the control's sorting apart from
                // list order.
                Add("Beta", new DateTime(2024, 3, 1));
                Add("Alpha", new DateTime(2024, 5, 1));
                Add("Gamma", new DateTime(2024, 1, 1));
            }

            /// <summary>
            /// Description is the name plus " text", so Gamma's row shows "Gamma text".
            /// </summary>
            public void Add(string name, DateTime created)
            {
                ECInstance m = new ECInstance(m_class);
                m["Name"].NativeValue = name;
                m["FileName"].NativeValue = File1;
                m["Description"].NativeValue = name + " text";
                m["CreateDate"].NativeValue = created;
                Markups.Add(m);
            }

            /// <summary>
            /// Returns null when no markup has that name; IsMarkupEditable and IsUniqueMarkupName
            /// depend on that null.
            /// </summary>
            IECInstance Find(string name) { return Markups.Find(m => (string)m["Name"].NativeValue == name); }

            /// <summary>
            /// These events are invoked without a null check, so the control must subscribe before
            /// any host method that raises them is called.
            /// </summary>
            public event MarkupEventHandler MarkupCreatedEvent, MarkupUpdatedEvent, MarkupOpenedEvent, MarkupClosedEvent;
            public event MultipleMarkupsEventHandler MarkupsDeletedEvent, MarkupSelectionChangedEvent;
            public event EventHandler DeleteMarkupsEvent, MarkupListChangedEvent, MarkupCreationPermissionChanged;
            public event AddMarkupCommentEventHandler AddMarkupCommentEvent;
            public event EventHandler CustomColumnsFormOKButtonClickedEvent, CustomColumnsFormCancelButtonClickedEvent;

            public string MasterFileName { get { return @"r\master.dgn"; } }
            public IMarkupConfiguration MarkupConfiguration { get { return this; } }
            public ECInstanceList GetMarkupInstances() { ECInstanceList l = new ECInstanceList(); l.AddRange(Markups); return l; }
            public ECInstanceList GetCommentInstances(string f, string n) { return Comments; }
            public void GetActiveModel(out string f, out string n) { f = n = null; }
            /// <summary>
            /// Filter labels come back as their own key names, which is why the combo reports
            /// "LABEL_FilterAllMarkups". Every other key gets null.
            /// </summary>
            public string GetLocalizedString(MarkupManagerLocalizableStrings key) { return key.ToString().StartsWith("LABEL_Filter") ? key.ToString() : null; }
            public Image GetIconBitmapByName(string name, Size size) { return null; }
            public string GetStringForPoint(DPoint3d p, string f, string n) { return ""; }
            public bool IsMarkupModelActive() { return Active; }
            public bool IsMarkupModelActive(string f, string n) { return false; }
            public bool IsMarkupAttached(string f, string n) { return Attached.Contains(n); }
            /// <summary>
            /// A markup is editable only if it exists, and below a name is unique only if no markup
            /// has it, so renaming Beta to Alpha is refused.
            /// </summary>
            public bool IsMarkupEditable(string f, string n) { return null != Find(n); }
            public bool IsMarkupOpeningAllowed() { return true; }
            public bool IsMarkupCommitMode() { return false; }
            /// <summary>
            /// Only the empty name is invalid here.
            /// </summary>
            public bool IsValidMarkupName(string n) { return n.Length > 0; }
            public bool IsUniqueMarkupName(string f, string n) { return null == Find(n); }
            public bool IsMarkupEditingAllowedOnActive() { return true; }
            public bool IsMarkupEditingAllowedOnFile(string f) { return true; }
            public bool IsMarkupAttachmentAllowedOnActive() { return true; }
            public bool IsDisplayMarkupAllowedOnActive() { return true; }
            public bool OpenMarkup(string f, string n) { return true; }
            /// <summary>
            /// Renames the instance in place, then raises the updated event with the new name so
            /// the list can refresh that row.
            /// </summary>
            public void RenameMarkup(string f, string o, string n)
            {
                Calls.Add("Rename " + o + ">" + n);
                Find(o)["Name"].NativeValue = n;
                MarkupUpdatedEvent(this, f, n);
            }
            public bool AttachMarkup(string f, string n) { return Attached.Add(n); }
            public bool DetachMarkup(string f, string n) { return Attached.Remove(n); }
            /// <summary>
            /// One Calls entry names all deleted markups, joined by commas, which the delete test
            /// checks with a single entry.
            /// </summary>
            public void DeleteMarkups(IList<string> f, IList<string> n)
            {
                Calls.Add("Delete " + string.Join(",", n));
                Markups.RemoveAll(m => n.Contains((string)m["Name"].NativeValue));
                MarkupsDeletedEvent(this, f, n);
            }
            /// <summary>
            /// Only raises the event; the control decides what to delete, so with no selection no
            /// DeleteMarkups call follows.
            /// </summary>
            public void DeleteSelectedMarkups() { DeleteMarkupsEvent(this, EventArgs.Empty); }
            /// <summary>
            /// Ignores the file and markup name and always succeeds, adding one comment with fixed
            /// reviewer text.
            /// </summary>
            public bool AddNewComment(string f, string n, string text, object sender)
            {
                ECInstance c = new ECInstance(m_commentClass);
                c["Comment"].NativeValue = text;
                c["Reviewer"].NativeValue = "me";
                c["Date"].NativeValue = DateTime.UtcNow;
                Comments.Add(c);
                return true;
            }
            public void ApplyMarkupSavedView(string f, string n) { }
            public void SwitchToReviewMode() { Calls.Add("Review"); }
            public void SwitchToReviewMode(string f, string n) { }
            public void NotifyMarkupSelectionChanged(IList<string> f, IList<string> n) { MarkupSelectionChangedEvent(this, f, n); }
            public void UpdateData(string f, string n, IECInstance i) { Calls.Add("Update " + n); }
            public void ShowErrorMessage(string m, string d, bool modal) { }
            public void ShowInfoMessage(string m, string d, bool modal) { }
            public bool IsMarkupCreationAllowed() { return true; }
            public void CreateMarkup() { Calls.Add("Create"); }
            public void OnSelectedFilterChanged() { Calls.Add("Filter"); }
            /// <summary>
            /// Shows no form and instead answers at once with the comment text "Looks fine", with
            /// the control as sender.
            /// </summary>
            public void ShowCommentForm(NewCommentControl c, string f, string n) { AddMarkupCommentEvent(c, "Looks fine", f, n); }
            public void ShowMarkupEditForm(MarkupEditControl c) { EditControl = c; }
            public void ShowCustomColumnsForm(CustomColumnsControl c) { ColumnsControl = c; }
            /// <summary>
            /// Stands in for pressing OK on the column chooser form.
            /// </summary>
            public void RaiseColumnsOK() { CustomColumnsFormOKButtonClickedEvent(this, EventArgs.Empty); }
            public string[] GetValuesForProperty(string p) { return null; }
            public bool IsPropertyValueConstrainedToValueList(string p) { return false; }
            public string GetDisplayLableForProperty(string p) { return null; }
        }

        /// <summary>
        /// Depth-first walk over every descendant, each parent before its children. The root itself
        /// is not included.
        /// </summary>
        static IEnumerable<T> All<T>(Control root) where T : class
        {
            foreach (Control c in root.Controls)
            {
                if (c is T) yield return c as T;
                foreach (T t in All<T>(c)) yield return t;
            }
        }

        /// <summary>
        /// The markup list is the one with a "Name" column and the comment list the one with
        /// "Comment". First throws if none matches.
        /// </summary>
        static ListViewCustomColumns List(Control root, string key)
        {
            return All<ListViewCustomColumns>(root).First(l => l.Columns.ContainsKey(key));
        }

        static string[] Names(ListView list) { return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

        /// <summary>Runs the body with the markup control shown in a form.</summary>
        static void WithControl(Host host, Action<MarkupManagerCoreControl, ListViewCustomColumns> body)
        {
            // The form is shown so control handles exist while the body runs; the using block
            // disposes form and control afterwards.
            using (Form form = new Form())
            {
                MarkupManagerCoreControl control = new MarkupManagerCoreControl(host);
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                form.Show();
                body(control, List(control, "Name"));
            }
        }

        /// <summary>
        /// Sets row selection first and then notifies the host, which raises the selection event
        /// the control listens to.
        /// </summary>
        static void Select(Host host, ListView list, params string[] names)
        {
            foreach (ListViewItem i in list.Items)
                i.Selected = names.Contains(i.Text);
            host.NotifyMarkupSelectionChanged(names.Select(n => File1).ToList(), names.ToList());
        }

        /// <summary>Closes the message box the next modal loop shows.</summary>
        static void CloseMessageBoxSoon()
        {
            // A Windows Forms timer ticks through whatever message loop is running, including a
            // modal one. It keeps ticking until it finds a modal form.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                // ToList takes a snapshot, so closing a form does not change the collection being
                // enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                { timer.Stop(); f.Close(); }
            };
            timer.Start();
        }

        [Fact]
        public void ListShowsMarkupsWithColumnsSortedByCreateDate()
        {
            WithControl(new Host(), (control, list) =>
            {
                // Sorted by CreateDate: Gamma is oldest, Beta next, Alpha newest.
                Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, Names(list));
                int description = list.Columns.IndexOfKey("Description");
                Assert.Equal("Gamma text", list.Items[0].SubItems[description].Text);
                Assert.True(list.Columns.ContainsKey("Display"));
            });
        }

        [Fact]
        public void RenameInPlaceCallsControllerAndRefusesBadNames()
        {
            Host host = new Host();
            WithControl(host, (control, list) =>
            {
                Select(host, list, "Beta");
                // Adding a probe item puts it in the control's context menu, so probe.Owner
                // reaches that menu and its Rename item.
                ToolStripMenuItem probe = new ToolStripMenuItem("probe");
                control.AddItemToContextMenu(probe);
                ToolStripItem rename = probe.Owner.Items.Cast<ToolStripItem>().First(i => i.Text == "Rename");
                // The empty name fails IsValidMarkupName and "Alpha" fails IsUniqueMarkupName.
                // Each refusal is set to be closed by CloseMessageBoxSoon, and Beta keeps its
                // name.
                foreach (string refused in new[] { "", "Alpha" })
                {
                    rename.PerformClick();
                    TextBox editor = All<TextBox>(control).First(t => t.Visible);
                    editor.Text = refused;
                    CloseMessageBoxSoon();
                    list.EndEditing(true);
                    Assert.Contains("Beta", Names(list));
                }
                Assert.Empty(host.Calls);
                rename.PerformClick();
                // The surrounding spaces are trimmed before the controller is called, as the
                // expected "Rename Beta>Delta" shows.
                All<TextBox>(control).First(t => t.Visible).Text = " Delta ";
                list.EndEditing(true);
                Assert.Equal(new[] { "Rename Beta>Delta" }, host.Calls);
                Assert.Contains("Delta", Names(list));
            });
        }

        [Fact]
        public void PropertiesMenuItemShowsMarkupPropertiesAndHandsEditsBack()
        {
            Host host = new Host();
            WithControl(host, (control, list) =>
            {
                Select(host, list, "Beta");
                ToolStripMenuItem probe = new ToolStripMenuItem("probe");
                control.AddItemToContextMenu(probe);
                probe.Owner.Items.Cast<ToolStripItem>().First(i => i.Text == "Properties").PerformClick();
                DataGridView grid = All<DataGridView>(host.EditControl).First();
                // Each grid row holds a property name in cell 0 and its value in cell 1.
                Func<string, DataGridViewCell> value = name => grid.Rows.Cast<DataGridViewRow>().First(r => name == (string)r.Cells[0].Value).Cells[1];
                Assert.Equal("Beta text", value("Description").Value);
                Assert.True(value("Creator").ReadOnly);
                Assert.False(value("Status").ReadOnly);
                value("Status").Value = "Closed";
                // Markups[0] is Beta because it was added first. The grid edit writes into that
                // instance and calls UpdateData once.
                Assert.Equal("Closed", host.Markups[0]["Status"].NativeValue);
                Assert.Equal(new[] { "Update Beta" }, host.Calls);
            });
        }

        [Fact]
        public void DeleteRemovesSelectedMarkupsAndNothingWithoutSelection()
        {
            Host host = new Host();
            WithControl(host, (control, list) =>
            {
                DeleteMarkupButton delete = new DeleteMarkupButton(host);
                control.AddButtonToToolStrip(delete, false, false);
                // Without a selection the delete event reaches the control but produces no
                // DeleteMarkups call.
                host.DeleteSelectedMarkups();
                Assert.Empty(host.Calls);
                Select(host, list, "Alpha", "Gamma");
                Assert.True(delete.Enabled);
                delete.PerformClick();
                Assert.Single(host.Calls);
                // Both names arrive in one DeleteMarkups call, leaving only Beta in the list.
                Assert.Contains("Alpha", host.Calls[0]);
                Assert.Contains("Gamma", host.Calls[0]);
                Assert.Equal(new[] { "Beta" }, Names(list));
            });
        }

        [Fact]
        public void NewCommentButtonAddsCommentThroughCommentForm()
        {
            Host host = new Host();
            WithControl(host, (control, list) =>
            {
                Select(host, list, "Alpha");
                // The button is found by its name in the first tool strip under the control.
                ToolStripItem button = All<ToolStrip>(control).First().Items["newCommentButton"];
                Assert.True(button.Enabled);
                button.PerformClick();
                // The comment list's rows show comment text, and the new comment came from
                // ShowCommentForm's answer.
                Assert.Equal(new[] { "Looks fine" }, Names(List(control, "Comment")));
            });
        }

        [Fact]
        public void HeaderMenuHidesColumnAndColumnChooserAppliesOK()
        {
            Host host = new Host();
            WithControl(host, (control, list) =>
            {
                ContextMenuStrip menu = list.ContextMenuStrip;
                // The header menu is shown so its column items exist. More... is clicked while it
                // is open, and Description is clicked after it closes.
                menu.Show(list, Point.Empty);
                ToolStripItem description = menu.Items.Cast<ToolStripItem>().First(i => i.Text == "Description");
                menu.Items.Cast<ToolStripItem>().First(i => i.Text == "More...").PerformClick();
                menu.Close();
                description.PerformClick();
                // Hiding a column sets its width to zero rather than removing it, so it can still
                // be looked up by key.
                Assert.Equal(0, list.Columns["Description"].Width);
                Assert.NotNull(host.ColumnsControl);

                using (Form form = new Form())
                {
                    form.Controls.Add(host.ColumnsControl);
                    form.Show();
                    ListView choices = All<ListView>(host.ColumnsControl).First();
                    choices.Items.Cast<ListViewItem>().First(i => i.Text == "Creator").Checked = false;
                    host.RaiseColumnsOK();
                    // Clearing the form's controls before the form is disposed keeps the columns
                    // control from being disposed with it.
                    form.Controls.Clear();
                }
                Assert.Equal(0, list.Columns["Creator"].Width);
                Assert.True(list.Columns["Name"].Width > 0);
            });
        }

        [Fact]
        public void ToolbarButtonsCallTheirControllers()
        {
            // Active makes IsMarkupModelActive return true. These buttons are clicked without
            // being placed in any form.
            Host host = new Host { Active = true };
            new ReviewModeButton(host).PerformClick();
            new NewMarkupButton(host).PerformClick();
            Assert.Equal(new[] { "Review", "Create" }, host.Calls);
        }

        [Fact]
        public void FilterComboListsFiltersAndReportsChanges()
        {
            Host host = new Host();
            FilterMarkupsComboBoxControl combo = FilterMarkupsComboBoxControl.Create(host);
            Assert.Equal(3, combo.Items.Count);
            // Create reports the initial filter once, and selecting index 2 reports again.
            Assert.Equal(new[] { "Filter" }, host.Calls);
            combo.SelectedIndex = 2;
            Assert.True(host.Calls.Count > 1);
            Assert.Equal("LABEL_FilterAllMarkups", combo.GetSelectedMarkupFilter());
        }

        [Fact]
        public void HarvestCancelRaisesOnHarvestCancelled()
        {
            bool cancelled = false;
            // OnHarvestCancelled is static, so this handler stays set after the test.
            HarvestProgressAndCancel.OnHarvestCancelled = delegate { cancelled = true; };
            HarvestProgressAndCancel.BeginHarvestProgress();
            HarvestProgressAndCancel.SetPercentComplete(0.4);
            Form form = null;
            // The progress form appears asynchronously, so the loop polls up to 100 times, 100 ms
            // apart, which is about ten seconds.
            for (int i = 0; i < 100 && (null == form || !form.IsHandleCreated); i++)
            {
                Thread.Sleep(100);
                form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "HarvestProgressAndCancelForm");
            }
            Assert.NotNull(form);
            // Invoke runs the body on the thread that owns the form's handle.
            // SetPercentComplete(0.4) shows as 40, and the form's first button cancels.
            form.Invoke((MethodInvoker)delegate
            {
                Assert.Equal(40, All<ProgressBar>(form).First().Value);
                All<Button>(form).First().PerformClick();
            });
            HarvestProgressAndCancel.EndHarvestProgress();
            Assert.True(cancelled);
        }

        [Fact]
        public void ConsolidatedMarkupClassMergesBothSchemas()
        {
            ECSchema markup = new ECSchema("Bentley_Markup"), extension = new ECSchema("Bentley_MarkupExtension");
            // No consolidated class exists until both the Markup and MarkupExtension classes are
            // present.
            Assert.Null(MarkupECClassHelper.GetConsolidatedMarkupClass(markup, extension));
            ECClass m = new ECClass("Markup");
            m.Add(new ECProperty("Name", ECObjects.StringType));
            markup.AddClass(m);
            Assert.Null(MarkupECClassHelper.GetConsolidatedMarkupClass(markup, extension));
            ECClass x = new ECClass("MarkupExtension");
            x.Add(new ECProperty("DueDate", ECObjects.StringType));
            extension.AddClass(x);

            IECClass merged = MarkupECClassHelper.GetConsolidatedMarkupClass(markup, extension);
            // FileName comes first although neither class declared it, so the helper adds it ahead
            // of the merged properties.
            Assert.Equal(new[] { "FileName", "Name", "DueDate" }, merged.Properties.Select(p => p.Name));
            // The merged class is stored in the markup schema as MarkupConsolidated, and a later
            // call returns that same instance.
            Assert.Same(merged, markup.GetClass("MarkupConsolidated"));
            Assert.Same(merged, MarkupECClassHelper.GetConsolidatedMarkupClass(markup, extension));
        }

        [Fact]
        public void DisplayCellClickAttachesThenDetachesTheMarkupAndShowsWhichItIs()
        {
            Host host = new Host();
            WithControl(host, (control, list) =>
            {
                // SubItemClicked is a private delegate field on ListViewEdit. Reading it by
                // reflection lets the test raise a cell click without mouse input.
                var clicked = (SubItemEventHandler)typeof(ListViewEdit).GetField("SubItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
                int display = list.Columns.IndexOfKey("Display");
                ListViewItem beta = list.Items.Cast<ListViewItem>().First(i => i.Text == "Beta");
                clicked(list, new SubItemEventArgs(beta, display));
                // The first click attaches the markup and sets image index 1, and the second
                // detaches it and sets index 0.
                Assert.Equal((true, 1), (host.Attached.Contains("Beta"), ((ListViewEditSubItem)beta.SubItems[display]).ImageIndex));
                clicked(list, new SubItemEventArgs(beta, display));
                Assert.Equal((false, 0), (host.Attached.Contains("Beta"), ((ListViewEditSubItem)beta.SubItems[display]).ImageIndex));
            });
        }

        [Fact]
        public void ColumnClickSortsByThatColumnAndReversesOnSecondClick()
        {
            WithControl(new Host(), (control, list) =>
            {
                // OnColumnClick is protected, so reflection is used to simulate header clicks. The
                // first click on Name sorts ascending, and the second reverses it.
                MethodInfo onColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                ColumnClickEventArgs nameClick = new ColumnClickEventArgs(list.Columns.IndexOfKey("Name"));
                onColumnClick.Invoke(list, new object[] { nameClick });
                Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Names(list));
                onColumnClick.Invoke(list, new object[] { nameClick });
                Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, Names(list));
            });
        }
    }
}
