/*
 * Compares and synchronises engineering objects between an application DGN repository and a
 * consensus DGN repository, and can also create a new consensus repository or show its revision
 * history. The constructor sets up shared state and opens repositories, either from command-line
 * paths or through file dialogs. In a non-normal mode it runs one push, pull or revision step,
 * then cleans up and exits. Push and pull each query both repositories, prefilter the instance
 * lists, and let the user choose changes in a differencing dialog. The resulting change set is
 * then written through a shared batch controller, whose per-instance failures collect in a single
 * error-log form that sets the process exit code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using Bentley.Windowing;
using Bentley.DesignSync;
using Bentley.DesignSync.Interfaces;
using Bentley.DesignSync.DesignViewer;
using Bentley.DesignSync.Controls;
using Bentley.ECObjects.Instance;
using Bentley.ECSystem.Session;
using Bentley.ECSystem.Repository;
using Bentley.ECSystem.Operations;
using Bentley.ECExchange.Differencing;
using Bentley.EC.Persistence;
using Bentley.DesignSync.Differencing;
using Bentley.DesignSync.Support;
using Bentley.Collections;

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// Owns the session, the two repository connections and the persisted settings for one run. The
    /// open methods must run before the create, update and revision methods, because those methods
    /// read the open connections.
    /// </summary>
    public class CivilDifferencingNavigatorClass
    {
        /// <summary>
        /// The enum names are used in text: ToString() turns Open or Save into the first word of
        /// the file dialog's title.
        /// </summary>
        private enum FileDialogType
        {
            Open         = 1,
            Save         = 2
        }

        /// <summary>
        /// Selects how much PreFilterInstances removes: Create removes nothing, Push applies only
        /// the name and relationship rules, and Pull also drops a fixed list of corridor, surface
        /// and point classes.
        /// </summary>
        private enum PreFilterType
        {
            Create      = 0,
            Push        = 1,
            Pull        = 2
        }

        ListBox m_Logger = null;
        /// <summary>
        /// The getter creates a detached ListBox when none was supplied, so logging calls still
        /// work when the constructor receives a null logger.
        /// </summary>
        public ListBox Logger
        {
            get
            {
                if (null == m_Logger)
                    m_Logger = new ListBox();
                return m_Logger;
            }
            set
            {
                m_Logger = value;
            }
        }
        /// <summary>
        /// Both paths hold the last file that opened successfully. They are not cleared when the
        /// connection closes, so the logs and WriteInstances still see the old path.
        /// </summary>
        private string m_consensusFileName = String.Empty;
        private string m_applicationFileName = String.Empty;

        private ECSession m_ecSession;
        /// <summary>
        /// Set only when the application repository path comes from the command line. Pull compares
        /// it with ApplicationFileName to report that this exact file was changed.
        /// </summary>
        private string m_temporaryCivilApplicationFileName = String.Empty;

        /// <summary>
        /// This single controller is passed to every repository update. Its result event reports
        /// each failed instance to m_commitErrorLogForm.
        /// </summary>
        private BatchExecutionController<IECInstance> m_batchExecutionController;

        private RepositoryConnection m_localConnection;
        private DesignSyncConnection m_consensusConnection;
        private HostManagerDSConnection m_hostManagerDSConnection;
        /// <summary>
        /// Gathers commit errors from all updates. Each update method checks its error count
        /// afterwards to choose the exit code and to decide whether to show the form.
        /// </summary>
        private CommitErrorLog m_commitErrorLogForm;
        /// <summary>
        /// Settings file in the per-user application data folder. It is rewritten by
        /// SerializeAppSettings after every differencing or revision dialog.
        /// </summary>
        private FileInfo m_applicationSettingsPrefsFile;
        private IApplicationSettings<string, object> m_applicationSettings;
        /// <summary>
        /// Both schema names come from the application configuration file and act as the primary
        /// schema in every query.
        /// </summary>
        private string m_consensusSchemaName;
        private string m_applicationSchemaName;

        public RepositoryConnection LocalConnection
        {
            get { return m_localConnection; }
        }

        public DesignSyncConnection ConsensusConnection
        {
            get { return m_consensusConnection; }
        }

        public string ConsensusFileName
        {
            get { return m_consensusFileName; }
        }

        public string ApplicationFileName
        {
            get { return m_applicationFileName; }
        }

        public ECSession EcSession
        {
            get { return m_ecSession; }
        }

        /// <summary>
        /// Order matters here: the settings, session, connection service and batch controller must
        /// exist before a repository is opened. The repositories must be open before the mode runs.
        /// A null args is replaced by a default ParseArgs, so the constructor always reaches the
        /// mode checks.
        /// </summary>
        public CivilDifferencingNavigatorClass(ParseArgs args, ListBox logger)
        {
            Logger = logger;
            // Appending the separator lets the settings file name from Properties.Settings be
            // concatenated straight onto the folder path.
            var nacUserAppDataPath = Application.UserAppDataPath + Path.DirectorySeparatorChar;
            m_applicationSettingsPrefsFile = new FileInfo(nacUserAppDataPath + Properties.Settings.Default.ApplicationSettingsPrefs);
            m_applicationSettings = new CivilDifferencingApplicationSettings(m_applicationSettingsPrefsFile);
            m_applicationSettings.ImageService = new ImageService();
            m_hostManagerDSConnection = new HostManagerDSConnection();
            m_ecSession = SessionManager.CreateSession();
            m_consensusSchemaName = System.Configuration.ConfigurationManager.AppSettings["ConsensusPrimarySchemaName"];
            m_applicationSchemaName = System.Configuration.ConfigurationManager.AppSettings["ApplicationPrimarySchemaName"];
            m_batchExecutionController = new BatchExecutionController<IECInstance>(false);
            // Subscribed before any update runs, so that failures from the very first commit are
            // captured.
            m_batchExecutionController.ExecutionResultAvailable += new EventHandler<ExecutionResultAvailableEventArgs<IECInstance>>(batchController_ExecutionResultAvailable);
            m_commitErrorLogForm = new CommitErrorLog();

            if (null == args)
            {
                args = new ParseArgs();
            }

            // A path that is given and exists is opened without a dialog. Otherwise only Push and
            // Pull ask for an application file, because Revision works on the consensus repository
            // alone.
            if (!String.IsNullOrEmpty(args.AppRepoFile) && File.Exists(args.AppRepoFile))
            {
                m_temporaryCivilApplicationFileName = args.AppRepoFile;
                OpenApplicationRepository(args.AppRepoFile);
            }
            else if (args.Mode == ProgramMode.Push || args.Mode == ProgramMode.Pull)
            {
                OpenApplicationRepository(false);
            }

            // The consensus repository is needed by Push, Pull and Revision. In Normal mode with
            // no path, it stays closed until the user opens it.
            if (!String.IsNullOrEmpty(args.IcmRepoFile) && File.Exists(args.IcmRepoFile))
            {
                OpenConsensusRepository(args.IcmRepoFile);
            }
            else if (args.Mode == ProgramMode.Push || args.Mode == ProgramMode.Pull || args.Mode == ProgramMode.Revision)
            {
                OpenConsensusRepository(false);
            }

            // Batch modes perform one operation and then close everything. Normal mode leaves the
            // connections open for interactive use.
            if (ProgramMode.Normal != args.Mode)
            {
                if (ProgramMode.Push == args.Mode)
                {
                    UpdateConsensusRepository();
                }
                else if (ProgramMode.Pull == args.Mode)
                {
                    bool wasTempAppFileModified = false;
                    UpdateApplicationRepository(ref wasTempAppFileModified);
                    if (wasTempAppFileModified)
                    {
                        // This replaces the Success or Error code that UpdateApplicationRepository
                        // just set. For example, a pull that wrote into the command-line
                        // application file ends with ReadTempAppFile even if the commit succeeded.
                        Program.ExitCode = (int)ProgramExitCode.ReadTempAppFile; // For the pull mode, exit 1 when there are unsaved modifications in the application repository
                    }
                }
                else if (ProgramMode.Revision == args.Mode)
                {
                    RevisionManagement();
                }

                CleanUp();

                Application.Exit();
            }
        }

        /// <summary>
        /// Closes whatever is still open: the application connection, the consensus connection and
        /// the session. Each is checked for null, because the update methods close and null the
        /// consensus connection themselves.
        /// </summary>
        public void CleanUp()
        {
            if (null != m_localConnection)
            {
                DesignSyncHelper.Close(m_localConnection);
            }

            if (null != m_consensusConnection)
            {
                DesignSyncHelper.Close(m_consensusConnection.Connection);
            }

            if (null != m_ecSession)
            {
                SessionManager.CloseSession(m_ecSession);
            }
        }

        /// <summary>
        /// Builds a new consensus repository from a copy of the seed file. It copies every instance
        /// of the application repository into it, unfiltered and with fresh instance ids, as one
        /// initial commit.
        /// </summary>
        public void CreateConsensusRepository()
        {
            // Open ICM file
            if (null == m_localConnection)
            {
                // With no application repository open, the user picks one first. Cancelling the
                // dialog or failing to open the file ends the method with nothing created.
                if (!OpenApplicationRepository(false))
                    return;
            }

            // Passing true uses a Save dialog and overwrites the chosen file with a copy of the
            // seed DGN before opening it.
            if (!OpenConsensusRepository(true))
                return;

            IList<IECInstance> appInstances = GetApplicationInstances(GetConsensusSchemaNames(m_consensusSchemaName), PreFilterType.Create);

            // With no instances there is nothing to import. The new consensus connection is then
            // left open and the exit code is not set.
            if (null == appInstances || appInstances.Count == 0)
                return;

            MyWaitForm.ShowForm(StringLocalizer.Instance.GetLocalizedString("Please wait") + "...", StringLocalizer.Instance.GetLocalizedString("Importing Schemas") + "...");

            // Import Schema
            DesignSyncHelper.TryImport(appInstances[0].ClassDefinition.Schema, m_consensusConnection.Connection);
            MyWaitForm.CloseForm();

            // Initialisation must come before the populate commit, so that the initial dataset is
            // recorded in the design history.
            m_consensusConnection.Initialize(StringLocalizer.Instance.GetLocalizedString("Initialize Design History"));
            foreach (IECInstance e in appInstances)
            {
                e.InstanceId = Guid.NewGuid().ToString();
            }

            // Create new source ID for instances
            // Replace instance id (guid) from source repo with a new instance id in the consensus repo

            // Update data
            MyWaitForm.ShowForm(StringLocalizer.Instance.GetLocalizedString("Please wait") + "...", StringLocalizer.Instance.GetLocalizedString("Populating repository") + "...");
            using (ChangeSet cs = new ChangeSet(true))
            {
                cs.Add(appInstances, ChangeSetElementState.Created);
                // Elements marked Created are inserted as new objects. Any failure per instance
                // reaches the error log through the batch controller event, not through an
                // exception here.
                m_consensusConnection.UpdateRepository(cs, StringLocalizer.Instance.GetLocalizedString("Populate repository with initial dataset"), WriteModifiers.None, null, null,
                                                       m_batchExecutionController, null, null, false);
            }
            MyWaitForm.CloseForm();
            Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Consensus Repository") + " (" + m_consensusConnection.Connection.DisplayLabel + ") " +
                             StringLocalizer.Instance.GetLocalizedString("successfully created from") + " (" + m_localConnection.DisplayLabel + ")");

            // A non-zero error count after the commit gives an Error exit code and shows the
            // collected messages in a modal dialog.
            if (m_commitErrorLogForm.ErrorCount() > 0)
            {
                m_commitErrorLogForm.ShowDialog();
                Program.ExitCode = (int)ProgramExitCode.Error;
            }
            else
            {
                Program.ExitCode = (int)ProgramExitCode.Success;
            }   
            
            // The consensus connection is closed and nulled, so a later operation must reopen the
            // consensus file.
            DesignSyncHelper.Close(m_consensusConnection.Connection);
            m_consensusConnection = null;
        }

        /// <summary>
        /// Push: differences the filtered application instances against the filtered consensus
        /// instances. The user approves changes in a dialog, and the approved change set is
        /// committed to the consensus repository with a message. Returns true only when a change
        /// set was committed. It returns false when the application repository is missing, opening
        /// the consensus repository fails, the dialog yields no change set, or the commit message
        /// is cancelled.
        /// </summary>
        public bool UpdateConsensusRepository()
        {
            // Validate local connection
            if (null == m_localConnection)
            {
                MessageBox.Show(StringLocalizer.Instance.GetLocalizedString("Local repository is not loaded."),
                                StringLocalizer.Instance.GetLocalizedString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Local repository is not loaded."));

                return false;
            }

            // Open consensus file
            if (null == m_consensusConnection)
            {
                // A consensus connection that is already open is reused. Otherwise the user picks
                // one in an Open dialog.
                if (!OpenConsensusRepository(false))
                    return false;
            }

            // Initialize differencing
            HostManagerDSDifferencing hostMgrDifferencer = new HostManagerDSDifferencing(true,
                                                                                         true, 
                                                                                         true, 
                                                                                         m_applicationSettings);

            // Get application instances
            IList<IECInstance> AppInstances = GetApplicationInstances(GetApplicationSchemaNames(m_applicationSchemaName), PreFilterType.Push);
            // Both sides use Push filtering, which keeps the corridor, surface and point classes.
            // Only unnamed alignment, profile and linear entities, their children, and
            // relationships whose ends are dropped are removed.
            IList<IECInstance> consensusInstances = GetConsensusInstances(GetConsensusSchemaNames(m_consensusSchemaName), PreFilterType.Push);

            IAlwaysRejectedResults alwaysRejectResults = null;
            
            // Results the user rejected permanently are loaded only when the differencer's
            // always-reject option is on. Otherwise null is passed to the factory.
            if (hostMgrDifferencer.AlwaysRejectOptionEnabled())
                alwaysRejectResults = m_consensusConnection.GetAlwaysRejectedResults();

            // The application instances go first and the consensus instances second. Pull reverses
            // this order, so the direction of the differences follows the direction of the update.
            ObjectSetComparer objectSetDiffs = m_consensusConnection.CompareModels(AppInstances, consensusInstances);
            ChangeSetPreprocessor procesorCalback = m_consensusConnection.GetChangeSetPreprocessorCallback() as ChangeSetPreprocessor; 

            ISourceObjectSet iObjSetDiffs = DifferencingSourceServiceFactory.CreateInstance(objectSetDiffs, alwaysRejectResults);

            iObjSetDiffs.ChangeSetPreprocessHandler = procesorCalback;
            // Push treats null values as real differences, while pull ignores them by default.
            iObjSetDiffs.IgnoreNullValuesDefault = false;
            
            iObjSetDiffs.SetGuidForNewInstanceIds = true;
            
            MyWaitForm.ShowForm(StringLocalizer.Instance.GetLocalizedString("Please wait") + "...", StringLocalizer.Instance.GetLocalizedString("Loading Differencing Dialog") + "...");
            
            // differencing
            DifferencingUI diffUI = new DifferencingUI();

            DifferencingControlDisplayMode displayMode = DifferencingControlDisplayMode.Modify;

            diffUI.Initialize(hostMgrDifferencer, m_consensusConnection, iObjSetDiffs, displayMode, false);

            // Loading the saved accept or reject state before the dialog opens means choices from
            // earlier sessions appear in the dialog.
            diffUI.PreLoadObjectStatusAcceptState(iObjSetDiffs);

            diffUI.ShowDifferencingDialog();

            // A null change set means the dialog produced nothing to apply, and the method returns
            // false further down.
            ChangeSet cs = diffUI.GetChangeSet();

            diffUI = null;

            MyWaitForm.CloseForm();
			// The settings are saved as soon as the dialog closes, whatever the outcome. Choices
			// changed in the dialog therefore persist even if the commit is later cancelled.
			SerializeAppSettings();


            // Update Consensus
            if (null != cs)
            {
                CommitMessage commitMessageForm = new CommitMessage();

                if (m_applicationSettings != null && m_applicationSettings.ImageService != null)
                {
                    commitMessageForm.Icon = m_applicationSettings.ImageService.ApplicationIcon;
                }

                // Cancelling the commit-message dialog disposes of the change set and returns
                // false, and the consensus connection stays open.
                if (commitMessageForm.ShowDialog() == DialogResult.Cancel)
                {
                    cs.Dispose();
                    return false;
                }

                String commitMessage = commitMessageForm.CommitMessageText;
                // The major-change flag from the dialog is passed to UpdateRepository as its last
                // argument. Creation passes false in the same position.
                bool isMajorChange = commitMessageForm.IsMajorChange;

                MyWaitForm.ShowForm(StringLocalizer.Instance.GetLocalizedString("Please wait") + "...", StringLocalizer.Instance.GetLocalizedString("Updating Consensus Repository") + "...");

                m_consensusConnection.UpdateRepository(cs, commitMessage, WriteModifiers.None, null, null,
                                                       m_batchExecutionController, null, null, isMajorChange);

                MyWaitForm.CloseForm();

                if (m_commitErrorLogForm.ErrorCount() > 0)
                {
                    m_commitErrorLogForm.ShowDialog();
                    Program.ExitCode = (int)ProgramExitCode.Error;
                }
                else
                {
                    Program.ExitCode = (int)ProgramExitCode.Success;
                }
                
                // This message is logged whether or not commit errors were recorded. Only the exit
                // code and the error dialog reflect failures.
                Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Consensus Repository") + " (" + m_consensusConnection.Connection.DisplayLabel + ") " +
                                 StringLocalizer.Instance.GetLocalizedString("was successfully updated from Application") + " (" + m_localConnection.DisplayLabel + ")");
                
                // Get rid of temp refrences?
                DesignSyncHelper.Close(m_consensusConnection.Connection);
                m_consensusConnection = null;
                cs.Dispose();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Pull: differences the consensus instances against the application instances and writes
        /// the approved changes into the application repository. The ref flag reports whether that
        /// repository is the file passed on the command line. It returns false in the same cases as
        /// push, except that there is no commit-message step.
        /// </summary>
        public bool UpdateApplicationRepository(ref bool wasTempAppFileModified)
        {
            // Validate local connection
            if (null == m_localConnection)
            {
                MessageBox.Show(StringLocalizer.Instance.GetLocalizedString("Application repository is not opened."),
                                StringLocalizer.Instance.GetLocalizedString("Application Repository Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Application repository is not opened."));

                return false;
            }

            // Open consensus file
            if (null == m_consensusConnection)
            {
                if (!OpenConsensusRepository(false))
                    return false;
            }

            // Initialize differencing
            HostManagerDSDifferencing hostMgrDifferencer = new HostManagerDSDifferencing(true, true, 
                                                                                         false, m_applicationSettings);

            // Get application instances
            IList<IECInstance> appInstances = GetApplicationInstances(GetApplicationSchemaNames(m_applicationSchemaName), PreFilterType.Pull);
            // Pull filtering also drops corridor, surface and point instances. It keeps
            // LinearEntity3d targets of corridor-line and surface-line links, and drops alignments
            // whose linear-entity child was removed.
            IList<IECInstance> consensusInstances = GetConsensusInstances(GetConsensusSchemaNames(m_consensusSchemaName), PreFilterType.Pull);

            // The consensus comes first, so differences are computed towards the application side.
            ObjectSetComparer objectSetDiffs = m_consensusConnection.CompareModels(consensusInstances, appInstances);
            ChangeSetPreprocessor procesorCalback = m_consensusConnection.GetChangeSetPreprocessorCallback() as ChangeSetPreprocessor;

            // No always-rejected results are passed on pull, unlike push.
            ISourceObjectSet iObjSetDiffs = DifferencingSourceServiceFactory.CreateInstance(objectSetDiffs);
            iObjSetDiffs.ChangeSetPreprocessHandler = procesorCalback;
            iObjSetDiffs.IgnoreNullValuesDefault = true;
            
            iObjSetDiffs.SetGuidForNewInstanceIds = true;

            MyWaitForm.ShowForm(StringLocalizer.Instance.GetLocalizedString("Please wait") + "...", StringLocalizer.Instance.GetLocalizedString("Loading Differencing Dialog") + "...");	

            // differencing
            DifferencingUI diffUI = new DifferencingUI();

            DifferencingControlDisplayMode displayMode = DifferencingControlDisplayMode.Modify;

            // The last argument is true for pull and false for push.
            diffUI.Initialize(hostMgrDifferencer, m_consensusConnection, iObjSetDiffs, displayMode, true);

            diffUI.PreLoadObjectStatusAcceptState(iObjSetDiffs);
            
            diffUI.ShowDifferencingDialog();

            ChangeSet cs = diffUI.GetChangeSet();

            diffUI = null;

            MyWaitForm.CloseForm();
			SerializeAppSettings();

            // Update Application
            if (null != cs)
            {
                MyWaitForm.ShowForm(StringLocalizer.Instance.GetLocalizedString("Please wait") + "...", StringLocalizer.Instance.GetLocalizedString("Updating Application Repository") + "...");

                // The change set is written straight to the local connection with a null message.
                // Failures still go through the shared batch controller and error log.
                DesignSyncHelper.UpdateRepository(m_localConnection, cs, null, WriteModifiers.None, null, null, m_batchExecutionController, null, null);
                cs.Dispose();	

                MyWaitForm.CloseForm();

                if (m_commitErrorLogForm.ErrorCount() > 0)
                {
                    m_commitErrorLogForm.ShowDialog();
                    Program.ExitCode = (int)ProgramExitCode.Error;
                }
                else
                {
                    Program.ExitCode = (int)ProgramExitCode.Success;
                }  

                Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Application Repository") + " (" + m_localConnection.DisplayLabel + ") " +
                                 StringLocalizer.Instance.GetLocalizedString("was successfully updated from Consensus Repository") + " (" + m_consensusConnection.Connection.DisplayLabel + ")");

                // Get rid of temp refrences?
                DesignSyncHelper.Close(m_consensusConnection.Connection);
                m_consensusConnection = null;
                cs.Dispose();

                // The flag is reset only here, so it keeps the caller's value when the method
                // returns early. Example: started with AppRepoFile c:\a.dgn, which opened as
                // ApplicationFileName C:\A.DGN; the case-insensitive compare matches, so the flag
                // is true.
                wasTempAppFileModified = false;
                if (!String.IsNullOrEmpty(m_temporaryCivilApplicationFileName) && 
                    String.Compare(m_temporaryCivilApplicationFileName, this.ApplicationFileName, true) == 0)
                {
                    wasTempAppFileModified = true;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the revision history of the consensus repository. If the consensus repository was
        /// not already open, the method opens it through a dialog and closes it again afterwards; a
        /// connection that was open before is left open.
        /// </summary>
        public void RevisionManagement()
        {
            bool isConsensusNotOpen = false;

            if (null == m_consensusConnection)
            {
                if (!OpenConsensusRepository(false))
                    return;

                isConsensusNotOpen = true;
            }

            // The audit trail is limited to the primary consensus schema and shares the
            // application settings, which are saved once the dialog closes.
            AuditTrailUI auditTrailForm = new AuditTrailUI(GetConsensusSchemaNames(m_consensusSchemaName), m_consensusConnection, m_applicationSettings);
            auditTrailForm.Text = StringLocalizer.Instance.GetLocalizedString("Consensus Model Revision History") + " - " + m_consensusConnection.Connection.DisplayLabel;
            auditTrailForm.ShowDialog();

            if (isConsensusNotOpen)
            {
                // Get rid of temp refrences?
                DesignSyncHelper.Close(m_consensusConnection.Connection);
                m_consensusConnection = null;
            }
			
			SerializeAppSettings();
        }


		/// <summary>
		/// FileMode.Create truncates an existing file, so every call replaces the whole settings
		/// file with the current settings.
		/// </summary>
		private void SerializeAppSettings()
        {
            using (FileStream appSettingsStream = new FileStream(m_applicationSettingsPrefsFile.FullName, FileMode.Create, FileAccess.Write))
            {
                m_applicationSettings.Serialize(appSettingsStream);
            }
        }

        /// <summary>
        /// Splits the instances into a kept list, which is returned, and a dropped list, which is
        /// stored in filtered. A map from instance to keep-flag is updated by several passes.
        /// Create mode, or the global ignore switch, returns the input unchanged and leaves
        /// filtered as the caller created it. Dictionary.Add throws on an instance that equals one
        /// already added, so the input is expected to hold no duplicates.
        /// </summary>
        private IList<IECInstance> PreFilterInstances(IList<IECInstance> instances, ref List<IECInstance> filtered, PreFilterType filterType)
        {
            if (Program.IGNORE_PREFILTER)
                return instances;

            if (PreFilterType.Create == filterType)
                return instances;

            Dictionary<IECInstance, bool> filteredMap = new Dictionary<IECInstance, bool>();
            // These classes are dropped only in Pull mode. All the name dictionaries ignore case,
            // so "corridor" matches "Corridor".
            Dictionary<string, List<IECInstance>> filteringClassNames = new Dictionary<string, List<IECInstance>>(StringComparer.InvariantCultureIgnoreCase);

            filteringClassNames.Add("Corridor", new List<IECInstance>());
            filteringClassNames.Add("CorridorLine", new List<IECInstance>());
            filteringClassNames.Add("CorridorSurface", new List<IECInstance>());
            filteringClassNames.Add("Surface", new List<IECInstance>());
            filteringClassNames.Add("SurfaceLine", new List<IECInstance>());
            filteringClassNames.Add("SurfaceRange", new List<IECInstance>());
            filteringClassNames.Add("TerrainSurface", new List<IECInstance>());
            filteringClassNames.Add("MeshSurface", new List<IECInstance>());
            filteringClassNames.Add("PointEntity2d", new List<IECInstance>());
            filteringClassNames.Add("PointEntity3d", new List<IECInstance>());

            // For these parent classes, an instance with an empty Name is dropped together with
            // the instances it points to as a relationship source.
            Dictionary<string, List<IECInstance>> filteringParentClassNames = new Dictionary<string, List<IECInstance>>(StringComparer.InvariantCultureIgnoreCase);
            
            filteringParentClassNames.Add("Alignment", new List<IECInstance>());
            filteringParentClassNames.Add("Profile", new List<IECInstance>());
         
            filteringParentClassNames.Add("LinearEntity3d", new List<IECInstance>());

            // Relationships of these classes are left out of the parent-child lists. They are
            // still dropped or kept by the final pass like any other relationship.
            Dictionary<string, List<IECInstance>> filteringRelationshipClassNames = new Dictionary<string, List<IECInstance>>(StringComparer.InvariantCultureIgnoreCase);

            filteringRelationshipClassNames.Add("Entity_SourceRepository", new List<IECInstance>());
            filteringRelationshipClassNames.Add("Corridor_Alignment", new List<IECInstance>());

            // Relationship instances are kept apart because they start as dropped. They come back
            // only if both ends survive the final pass.
            List<IECRelationshipInstance> relationshipInstances = new List<IECRelationshipInstance>();

            // For each non-relationship instance this holds two lists: AsSource, the targets it
            // points to, and AsTarget, the sources that point to it.
            Dictionary<IECInstance, Dictionary<string, List<IECInstance>>> relationships = new Dictionary<IECInstance, Dictionary<string, List<IECInstance>>>();
           
            // 1st Pass
            foreach (IECInstance instance in instances)
            {
                // First pass: null entries are skipped and so appear in neither result list. Each
                // relationship is recorded as dropped. Each other instance gets empty relationship
                // lists and a keep flag, which is false in Pull mode when its class is in
                // filteringClassNames.
                if (null == instance)
                    continue;
                
                if (instance is IECRelationshipInstance)
                {
                    IECRelationshipInstance rel = instance as IECRelationshipInstance;
                    if (null != rel)
                    {
                        relationshipInstances.Add(rel);
                        filteredMap.Add(instance, false);
                    }

                    continue;
                }

                if (!relationships.ContainsKey(instance))
                {
                    relationships.Add(instance, new Dictionary<string, List<IECInstance>>(StringComparer.InvariantCultureIgnoreCase));
                    relationships[instance].Add("AsSource", new List<IECInstance>());
                    relationships[instance].Add("AsTarget", new List<IECInstance>());
                }
                
                bool marked = filteringClassNames.ContainsKey(instance.ClassDefinition.Name);

                // In Push mode the class list is ignored, so every non-relationship instance
                // starts out kept.
                if (PreFilterType.Push == filterType)
                    marked = false;

                filteredMap.Add(instance, !marked);
            }

            // 2nd Pass
            foreach (IECRelationshipInstance instance in relationshipInstances)
            {
                // Second pass: fills the parent-child lists from each relationship. Only endpoints
                // seen in the first pass get entries, but a target is added to its source's list
                // even if the target itself was not seen.
                if (!filteringRelationshipClassNames.ContainsKey(instance.ClassDefinition.Name))
                {
                    if (relationships.ContainsKey(instance.Source))
                    {
                        relationships[instance.Source]["AsSource"].Add(instance.Target);
                    }
                    if (relationships.ContainsKey(instance.Target))
                    {
                        relationships[instance.Target]["AsTarget"].Add(instance.Source);
                    }

                    // Keep outer entities from the filtered relationships classes for pull
                    if (PreFilterType.Pull == filterType)
                    {
                        // In Pull mode, the target of a corridor-line or surface-line link to a
                        // LinearEntity3d is dropped. If that target was not in the input, the
                        // indexer assignment adds it to the map as dropped, so it ends up in the
                        // filtered list.
                        if (0 == String.Compare(instance.ClassDefinition.Name, "CorridorLine_LinearEntity3d", true) ||
                            0 == String.Compare(instance.ClassDefinition.Name, "SurfaceLine_LinearEntity3d", true))
                        {
                            filteredMap[instance.Target] = false;
                        }
                    }
                }
            }

            // 3rd Pass
            foreach(KeyValuePair<IECInstance, Dictionary<string, List<IECInstance>>> relationshipSet in relationships)
            {
                // Third pass: a parent-class instance whose class defines a Name property, but
                // whose Name value is null or empty, is dropped with every instance it points to.
                // Example: a Profile with an empty Name and two AsSource children puts all three
                // into the filtered list.
                IECInstance parentInstance = relationshipSet.Key;

                if (filteringParentClassNames.ContainsKey(parentInstance.ClassDefinition.Name) &&
                    null != parentInstance.ClassDefinition["Name"])
                {
                    string name = parentInstance["Name"].StringValue;

                    if (String.IsNullOrEmpty(name))
                    {
                        filteredMap[parentInstance] = false;

                        foreach (IECInstance childInstance in relationshipSet.Value["AsSource"])
                        {
                            filteredMap[childInstance] = false;
                        }
                    }
                }
            }

            // Fourth pass, Pull only: runs after the third pass, so it sees linear entities that
            // were dropped for having no name.
            if(PreFilterType.Pull == filterType)
            {
                // 4th Pass
                foreach(KeyValuePair<IECInstance, Dictionary<string, List<IECInstance>>> relationshipSet in relationships)
                {
                    IECInstance parentInstance = relationshipSet.Key;

                    if (0 == String.Compare(parentInstance.ClassDefinition.Name, "Alignment", true))
                    {
                        // Starts as true, so an alignment with no LinearEntity3d child is kept.
                        // With several such children, the last one seen decides the result.
                        bool AlignmentHasLinearEntity3dChild = true;

                        foreach (IECInstance childInstance in relationshipSet.Value["AsSource"])
                        {
                            if (0 == String.Compare(childInstance.ClassDefinition.Name, "LinearEntity3d", true))
                            {
                                AlignmentHasLinearEntity3dChild = filteredMap[childInstance];
                            }
                        }

                        // Example: an alignment whose only LinearEntity3d child was dropped in the
                        // third pass is dropped as well, together with all of its AsSource
                        // children.
                        if (!AlignmentHasLinearEntity3dChild)
                        {
                            filteredMap[parentInstance] = false;

                            foreach (IECInstance childInstance in relationshipSet.Value["AsSource"])
                            {
                                filteredMap[childInstance] = false;
                            }
                        }
                    }
                }
            }

            // Final pass: a relationship is restored only when both its source and target are
            // still kept. This stops the kept list from holding links to dropped objects.
            foreach (IECRelationshipInstance relationshipInstance in relationshipInstances)
            {
                if (filteredMap[relationshipInstance.Source] && filteredMap[relationshipInstance.Target])
                {
                    filteredMap[relationshipInstance] = true;
                }
            }

            {   // Ensure that we don't have relationships without source and target
                List<IECInstance> returnList = new List<IECInstance>();
                filtered = new List<IECInstance>();
                // Every key is either kept or dropped, so the two lists together hold every
                // non-null input plus any targets added in the second pass.
                foreach (IECInstance key in filteredMap.Keys)
                {
                    if (filteredMap[key])
                        returnList.Add(key);
                    else
                        filtered.Add(key);
                }

                return returnList;
            }
        }

        /// <summary>
        /// Queries the application repository for the given schemas and logs the total and the
        /// removed counts. It writes the full, kept and removed lists out through ECHelper, tagged
        /// APPLICATION, and returns the kept list.
        /// </summary>
        private IList<IECInstance> GetApplicationInstances(string[] schemaNamesList, PreFilterType filterType)
        {
            MyWaitForm.ShowForm(StringLocalizer.Instance.GetLocalizedString("Please wait") + "...", StringLocalizer.Instance.GetLocalizedString("Querying application repository") + "...");
            IList<IECInstance> appInstances = DesignSyncHelper.QueryAll(m_localConnection, schemaNamesList, null);
            string strInstances = String.Format("{0} ", appInstances.Count) + StringLocalizer.Instance.GetLocalizedString("Instances found in the application repository");
            Logger.Items.Add(strInstances);

            List<IECInstance> removed = new List<IECInstance>();
            IList<IECInstance> instances = PreFilterInstances(appInstances, ref removed, filterType);

            // The removed count is the difference in size. Example: 120 queried and 95 kept are
            // logged as 25 filtered.
            string strFilteredInstances = String.Format("{0} ", (appInstances.Count - instances.Count)) + StringLocalizer.Instance.GetLocalizedString("Instances filtered from the application repository");
            Logger.Items.Add(strFilteredInstances);
            MyWaitForm.CloseForm();

            if (null != appInstances && appInstances.Count > 0)
            {
                // The consensus schema name is passed even for the application side, together with
                // both repository paths.
                ECHelper.WriteInstances(appInstances, instances, removed, "APPLICATION", ApplicationFileName, ConsensusFileName, m_consensusSchemaName);
            }

            return instances;
        }

        /// <summary>
        /// Same steps as GetApplicationInstances, but it queries the open consensus connection and
        /// tags the output CONSENSUS. m_consensusConnection must already be open.
        /// </summary>
        private IList<IECInstance> GetConsensusInstances(string[] schemaNamesList, PreFilterType filterType)
        {
            MyWaitForm.ShowForm(StringLocalizer.Instance.GetLocalizedString("Please wait") + "...", StringLocalizer.Instance.GetLocalizedString("Querying consensus repository") + "...");
            
            IList<IECInstance> iecInstances = m_consensusConnection.QueryAll(schemaNamesList, null);
            string strInstances = String.Format("{0} ", iecInstances.Count) + StringLocalizer.Instance.GetLocalizedString("Instances found in the consensus repository");
            Logger.Items.Add(strInstances);
            
            List<IECInstance> filtered = new List<IECInstance>();
            IList<IECInstance> instances = PreFilterInstances(iecInstances, ref filtered, filterType);

            string strFilteredInstances = String.Format("{0} ", (iecInstances.Count - instances.Count)) + StringLocalizer.Instance.GetLocalizedString("Instances filtered from the consensus repository");
            Logger.Items.Add(strFilteredInstances);
            MyWaitForm.CloseForm();

            if (null != iecInstances && iecInstances.Count > 0)
            {
                ECHelper.WriteInstances(iecInstances, instances, filtered, "CONSENSUS", ApplicationFileName, ConsensusFileName, m_consensusSchemaName);
            }

            return instances;
        }

        // There could be multiple application schemas
        private string[] GetApplicationSchemaNames(string primaryName)
        {
            string[] schemaNames = { primaryName };

            return schemaNames;
        }

        // There should be no support schemas 
        private string[] GetConsensusSchemaNames(string primaryName)
        {
            string[] schemaNames = { primaryName };

            return schemaNames;
        }

        // Build the schemas to load to query
        // There could multiple support schemas along with the primary schema
        // They will load all schemas with name Civil*
        private string[] GetSchemaNames(string primaryName)
        {
            List<string> schemaNames = new List<string>();

            schemaNames.Add(primaryName);

            string baseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            foreach (string schemaFileName in Directory.GetFiles(baseDirectory, "*.ecschema.xml"))
            {
                // Two calls are needed to strip the double extension. Example:
                // CivilExample.ecschema.xml becomes CivilExample.ecschema, and then CivilExample.
                string name = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(schemaFileName));

                if (!name.Equals(primaryName, StringComparison.InvariantCultureIgnoreCase) && name.StartsWith("Civil", StringComparison.InvariantCultureIgnoreCase))
                {
                    schemaNames.Add(name);
                }
            }
            return schemaNames.ToArray();
        }

        /// <summary>
        /// Stores the unit context for ECHelper in static fields. If the connection is a DGN
        /// connection whose master unit differs from meters and a conversion factor is available,
        /// the method stores that unit and factor, sets IsMetric to false and returns true. In
        /// every other case it stores meters with factor 1, sets IsMetric to true and returns
        /// false.
        /// </summary>
        private bool RetrieveConnectionUnits(RepositoryConnection connection)
        {
            Bentley.DgnECPlugin.DgnRepositoryConnection dgnConnection;
            // TryGetFrom leaves dgnConnection null when the connection does not carry a DGN
            // connection, which leads to the meter fallback below.
            NamedValueAccessor<Bentley.DgnECPlugin.DgnRepositoryConnectionAccessor, 
                               Bentley.DgnECPlugin.DgnRepositoryConnection>.TryGetFrom(connection, out dgnConnection);

            Bentley.DgnPlatformNET.UnitDefinition meter = Bentley.DgnPlatformNET.UnitDefinition.GetStandardUnit
                                                          (Bentley.DgnPlatformNET.StandardUnit.MetricMeters);

            if (null != dgnConnection)
            {
                Bentley.DgnPlatformNET.UnitDefinition master = dgnConnection.DgnModel.GetModelInfo().GetMasterUnit();

                double unitFactor;
                // A master unit that already equals meters, or a failed conversion lookup, also
                // falls back to meters.
                if(!master.IsEqualDefinition(meter) &&
                    master.GetConversionFactorFrom(out unitFactor, meter) == Bentley.DgnPlatformNET.StatusInt.Success)
                {
                    ECHelper.UnitDefinitionApplication = master;
                    ECHelper.UnitFactorDistance = unitFactor;
                    ECHelper.IsMetric = false;

                    return true;
                }
            }


            ECHelper.UnitDefinitionApplication = meter;
            ECHelper.UnitFactorDistance = 1.0; // To m
            ECHelper.IsMetric = true;

            return false;
        }

        /// <summary>
        /// Asks for a consensus file. With newFile, a Save dialog that accepts a path that does not
        /// exist yet is used, and the seed DGN is copied to the chosen path. Returns false when the
        /// dialog is cancelled, and otherwise the result of opening the file.
        /// </summary>
        public bool OpenConsensusRepository(bool newFile)
        {
            FileDialogType fileDialogType = FileDialogType.Open;
            if (newFile)
            {
                fileDialogType = FileDialogType.Save; // to create new file
            }

            string fileName = "";
            // The title starts with the enum name, Open or Save. The dialog must find an existing
            // file only when an existing repository is being opened.
            fileName = GetFilePath(fileDialogType.ToString() + " " + StringLocalizer.Instance.GetLocalizedString("DGN Consensus Repository"), !newFile, fileDialogType);
            if (fileName.Length == 0)
            {
                return false;
            }

            if (newFile)
            {
                if (File.Exists(fileName))
                {
                    // The old file is deleted first because File.Copy without the overwrite flag
                    // throws when the destination exists.
                    File.Delete(fileName);
                }

                // The seed file must sit in the application base directory. A missing seed makes
                // File.Copy throw, and this method does not catch the exception.
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + "CivilDifferencingNavigatorSeed.dgn", fileName);
            }

            return OpenConsensusRepository(fileName);
        }

        // The file has to be already open
        // it could an existing document or a new document
        public bool OpenConsensusRepository(string fileName)
        {
            // Any consensus connection already open is closed before the new file is tried. A
            // failed open therefore leaves no consensus connection.
            if (null != m_consensusConnection)
            {
                DesignSyncHelper.Close(m_consensusConnection.Connection);
                m_consensusConnection = null;
            }

            try
            {
                // The file is opened through the DGN EC plugin and then wrapped in a DesignSync
                // connection. The class uses this wrapper for comparing, querying and committing.
                RepositoryConnection consensusConnection = DesignSyncHelper.Open(m_ecSession, "Bentley.DgnECPlugin3", fileName,
                                                                                 new ConnectionInfo(0), true);
                m_consensusConnection = DesignSyncConnectionServiceFactory.CreateInstance(m_hostManagerDSConnection, consensusConnection);

                if (null != m_consensusConnection && null != m_consensusConnection.Connection)
                {
                    Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Consensus repository") + " " +
                        m_consensusConnection.Connection.DisplayLabel + " " +
                        StringLocalizer.Instance.GetLocalizedString("was successfully opened") +
                        ". (" + fileName + ")");

                    // The file name is recorded only after a successful open, so ConsensusFileName
                    // keeps the previous path when an open fails.
                    m_consensusFileName = fileName;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from opening are logged with the path and message and turned into
                // false, so callers stop quietly.
                Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Unable to open consensus repository") + " : " + fileName + ".");
                Logger.Items.Add(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Same dialog and seed-copy steps as the consensus variant, but the result becomes the
        /// local application connection.
        /// </summary>
        public bool OpenApplicationRepository(bool newFile)
        {
            FileDialogType fileDialogType = FileDialogType.Open;
            if (newFile)
            {
                fileDialogType = FileDialogType.Save; // to create new file
            }
            string fileName = "";
            fileName = GetFilePath(fileDialogType.ToString() + " " + StringLocalizer.Instance.GetLocalizedString("DGN Application Repository"), !newFile, fileDialogType);
            if (fileName.Length == 0)
            {
                return false;
            }

            if (newFile)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + "CivilDifferencingNavigatorSeed.dgn", fileName);
            }

            return OpenApplicationRepository(fileName);
        }

        public bool OpenApplicationRepository(string fileName)
        {
            // The previous application connection is closed first, so a failed open leaves
            // m_localConnection null. The update methods then refuse to run.
            if (null != m_localConnection)
            {
                DesignSyncHelper.Close(m_localConnection);
                m_localConnection = null;
            }

            try
            {
                m_localConnection = DesignSyncHelper.Open(m_ecSession, "Bentley.DgnECPlugin3", fileName, new ConnectionInfo(0), true);
                if (null != m_localConnection)
                {
                    Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Application Repository") + " " +
                                     m_localConnection.DisplayLabel + " " +
                                     StringLocalizer.Instance.GetLocalizedString("was successfully opened") +
                                     ". (" + fileName + ")");

                    m_applicationFileName = fileName;

                    // Refreshes the static distance unit and factor for every newly opened
                    // application file. Its return value is not used here.
                    RetrieveConnectionUnits(m_localConnection);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Items.Add(StringLocalizer.Instance.GetLocalizedString("Unable to open application repository") + " : " + fileName + ".");
                Logger.Items.Add(ex.Message);
                return false;
            }
        }

        // Assume multi-select is false, method needs changing if we want to do this if true
        private static string GetFilePath(string title, bool checkFileExists, FileDialogType fileDialogType)
        {
            string fileName = "";
            FileDialog diag = null;
            switch (fileDialogType)
            {
                case FileDialogType.Open:
                    diag = new OpenFileDialog();
                    break;

                case FileDialogType.Save:
                    diag = new SaveFileDialog();
                    break;

                default:
                    diag = new OpenFileDialog();
                    break;
            }
            diag.ValidateNames = true;
            diag.Title = title;
            // With AddExtension and DefaultExt, a name typed without an extension gets .dgn
            // appended.
            diag.AddExtension = true;
            diag.DefaultExt = "dgn";
            diag.CheckFileExists = checkFileExists;
            diag.CheckPathExists = true;

            // The first filter, for .icm.dgn files, is selected by default. Each entry pairs a
            // label with a pattern, separated by |.
            diag.Filter = StringLocalizer.Instance.GetLocalizedString("ICM Files (*.icm.dgn)|*.icm.dgn|Design File (*.dgn)|*.dgn|All Files (*.*)|*.*");

            if (DialogResult.OK == diag.ShowDialog())
            {
                if (diag.FileName.Length > 0)
                {
                    fileName = diag.FileName;
                }
            }

            return fileName;
        }

        /// <summary>
        /// Runs for each batch result during UpdateRepository. Only failures are recorded, as the
        /// instance id plus the error message, and these raise the error count that the update
        /// methods check afterwards.
        /// </summary>
        private void batchController_ExecutionResultAvailable(object sender, ExecutionResultAvailableEventArgs<IECInstance> args)
        {
            IECInstance item = args.Result.Item;

            if (!args.Result.IsSuccess)
            {
                m_commitErrorLogForm.AddErrorItem
                    (StringLocalizer.Instance.GetLocalizedString("Error returned for the instance") + " : " +
                      item.InstanceId.ToString() + " - " +
                      args.Result.Error.ErrorMessage);
            }
        }
    }
}
