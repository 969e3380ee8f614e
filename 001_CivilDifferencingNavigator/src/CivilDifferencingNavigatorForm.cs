/*
 * Main window for opening an application repository and a consensus repository, synchronizing
 * between them and browsing items. The repository work is handed to a
 * CivilDifferencingNavigatorClass instance, which holds the connections and writes to the Logger
 * list box. The constructor localizes the menu texts, docks the log panel, restores a saved window
 * layout when the preferences file exists, and then creates that instance. After each menu action
 * that can change connections, SetDialogLabels rebuilds the two header labels and the window title
 * from the current connections. The Exit and Read item is enabled only through an
 * application-repository update; if it is still enabled when the form closes, a Yes answer sets
 * Program.ExitCode to ReadTempAppFile.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Bentley.Collections;
using Bentley.EC.Controls;
using Bentley.Windowing;

namespace CivilDifferencingNavigator
    {
    public partial class CivilDifferencingNavigatorForm : Form
        {
        /// <summary>
        /// Base window title, set once in the constructor; SetDialogLabels always starts from it,
        /// so repository suffixes never pile up on the title.
        /// </summary>
        public static string Title = string.Empty;

        /// <summary>
        /// Docking manager for this form; it is disposed in Dispose.
        /// </summary>
        private WindowManager m_windowManager;
        /// <summary>
        /// Null until the Item Browser is opened, and reset to null when the browser closes.
        /// </summary>
        private ECBrowser m_ecBrowser;
        private CivilDifferencingNavigatorClass m_CivilDifferencing;

        public CivilDifferencingNavigatorClass CivilDifferencing { get { return m_CivilDifferencing; } }

        public CivilDifferencingNavigatorForm (ParseArgs args)
            {
            InitializeComponent();
            // Must be set before SetDialogLabels runs, because that method builds the title from
            // it.
            Title = StringLocalizer.Instance.GetLocalizedString ("Civil Differencing Navigator");
            Text = Title;

            // Clears the designer's placeholder texts until a repository is shown.
            label1.Text = String.Empty;
            label2.Text = String.Empty;

            fileToolStripItem.Text = StringLocalizer.Instance.GetLocalizedString ("&File");
            openApplicationRepositoryToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("Open &Application Repository");
            openConsensusRepositoryToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("Open &Consensus Repository");
            exitReadApplicationRepositoryStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("&Exit and Read Application Repository");
            exitToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("E&xit");

            viewToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("&View");
            itemBrowserToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("&Item Browser");
            revisionManagementToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("&Revision Management");

            designSynchronizationToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("&Design Synchronization");
            createConsensusRepositoryToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("Create Consensus &Repository");
            updateConsensusRepositoryToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("Update &Consensus Repository");
            updateApplicationToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("Update &Application Repository");

            helpToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("&Help");
            aboutToolStripMenuItem.Text = StringLocalizer.Instance.GetLocalizedString ("&About");

            string eventLogTitle = StringLocalizer.Instance.GetLocalizedString ("Event Logs") + "...";

            // The trailing separator lets the settings file name be appended directly below.
            string userAppDataFolder = Application.UserAppDataPath + Path.DirectorySeparatorChar;

            m_windowManager = WindowManager.Get (this);
            // The log panel is fixed in place: it can be neither undocked nor closed.
            WindowContent windowContent = m_windowManager.DockPanel (Logger, "EventLogDockingID", eventLogTitle, DockLocation.Bottom);
            windowContent.Undockable = false;
            windowContent.Closeable = false;

            String path = userAppDataFolder + Properties.Settings.Default.CivilDifferencingNavigatorWindowManagerPrefs;
            FileInfo preferenceInfo = new FileInfo (path);

            // On a first run there is no layout file, so the default docking is kept.
            if (preferenceInfo.Exists)
                {
                m_windowManager.LoadLayoutFromFile (preferenceInfo.FullName);
                }

            // The enabled state of the synchronization items is recomputed every time that menu
            // opens, not when a connection changes.
            designSynchronizationToolStripMenuItem.DropDownOpened += OnDisplayDesignSynchMenu;

            // Created after the UI is built because it receives Logger, and before
            // SetDialogLabels, which reads its connections.
            m_CivilDifferencing = new CivilDifferencingNavigatorClass (args, Logger);
            // Stays disabled until UpdateApplicationRepository turns it on through its ref
            // argument.
            exitReadApplicationRepositoryStripMenuItem.Enabled = false;

            SetDialogLabels();
            }

        private void CivilDifferencingNavigatorForm_FormClosing (object sender, FormClosingEventArgs e)
            {
            // The save prompt runs before CleanUp, while the connections are still in place.
            QueryReadTempApplicationRepository();
            CivilDifferencing.CleanUp();
            }

        #region Display Design Synchronization Menu
        /// <summary>
        /// All three items depend only on LocalConnection; whether a consensus connection is open
        /// makes no difference here.
        /// </summary>
        private void OnDisplayDesignSynchMenu (object sender, EventArgs e)
            {
            if (CivilDifferencing.LocalConnection != null)
                {
                createConsensusRepositoryToolStripMenuItem.Enabled = true;
                updateConsensusRepositoryToolStripMenuItem.Enabled = true;
                updateApplicationToolStripMenuItem.Enabled = true;
                }
            else
                {
                createConsensusRepositoryToolStripMenuItem.Enabled = false;
                updateConsensusRepositoryToolStripMenuItem.Enabled = false;
                updateApplicationToolStripMenuItem.Enabled = false;
                }
            }

        /// <summary>
        /// Example: with application label "A" and no consensus connection, label1 reads
        /// "Application Repository - A  (file name)", label2 stays empty and the title becomes
        /// "Civil Differencing Navigator - Application Repository - A". The consensus label never
        /// goes into the title.
        /// </summary>
        private void SetDialogLabels()
            {
            string currentApplicationRepositoryLabel = string.Empty;
            if (CivilDifferencing.LocalConnection != null)
                currentApplicationRepositoryLabel = CivilDifferencing.LocalConnection.DisplayLabel;

            string currentConsensusRepositoryLabel = string.Empty;
            // Both ConsensusConnection and its Connection are checked, since either one can be
            // null.
            if (null != CivilDifferencing.ConsensusConnection && null != CivilDifferencing.ConsensusConnection.Connection)
                currentConsensusRepositoryLabel = CivilDifferencing.ConsensusConnection.Connection.DisplayLabel;

            string programTitle = CivilDifferencingNavigatorForm.Title;

            // Cleared first so that a label disappears once its connection is gone.
            label1.Text = string.Empty;
            label2.Text = string.Empty;

            if (!String.IsNullOrEmpty (currentApplicationRepositoryLabel))
                {
                string appRepoString = StringLocalizer.Instance.GetLocalizedString ("Application Repository") + " - " + currentApplicationRepositoryLabel;
                label1.Text = appRepoString + "  (" + CivilDifferencing.ApplicationFileName + ")";
                programTitle = programTitle + " - " + appRepoString;
                }

            if (!String.IsNullOrEmpty (currentConsensusRepositoryLabel))
                {
                string consRepoString = StringLocalizer.Instance.GetLocalizedString ("Consensus Repository") + " - " + currentConsensusRepositoryLabel;
                label2.Text = consRepoString + "  (" + CivilDifferencing.ConsensusFileName + ")";
                }

            this.Text = programTitle;
            }
        #endregion

        #region Create Consensus Connection
        private void createConsensusRepositoryToolStripMenuItem_Click (object sender, EventArgs e)
            {
            // Labels are refreshed whatever the outcome, unlike the update commands, which refresh
            // only on success.
            CivilDifferencing.CreateConsensusRepository();
            SetDialogLabels();
            }
        #endregion

        #region Update Consensus Connection
        private void updateConsensusRepositoryToolStripMenuItem_Click (object sender, EventArgs e)
            {
            // The labels are redrawn only when the update returns true.
            if (CivilDifferencing.UpdateConsensusRepository())
                SetDialogLabels();
            }
        #endregion

        #region Update Application Connection
        private void updateApplicationToolStripMenuItem_Click (object sender, EventArgs e)
            {
            // The current enabled state goes in by ref so the call can keep or change it; the
            // result is written back even when the update returns false.
            bool bExitReadAppRepoEnabled = exitReadApplicationRepositoryStripMenuItem.Enabled;

            if (CivilDifferencing.UpdateApplicationRepository (ref bExitReadAppRepoEnabled))
                SetDialogLabels();

            exitReadApplicationRepositoryStripMenuItem.Enabled = bExitReadAppRepoEnabled;
            }
        #endregion

        #region File Menu Events
        private void openApplicationRepositoryToolStripMenuItem_Click (object sender, EventArgs e)
            {
            CivilDifferencing.OpenApplicationRepository (false);
            SetDialogLabels();
            }

        private void openConsensusRepositoryToolStripMenuItem_Click (object sender, EventArgs e)
            {
            CivilDifferencing.OpenConsensusRepository (false);
            SetDialogLabels();
            }

        private void exitReadApplicationRepositoryStripMenuItem_Click (object sender, EventArgs e)
            {
            // Disabling the item stops QueryReadTempApplicationRepository from asking again when
            // Application.Exit raises FormClosing.
            Program.ExitCode = (int)ProgramExitCode.ReadTempAppFile;
            exitReadApplicationRepositoryStripMenuItem.Enabled = false;
            Application.Exit();
            }

        /// <summary>
        /// Prompts only while the Exit and Read item is enabled; answering No leaves
        /// Program.ExitCode unchanged.
        /// </summary>
        private void QueryReadTempApplicationRepository ()
            {
            if (exitReadApplicationRepositoryStripMenuItem.Enabled)
                {
                string message = StringLocalizer.Instance.GetLocalizedString ("Would you like to save the differences?");
                string title = StringLocalizer.Instance.GetLocalizedString ("Application repository was updated");
                DialogResult result = MessageBox.Show (message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                    Program.ExitCode = (int)ProgramExitCode.ReadTempAppFile;
                }
            }

        private void exitToolStripMenuItem_Click (object sender, EventArgs e)
            {
            // Does not set an exit code itself; the closing prompt can still set one.
            Application.Exit();
            }
        #endregion

        #region Help Menu Events
        private void aboutToolStripMenuItem_Click (object sender, EventArgs e)
            {
            AboutDialog dialog = new AboutDialog();
            dialog.ShowDialog (this);
            }
        #endregion

        #region View menu
        private void itemBrowserToolStripMenuItem_Click (object sender, EventArgs e)
            {
            // Only one browser exists at a time; further clicks while it is open do nothing.
            if (m_ecBrowser == null)
                {
                IExtendedParameters parameters = ExtendedParameters.Create();
                // Places a ProviderFilter naming Bentley.DgnECPlugin3 into the parameters that are
                // handed to the browser.
                NamedValueAccessor<Bentley.ECSystem.ProviderFilter, Bentley.ECSystem.ProviderFilter>.SetIn (parameters, new Bentley.ECSystem.ProviderFilter (true, new string[] { "Bentley.DgnECPlugin3" }));

                // The browser works on the EC session owned by CivilDifferencing.
                m_ecBrowser = new ECBrowser (this.CivilDifferencing.EcSession, parameters);
                m_ecBrowser.FormClosed += m_ecBrowser_FormClosed;

                WindowContent windowContent = m_windowManager.DockPanel (m_ecBrowser, "ItemBroswerDockingID", m_ecBrowser.Text, DockLocation.Left);
                windowContent.Undockable = false;

                if (this.CivilDifferencing.LocalConnection != null)
                    {
                    ECBrowserControl ctrl = m_ecBrowser.ECBControl;
                    IExtendedParameters eParams = ExtendedParameters.Create();
                    }
                }
            }

        private void m_ecBrowser_FormClosed (object sender, FormClosedEventArgs e)
            {
            // Unsubscribing and clearing the field lets the next Item Browser click build a new
            // browser.
            m_ecBrowser.FormClosed -= m_ecBrowser_FormClosed;
            m_ecBrowser = null;
            }

        private void revisionManagementToolStripMenuItem_Click (object sender, EventArgs e)
            {
            // The labels are refreshed afterwards from whatever connections are current at that
            // point.
            CivilDifferencing.RevisionManagement();
            SetDialogLabels();
            }
        #endregion

        protected override void Dispose (bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            // The window manager is disposed after the base form, on every call whatever the value
            // of disposing.
            base.Dispose (disposing);
            // A NullReferenceException here is ignored, for example when m_windowManager was never
            // assigned because construction stopped early.
            try
                {
                m_windowManager.Dispose();
                }
            catch (NullReferenceException)
                {
                }
            }
        }
    }
