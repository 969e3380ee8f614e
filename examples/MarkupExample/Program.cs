// Example host of the markup manager: a window with MarkupManagerCoreControl, its toolbar buttons
// and a controller that keeps a few markups and their comments in memory.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Bentley.ECObjects;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.GeometryNET;
using Bentley.Markup;

namespace MarkupExample
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Run blocks until the main form closes, and everything after start-up happens in
            // event handlers on this UI thread.
            Application.Run(new MainForm());
        }
    }

    /// <summary>
    /// Owns one ExampleController and hands that same instance to the markup control, each toolbar
    /// button, the context-menu item and the filter box, so all of them read and change one set of
    /// in-memory markups. It also drives a simulated harvest with a timer and the static
    /// HarvestProgressAndCancel calls.
    /// </summary>
    class MainForm : Form
    {
        /// <summary>
        /// The single controller shared by every part of the window; the constructor below fills in
        /// its Log and FilterComboBox fields.
        /// </summary>
        ExampleController m_controller = new ExampleController();
        StatusStrip m_status = new StatusStrip();
        ToolStripStatusLabel m_statusLabel = new ToolStripStatusLabel();
        /// <summary>
        /// System.Windows.Forms is imported and no other Timer namespace is, so this is the
        /// WinForms timer. Its Tick runs on the UI thread, which lets the tick handler update the
        /// status label directly.
        /// </summary>
        Timer m_harvestTimer = new Timer();
        /// <summary>
        /// Fraction of the simulated harvest done, rising from 0 by 0.02 per tick; at the 200 ms
        /// interval set below that is about 50 ticks, roughly ten seconds.
        /// </summary>
        double m_harvestDone;
        /// <summary>
        /// Set by the cancel callback and read at each tick; volatile, so the tick sees the write
        /// even if the callback runs on another thread.
        /// </summary>
        volatile bool m_harvestCancelled;

        public MainForm()
        {
            Text = "Markup manager example";
            ClientSize = new Size(900, 420);
            m_status.Items.Add(m_statusLabel);
            // Replaces the controller's no-op Log so its messages land in the status bar. This
            // must come before OnSelectedFilterChanged further down, which already logs.
            m_controller.Log = delegate (string message) { m_statusLabel.Text = message; };

            MarkupManagerCoreControl markupControl = new MarkupManagerCoreControl(m_controller);
            markupControl.Dock = DockStyle.Fill;
            markupControl.AddButtonToToolStripAtIndex(new NewMarkupButton(m_controller), 0, false, false);
            markupControl.AddButtonToToolStripAtIndex(new DeleteMarkupButton(m_controller), 1, false, true);
            ReviewModeButton reviewButton = new ReviewModeButton(m_controller);
            // The review button is enabled only while a markup is open: the opened event turns it
            // on and the closed event, raised by SwitchToReviewMode, turns it off. Both handlers
            // are attached before the Shown handler opens the first markup.
            m_controller.MarkupOpenedEvent += delegate { reviewButton.EnableReviewModeButton(true); };
            m_controller.MarkupClosedEvent += delegate { reviewButton.EnableReviewModeButton(false); };
            markupControl.AddButtonToToolStrip(reviewButton, true, false);
            markupControl.AddButtonToToolStrip(new CommitMarkupsButton(m_controller), false, false);
            markupControl.AddItemToContextMenu(new MarkupDeleteMenuItem(m_controller));

            FilterMarkupsComboBoxControl filter = FilterMarkupsComboBoxControl.Create(m_controller);
            filter.Size = new Size(140, 23);
            // Without this assignment the controller's SelectedFilter stays null and PassesFilter
            // lets every markup through.
            m_controller.FilterComboBox = filter;
            // Called once by hand, so the status bar shows the starting filter and
            // MarkupListChangedEvent is raised now that the combo box is connected.
            m_controller.OnSelectedFilterChanged();
            markupControl.AddButtonToToolStrip(filter, true, false);

            // Not a markup-manager command: a click only starts the timer-driven progress below.
            ToolStripButton harvest = new ToolStripButton("Harvest");
            harvest.Click += Harvest_Click;
            markupControl.AddButtonToToolStrip(harvest, true, false);

            // WinForms lays out docked controls from the last one in the Controls collection to
            // the first. The status strip, added second, therefore takes its bottom strip first,
            // and the Fill control gets the rest.
            Controls.Add(markupControl);
            Controls.Add(m_status);

            m_harvestTimer.Interval = 200;
            m_harvestTimer.Tick += HarvestTimer_Tick;
            // The callback only sets the flag; stopping the timer and ending the progress display
            // happen in the next tick.
            HarvestProgressAndCancel.OnHarvestCancelled = delegate { m_harvestCancelled = true; };
            // Opening waits for Shown, after the review-button handlers above are attached, so the
            // opened event enables that button. FirstMarkupName reads the first markup's current
            // name.
            Shown += delegate { m_controller.OpenMarkup(m_controller.FirstMarkupFile, m_controller.FirstMarkupName); };
        }

        /// <summary>
        /// Resets the fraction and the cancel flag, so a second click, even during a running
        /// harvest, starts again from zero.
        /// </summary>
        void Harvest_Click(object sender, EventArgs e)
        {
            m_harvestDone = 0;
            m_harvestCancelled = false;
            HarvestProgressAndCancel.BeginHarvestProgress();
            m_harvestTimer.Start();
            m_statusLabel.Text = "Harvesting markups";
        }

        void HarvestTimer_Tick(object sender, EventArgs e)
        {
            m_harvestDone += 0.02;
            // The value passed is the fraction done, 0.02 per tick, not a number from 0 to 100. It
            // is sent before the stop check, so a cancelled harvest still gets one last update.
            HarvestProgressAndCancel.SetPercentComplete(m_harvestDone);
            if (m_harvestCancelled || m_harvestDone >= 1.0)
            {
                m_harvestTimer.Stop();
                HarvestProgressAndCancel.EndHarvestProgress();
                m_statusLabel.Text = m_harvestCancelled ? "Harvest cancelled" : "Harvest complete";
            }
        }
    }

    /// <summary>The host's part: markups of two markup files, kept as EC instances in memory.</summary>
    class ExampleController : IMarkupManagerController, ICreateMarkupController, ICommitMarkupsController,
        IFilterMarkupsController, IMarkupCommentFormController, IMarkupEditFormController, ICustomColumnsController, IMarkupConfiguration
    {
        /// <summary>
        /// Markups of this file count as active for the filter, new markups are created here, and
        /// FirstMarkupFile returns it. PassesFilter compares file names with it case-sensitively.
        /// </summary>
        const string ActiveFile = @"reviews\bridge-markups.dgn";
        /// <summary>
        /// Holds only the fourth sample markup, which the active filter hides and the related
        /// filter shows only once that markup is attached.
        /// </summary>
        const string OtherFile = @"reviews\road-markups.dgn";

        /// <summary>
        /// One class for every markup instance, built by MarkupECClassHelper from the markup schema
        /// and the extension schema made in the constructor.
        /// </summary>
        IECClass m_markupClass;
        IECClass m_commentClass;
        List<IECInstance> m_markups = new List<IECInstance>();
        /// <summary>
        /// Comment lists keyed by markup instance. AddMarkup gives each markup an empty list when
        /// it is created, so GetCommentInstances and AddComment find an entry for any markup that
        /// Find returns.
        /// </summary>
        Dictionary<IECInstance, ECInstanceList> m_comments = new Dictionary<IECInstance, ECInstanceList>();
        /// <summary>
        /// Markups treated as attached. HashSet.Add and Remove report false for a duplicate or a
        /// missing entry, and AttachMarkup and DetachMarkup pass that result back.
        /// </summary>
        HashSet<IECInstance> m_attached = new HashSet<IECInstance>();
        /// <summary>
        /// The open markup, or null when none is open. OpenMarkup sets it; SwitchToReviewMode and
        /// deleting that markup clear it.
        /// </summary>
        IECInstance m_openMarkup;
        /// <summary>
        /// Rename, delete, update and create set this flag, and only CommitUpdatedMarkups clears
        /// it; adding a comment or attaching a markup does not set it.
        /// </summary>
        bool m_uncommitted;
        /// <summary>
        /// Counter for new markup names, raised before use, so the first created markup is "New
        /// markup 1". It never goes down, so deleting a created markup does not free its number.
        /// </summary>
        int m_created;

        /// <summary>
        /// Starts as a no-op so the controller can log before the host sets its own delegate.
        /// </summary>
        public Action<string> Log = delegate { };
        /// <summary>
        /// Set by the host. While it is null, or nothing is selected, SelectedFilter is null and no
        /// markup is filtered out.
        /// </summary>
        public ToolStripComboBox FilterComboBox;

        /// <summary>
        /// Builds both classes first, because AddMarkup and AddComment create instances of them. It
        /// then adds four markups, three in ActiveFile and one in OtherFile, gives the first one
        /// two comments and marks the second one attached.
        /// </summary>
        public ExampleController()
        {
            ECSchema markupSchema = new ECSchema(MarkupECClassHelper.SchemaName);
            ECClass markup = new ECClass(MarkupECClassHelper.ClassName);
            foreach (string name in new string[] { "Name", "Description", "ReviewModel", "Creator", "CreateDate", "AssignedTo", "ApprovedBy", "Priority", "Status" })
                markup.Add(new ECProperty(name, ECObjects.StringType));
            markupSchema.AddClass(markup);
            ECSchema extensionSchema = new ECSchema(MarkupECClassHelper.ExtensionSchemaName);
            ECClass extension = new ECClass(MarkupECClassHelper.ExtensionClassName);
            foreach (string name in new string[] { "Template", "DueDate", "ReviewedBy", "PlacemarkLocation", "User1", "User2", "User3", "User4" })
                extension.Add(new ECProperty(name, ECObjects.StringType));
            extensionSchema.AddClass(extension);
            m_markupClass = MarkupECClassHelper.GetConsolidatedMarkupClass(markupSchema, extensionSchema);

            m_commentClass = new ECClass("MarkupComment");
            foreach (string name in new string[] { "Comment", "Reviewer", "Date" })
                m_commentClass.Add(new ECProperty(name, ECObjects.StringType));

            AddMarkup(ActiveFile, "Abutment crack", "Crack at the north abutment", "anna", new DateTime(2024, 3, 4, 9, 15, 0), "High", "Open", new DPoint3d(120.5, 48.0, 3.2));
            AddMarkup(ActiveFile, "Deck drainage", "Drain spacing too wide", "olav", new DateTime(2024, 2, 11, 14, 2, 0), "Medium", "In Progress", new DPoint3d(210.0, 51.5, 9.8));
            AddMarkup(ActiveFile, "Rail height", "Check railing height", "anna", new DateTime(2024, 4, 20, 8, 40, 0), "Low", "Closed", new DPoint3d(305.2, 50.1, 10.1));
            AddMarkup(OtherFile, "Curve radius", "Radius below design speed", "kari", new DateTime(2024, 1, 30, 16, 5, 0), "High", "Open", new DPoint3d(1500.0, 820.0, 0.0));
            AddComment(m_markups[0], "Seen on site visit", "olav", new DateTime(2024, 3, 5, 10, 0, 0));
            AddComment(m_markups[0], "Repair planned for May", "anna", new DateTime(2024, 3, 8, 13, 30, 0));
            // This markup already lies in ActiveFile, so attaching it changes what
            // IsMarkupAttached reports but not which markups either filter lets through.
            m_attached.Add(m_markups[1]);
        }

        public string FirstMarkupFile { get { return ActiveFile; } }
        /// <summary>
        /// Reads the current Name of whatever is first in m_markups, so it follows renames and
        /// deletions. It throws ArgumentOutOfRangeException once the list is empty.
        /// </summary>
        public string FirstMarkupName { get { return Get(m_markups[0], "Name"); } }

        /// <summary>
        /// Appends to m_markups, so GetMarkupInstances returns markups in creation order, and
        /// registers an empty comment list. ReviewModel is always Default.
        /// </summary>
        void AddMarkup(string file, string name, string description, string creator, DateTime created, string priority, string status, DPoint3d location)
        {
            ECInstance markup = new ECInstance(m_markupClass);
            markup["Name"].NativeValue = name;
            markup["FileName"].NativeValue = file;
            markup["Description"].NativeValue = description;
            markup["Creator"].NativeValue = creator;
            markup["CreateDate"].NativeValue = created;
            markup["Priority"].NativeValue = priority;
            markup["Status"].NativeValue = status;
            markup["ReviewModel"].NativeValue = "Default";
            markup["PlacemarkLocation"].NativeValue = location;
            markup["DueDate"].NativeValue = DateTime.MinValue;
            m_markups.Add(markup);
            m_comments[markup] = new ECInstanceList();
        }

        /// <summary>
        /// The markup must have gone through AddMarkup; otherwise the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        void AddComment(IECInstance markup, string text, string reviewer, DateTime date)
        {
            ECInstance comment = new ECInstance(m_commentClass);
            comment["Comment"].NativeValue = text;
            comment["Reviewer"].NativeValue = reviewer;
            comment["Date"].NativeValue = date;
            m_comments[markup].Add(comment);
        }

        /// <summary>
        /// Every lookup and filter below compares markups through this string reading of a
        /// property.
        /// </summary>
        static string Get(IECInstance instance, string property)
        {
            return MarkupDataInstanceHelper.GetStringECValue(instance, property);
        }

        /// <summary>
        /// Returns the first markup whose FileName and Name both match in an ordinal,
        /// case-insensitive comparison, or null. For example, Find(@"REVIEWS\BRIDGE-MARKUPS.DGN",
        /// "abutment crack") finds the first sample markup.
        /// </summary>
        IECInstance Find(string fileName, string markupName)
        {
            return m_markups.Find(m => Get(m, "FileName").Equals(fileName, StringComparison.OrdinalIgnoreCase) &&
                                       Get(m, "Name").Equals(markupName, StringComparison.OrdinalIgnoreCase));
        }

        string SelectedFilter
        {
            // The selected item's ToString text, which PassesFilter compares with the localized
            // filter labels.
            get { return (null == FilterComboBox || null == FilterComboBox.SelectedItem) ? null : FilterComboBox.SelectedItem.ToString(); }
        }

        /// <summary>
        /// With the active-markups label selected, keeps only markups whose FileName equals
        /// ActiveFile exactly. With the related-markups label, it also keeps attached markups from
        /// other files. Any other text, or null, keeps all markups. For example, the OtherFile
        /// markup passes the related filter only after AttachMarkup has added it.
        /// </summary>
        bool PassesFilter(IECInstance markup)
        {
            string filter = SelectedFilter;
            if (filter == MarkupManagerCoreControl.GetLocalizedStringFromResourceManager("LABEL_FilterActiveMarkups"))
                return Get(markup, "FileName") == ActiveFile;
            if (filter == MarkupManagerCoreControl.GetLocalizedStringFromResourceManager("LABEL_FilterRelatedMarkups"))
                return Get(markup, "FileName") == ActiveFile || m_attached.Contains(markup);
            return true;
        }

        #region IMarkupManagerController
        public event MarkupEventHandler MarkupCreatedEvent;
        public event MarkupEventHandler MarkupUpdatedEvent;
        public event MarkupEventHandler MarkupOpenedEvent;
        public event MarkupEventHandler MarkupClosedEvent;
        public event MultipleMarkupsEventHandler MarkupsDeletedEvent;
        public event MultipleMarkupsEventHandler MarkupSelectionChangedEvent;
        /// <summary>
        /// DeleteSelectedMarkups only raises this event; markups leave m_markups only through
        /// DeleteMarkups.
        /// </summary>
        public event EventHandler DeleteMarkupsEvent;
        /// <summary>
        /// Raised by OnSelectedFilterChanged; GetMarkupInstances reads the new selection on its
        /// next call.
        /// </summary>
        public event EventHandler MarkupListChangedEvent;

        /// <summary>
        /// A fixed path, distinct from both markup files.
        /// </summary>
        public string MasterFileName { get { return @"project\bridge.dgn"; } }
        public IMarkupConfiguration MarkupConfiguration { get { return this; } }

        /// <summary>
        /// A fresh list on each call, holding the markups that pass the current filter in m_markups
        /// order; changing the returned list does not change m_markups.
        /// </summary>
        public ECInstanceList GetMarkupInstances()
        {
            ECInstanceList list = new ECInstanceList();
            list.AddRange(m_markups.FindAll(PassesFilter));
            return list;
        }

        /// <summary>
        /// Null when no markup matches. Otherwise this is the stored list itself, not a copy, so
        /// later AddComment calls show up in it.
        /// </summary>
        public ECInstanceList GetCommentInstances(string fileName, string markupName)
        {
            IECInstance markup = Find(fileName, markupName);
            return (null == markup) ? null : m_comments[markup];
        }

        /// <summary>
        /// Both outputs are null when no markup is open.
        /// </summary>
        public void GetActiveModel(out string fileName, out string markupName)
        {
            fileName = (null == m_openMarkup) ? null : Get(m_openMarkup, "FileName");
            markupName = (null == m_openMarkup) ? null : Get(m_openMarkup, "Name");
        }

        /// <summary>
        /// The enum member's name is used as the resource key.
        /// </summary>
        public string GetLocalizedString(MarkupManagerLocalizableStrings key)
        {
            return MarkupManagerCoreControl.GetLocalizedStringFromResourceManager(key.ToString());
        }

        /// <summary>
        /// Draws an icon on the fly: a filled circle whose colour comes from the name's hash, with
        /// the name's first letter in white. The letter height is size.Height / 2.2 pixels, so a
        /// 16-pixel icon gets letters of about 7.3 pixels. The caller receives the new Bitmap.
        /// </summary>
        public Image GetIconBitmapByName(string name, Size size)
        {
            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, size.Height / 2.2f, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // & binds tighter than |, so the hash is masked first. & 0x7F7F7F keeps each of
                // red, green and blue at 127 or less, and 0xFF000000 makes the colour opaque;
                // unchecked lets the uint above int.MaxValue become a negative int. Example: a
                // hash of 0x12ABCDEF gives 0x2B4D6F, so the colour is FF2B4D6F.
                Color color = Color.FromArgb(unchecked((int)(0xFF000000 | (uint)name.GetHashCode() & 0x7F7F7F)));
                g.FillEllipse(new SolidBrush(color), 1, 1, size.Width - 2, size.Height - 2);
                // An empty name throws ArgumentOutOfRangeException here.
                TextRenderer.DrawText(g, name.Substring(0, 1), font, new Rectangle(Point.Empty, size), Color.White,
                                      TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            return bitmap;
        }

        public string GetStringForPoint(DPoint3d point, string fileName, string markupName)
        {
            // File and markup name are ignored, and each coordinate gets one decimal, so (120.5,
            // 48.0, 3.2) becomes "120.5, 48.0, 3.2". The format's point follows the current
            // culture, so where the decimal separator is a comma the text reads "120,5, 48,0,
            // 3,2".
            return string.Format("{0:0.0}, {1:0.0}, {2:0.0}", point.X, point.Y, point.Z);
        }

        public bool IsMarkupModelActive() { return null != m_openMarkup; }
        /// <summary>
        /// The null check matters: Find returns null for an unknown markup, so without it an
        /// unknown name would count as active while nothing is open.
        /// </summary>
        public bool IsMarkupModelActive(string fileName, string markupName) { return null != m_openMarkup && m_openMarkup == Find(fileName, markupName); }
        /// <summary>
        /// For an unknown markup Find returns null, and the set's Contains(null) gives false.
        /// </summary>
        public bool IsMarkupAttached(string fileName, string markupName) { return m_attached.Contains(Find(fileName, markupName)); }
        /// <summary>
        /// Editable simply means that the file and name match a stored markup.
        /// </summary>
        public bool IsMarkupEditable(string fileName, string markupName) { return null != Find(fileName, markupName); }
        public bool IsMarkupOpeningAllowed() { return true; }
        public bool IsMarkupCommitMode() { return true; }
        /// <summary>
        /// A valid name is non-empty and free of ; \ / and double quotes, so "Deck/drain" fails; a
        /// null name throws.
        /// </summary>
        public bool IsValidMarkupName(string markupName) { return markupName.Length > 0 && markupName.IndexOfAny(new char[] { ';', '\\', '/', '"' }) < 0; }
        /// <summary>
        /// Uniqueness is per file and case-insensitive through Find, so "abutment crack" in
        /// ActiveFile is not unique.
        /// </summary>
        public bool IsUniqueMarkupName(string fileName, string markupName) { return null == Find(fileName, markupName); }
        public bool IsMarkupEditingAllowedOnActive() { return true; }
        public bool IsMarkupEditingAllowedOnFile(string fileName) { return true; }
        public bool IsMarkupAttachmentAllowedOnActive() { return true; }
        public bool IsDisplayMarkupAllowedOnActive() { return true; }

        /// <summary>
        /// Replaces any open markup without raising MarkupClosedEvent for it. MarkupOpenedEvent
        /// carries the names as the caller gave them, which may differ in case from the stored
        /// ones.
        /// </summary>
        public bool OpenMarkup(string fileName, string markupName)
        {
            IECInstance markup = Find(fileName, markupName);
            if (null == markup)
                return false;
            m_openMarkup = markup;
            Log("Opened " + markupName);
            if (null != MarkupOpenedEvent)
                MarkupOpenedEvent(this, fileName, markupName);
            return true;
        }

        /// <summary>
        /// An unknown old name is ignored, with no log line or event. The new name is stored as
        /// given; checking validity and uniqueness takes the separate IsValidMarkupName and
        /// IsUniqueMarkupName calls.
        /// </summary>
        public void RenameMarkup(string fileName, string oldMarkupName, string newMarkupName)
        {
            IECInstance markup = Find(fileName, oldMarkupName);
            if (null == markup)
                return;
            markup["Name"].NativeValue = newMarkupName;
            m_uncommitted = true;
            Log("Renamed " + oldMarkupName + " to " + newMarkupName);
            if (null != MarkupUpdatedEvent)
                MarkupUpdatedEvent(this, fileName, newMarkupName);
        }

        /// <summary>
        /// False when the markup is unknown or already attached.
        /// </summary>
        public bool AttachMarkup(string fileName, string markupName)
        {
            IECInstance markup = Find(fileName, markupName);
            return null != markup && m_attached.Add(markup);
        }

        public bool DetachMarkup(string fileName, string markupName)
        {
            // For an unknown markup, Find's null reaches Remove, which returns false, just as it
            // does for a markup that is not attached.
            return m_attached.Remove(Find(fileName, markupName));
        }

        /// <summary>
        /// Pairs fileNames[i] with markupNames[i], so markupNames needs at least as many entries as
        /// fileNames. Pairs that match nothing are passed over quietly, but m_uncommitted, the log
        /// line and MarkupsDeletedEvent still happen. For example, deleting two markups logs
        /// "Deleted Deck drainage, Rail height".
        /// </summary>
        public void DeleteMarkups(IList<string> fileNames, IList<string> markupNames)
        {
            for (int i = 0; i < fileNames.Count; i++)
            {
                IECInstance markup = Find(fileNames[i], markupNames[i]);
                m_markups.Remove(markup);
                m_attached.Remove(markup);
                if (m_openMarkup == markup)
                    m_openMarkup = null;
            }
            m_uncommitted = true;
            Log("Deleted " + string.Join(", ", markupNames));
            if (null != MarkupsDeletedEvent)
                MarkupsDeletedEvent(this, fileNames, markupNames);
        }

        public void DeleteSelectedMarkups()
        {
            if (null != DeleteMarkupsEvent)
                DeleteMarkupsEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// The comment's reviewer is the logged-on user name and its date is the current UTC time.
        /// Adding a comment neither flags uncommitted changes nor raises an event.
        /// </summary>
        public bool AddNewComment(string fileName, string markupName, string comment, object sender)
        {
            IECInstance markup = Find(fileName, markupName);
            if (null == markup)
                return false;
            AddComment(markup, comment, Environment.UserName, DateTime.UtcNow);
            Log("Comment added to " + markupName);
            return true;
        }

        /// <summary>
        /// Only logs; no view is changed.
        /// </summary>
        public void ApplyMarkupSavedView(string fileName, string markupName) { Log("View of " + markupName + " applied"); }

        public void SwitchToReviewMode()
        {
            if (null == m_openMarkup)
                return;
            // Both names are read before m_openMarkup is cleared, because the log line and the
            // closed event need them.
            string fileName = Get(m_openMarkup, "FileName"), markupName = Get(m_openMarkup, "Name");
            m_openMarkup = null;
            Log("Review mode: " + markupName + " closed");
            if (null != MarkupClosedEvent)
                MarkupClosedEvent(this, fileName, markupName);
        }

        /// <summary>
        /// The names are ignored: whatever markup is open gets closed.
        /// </summary>
        public void SwitchToReviewMode(string fileName, string markupName)
        {
            SwitchToReviewMode();
        }

        public void NotifyMarkupSelectionChanged(IList<string> fileNames, IList<string> markupNames)
        {
            if (null != MarkupSelectionChangedEvent)
                MarkupSelectionChangedEvent(this, fileNames, markupNames);
        }

        /// <summary>
        /// The passed instance is not stored. The method only flags uncommitted changes, logs and
        /// raises MarkupUpdatedEvent with the given names.
        /// </summary>
        public void UpdateData(string fileName, string markupName, IECInstance markupInstance)
        {
            m_uncommitted = true;
            Log("Updated " + markupName);
            if (null != MarkupUpdatedEvent)
                MarkupUpdatedEvent(this, fileName, markupName);
        }

        /// <summary>
        /// Only the message is shown, under the title Error; details and the modal flag are not
        /// used. ShowInfoMessage below only logs.
        /// </summary>
        public void ShowErrorMessage(string message, string details, bool modal) { MessageBox.Show(message, "Error"); }
        public void ShowInfoMessage(string message, string details, bool modal) { Log(message); }
        #endregion

        #region ICreateMarkupController, ICommitMarkupsController, IFilterMarkupsController
        public event EventHandler MarkupCreationPermissionChanged;

        public bool IsMarkupCreationAllowed() { return true; }

        /// <summary>
        /// New markups go into ActiveFile at the origin with Medium priority and Open status, named
        /// "New markup 1", "New markup 2" and so on.
        /// </summary>
        public void CreateMarkup()
        {
            string name = "New markup " + (++m_created);
            AddMarkup(ActiveFile, name, "", Environment.UserName, DateTime.UtcNow, "Medium", "Open", new DPoint3d());
            m_uncommitted = true;
            Log("Created " + name);
            if (null != MarkupCreatedEvent)
                MarkupCreatedEvent(this, ActiveFile, name);
        }

        public bool AreAnyUncommittedMarkups() { return m_uncommitted; }

        /// <summary>
        /// Only clears the flag and logs; nothing is written anywhere.
        /// </summary>
        public void CommitUpdatedMarkups()
        {
            m_uncommitted = false;
            Log("Markups committed");
        }

        /// <summary>
        /// With no selection the log reads "Filter: ", because concatenating null adds nothing.
        /// </summary>
        public void OnSelectedFilterChanged()
        {
            Log("Filter: " + SelectedFilter);
            if (null != MarkupListChangedEvent)
                MarkupListChangedEvent(this, EventArgs.Empty);
        }
        #endregion

        #region IMarkupCommentFormController, IMarkupEditFormController, ICustomColumnsController
        public event AddMarkupCommentEventHandler AddMarkupCommentEvent;
        public event EventHandler CustomColumnsFormOKButtonClickedEvent;
        public event EventHandler CustomColumnsFormCancelButtonClickedEvent;

        /// <summary>
        /// AddMarkupCommentEvent is raised only after OK and only when it has subscribers. This
        /// method adds no comment itself; AddNewComment is what stores one. The text can still be
        /// read after the dialog because ShowDialog removes the control before its form is
        /// disposed.
        /// </summary>
        public void ShowCommentForm(NewCommentControl commentControl, string fileName, string markupName)
        {
            commentControl.CommentTextChangedEvent += delegate { };
            if (DialogResult.OK == ShowDialog("New comment", commentControl) && null != AddMarkupCommentEvent)
                AddMarkupCommentEvent(this, commentControl.CommentText, fileName, markupName);
        }

        /// <summary>
        /// The dialog takes the edit control's current size. The control is still a child when the
        /// using block disposes the form, so it is disposed along with it, unlike the content in
        /// ShowDialog below.
        /// </summary>
        public void ShowMarkupEditForm(MarkupEditControl editControl)
        {
            using (Form form = new Form { Text = editControl.MarkupName, ClientSize = editControl.Size, StartPosition = FormStartPosition.CenterParent })
            {
                editControl.Dock = DockStyle.Fill;
                form.Controls.Add(editControl);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Any result other than OK raises the cancel event, including closing with the title-bar
        /// button, which ShowDialog reports as Cancel.
        /// </summary>
        public void ShowCustomColumnsForm(CustomColumnsControl customColumnsControl)
        {
            if (DialogResult.OK == ShowDialog("Columns", customColumnsControl))
            {
                if (null != CustomColumnsFormOKButtonClickedEvent)
                    CustomColumnsFormOKButtonClickedEvent(this, EventArgs.Empty);
            }
            else if (null != CustomColumnsFormCancelButtonClickedEvent)
                CustomColumnsFormCancelButtonClickedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wraps a caller's control in a fixed dialog with a 6-pixel margin and 48 pixels below it
        /// for OK and Cancel. For a 300×200 control the client area is 312×248, and both buttons
        /// sit at y 216 (content bottom 206 plus 10), OK at x 144 and Cancel at x 228.
        /// </summary>
        static DialogResult ShowDialog(string title, Control content)
        {
            using (Form form = new Form())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(content.Width + 12, content.Height + 48);
                content.Location = new Point(6, 6);
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(form.ClientSize.Width - 168, content.Bottom + 10) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(form.ClientSize.Width - 84, content.Bottom + 10) };
                form.Controls.AddRange(new Control[] { content, ok, cancel });
                // Enter closes the dialog with OK and Escape with Cancel.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                DialogResult result = form.ShowDialog();
                // Removing the content before the using block disposes the form keeps the caller's
                // control from being disposed with it.
                form.Controls.Remove(content);
                return result;
            }
        }
        #endregion

        #region IMarkupConfiguration
        /// <summary>
        /// Lists values only for Status, Priority and User1; any other property gets null.
        /// </summary>
        public string[] GetValuesForProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "Status": return new string[] { "Open", "In Progress", "Closed" };
                case "Priority": return new string[] { "Low", "Medium", "High" };
                case "User1": return new string[] { "Structural", "Civil", "Electrical" };
                default: return null;
            }
        }

        /// <summary>
        /// True for every property name, whatever GetValuesForProperty returns for it.
        /// </summary>
        public bool IsPropertyValueConstrainedToValueList(string propertyName) { return true; }

        /// <summary>
        /// Only User1 gets a label, "Discipline"; every other property gets null.
        /// </summary>
        public string GetDisplayLableForProperty(string propertyName)
        {
            return "User1" == propertyName ? "Discipline" : null;
        }
        #endregion
    }
}
