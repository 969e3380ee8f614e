/*
 * Hosts a composite control that pairs a differences grid with a design-file viewer, lets the user
 * accept or reject a change set, and hands the accepted set back through GetChangeSet once the
 * form has closed. The constructor builds the control and wires its events, and one of the
 * Initialize overloads then binds the host contract, connections and source object set, restoring
 * window size, location and splitter position from host settings that OnClosing writes back.
 * PreLoadObjectStatusAcceptState builds a tree of Filter objects keyed by sync key and grouped
 * under category nodes, then pushes each filter's accept state, display flag and read-only flag
 * into the grid's object-status collection. Later accept changes on Corridor, Alignment or
 * TerrainSurface instances cascade down that same tree. Preview copies the consensus design file
 * to the temp folder, applies the change set to the copy and opens it, saving and restoring the
 * viewer's view around the reload.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Bentley.Collections;
using Bentley.Windowing;
using Bentley.DgnNavigator;
using Bentley.DesignSync;
using Bentley.DesignSync.Controls;
using Bentley.DesignSync.Interfaces;
using Bentley.DesignSync.Interfaces.DifferencingControlInterfaces;
using Bentley.DesignSync.DesignViewer;
using Bentley.DesignSync.DesignViewer.Support;

using Bentley.EC.Persistence;
using Bentley.EC.Persistence.Operations;
using Bentley.ECObjects.Instance;
using Bentley.ECSystem.Operations;
using Bentley.ECSystem.Repository;
using Bentley.ECSystem.Querying;
using Bentley.ECSystem.Querying.Operations;

using Bentley.DesignSync.Differencing;
using Bentley.ECExchange.Differencing;
using Bentley.ECExchange;
using Bentley.ECObjects.Schema;

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// Represents a form display of the DifferencingNavigator.
    /// </summary>
    public class FormDifferencingNavigator : Form, IDgnNavigatorControlInteraction, IDgnNavigatorControlAdapter
    {
        /// <summary>
        /// Plugin identifier passed to DesignSyncHelper.Open when InitializePreviewDgn opens the
        /// temp preview copy of the design file.
        /// </summary>
        const string DGNECPLUGIN_ID = "Bentley.DgnECPlugin3";
        /// <summary>
        /// This key and the two below name the entries in the host application's Settings
        /// dictionary. The five-argument Initialize reads them and OnClosing writes them, so both
        /// sides must use the same strings for window size, location and splitter position to
        /// round-trip.
        /// </summary>
        const string FORMSIZE = "DifferencingNavigatorForm.Size";
        const string FORMLOCATION = "DifferencingNavigatorForm.Location";
        const string SPLITTERPOSITION = "DifferencingNavigatorForm.Splitter.SplitPosition";
        /// <summary>
        /// Composite control holding the differencing grid (DiffControl) and the design-file viewer
        /// (NavigatorControl). It is created in InitializeDifferencingNavigatorControl before
        /// InitializeComponent runs, and every other member reaches the grid and viewer through it.
        /// </summary>
        private Bentley.DesignSync.Controls.DgnDifferencingNavigatorControl DiffNavControl;
        /// <summary>
        /// Created together with m_previewDesignSyncConnection on the first preview and reused
        /// after that, so each later preview can roll back the previous preview's uncommitted
        /// changes.
        /// </summary>
        private DgnAdapter m_previewDgnAdapter;
        /// <summary>
        /// Opened lazily on the first preview against a temp copy of the design file, and closed in
        /// OnClosing when it exists.
        /// </summary>
        private DesignSyncConnection m_previewDesignSyncConnection; // Connection for preview purposes...
        /// <summary>
        /// Set by the five-argument Initialize. Its policy decides whether preview is offered and
        /// run, and its file is the source of the preview copy. The six-argument overload stores
        /// the old revision connection here.
        /// </summary>
        private DesignSyncConnection m_designSyncConnection;
        /// <summary>
        /// This field and the next are set only by the six-argument Initialize;
        /// DiffControl_DisplayModelButtonClicked opens the file behind one or the other.
        /// </summary>
        private DesignSyncConnection m_newRevisionConnection;
        private DesignSyncConnection m_oldRevisionConnection;
        /// <summary>
        /// Collects per-instance failure lines from BatchController_ExecutionResultAvailable; the
        /// preview shows it as a dialog whenever ErrorCount is above zero.
        /// </summary>
        private DesignSyncCommitErrorLog m_frmErrorDialog;
        /// <summary>
        /// Set by the accept button, set to null by the reject button, and returned by
        /// GetChangeSet; it stays null if the form is closed any other way.
        /// </summary>
        private ChangeSet m_acceptedChangeSet;
        /// <summary>
        /// Occurs when one or more instances are selected subsequent to clicking an item.
        /// </summary>
        public event EventHandler<InstancesSelectedEventArgs> InstancesSelected;
        /// <summary>
        /// Stored only by the five- and six-argument Initialize overloads. OnClosing checks it for
        /// null, so after the other overloads no window settings are saved.
        /// </summary>
        private IHostAppDifferencingControl m_hostApplicationDiffControl;
        /// <summary>
        /// In UpdateRepository mode this picks the title suffix, and when true it keeps the preview
        /// button hidden.
        /// </summary>
        private bool m_applicationUpdateMode;
        private ISourceObjectSet m_sourceObjectSet;
        /// <summary>
        /// Chooses SetTitle's suffix. It is assigned only by the five- and six-argument overloads,
        /// so the other overloads title the form with whatever mode was stored before.
        /// </summary>
        private DifferencingControlDisplayMode m_displayMode;
        /// <summary>
        /// Last path given to OpenDesignFile; LoadDgnInNavigatorControl reloads it into whichever
        /// viewer is attached.
        /// </summary>
        private string m_dgnPath;
        /// <summary>
        /// Reports each item's outcome through BatchController_ExecutionResultAvailable, which logs
        /// only failures.
        /// </summary>
        private BatchExecutionController<IECInstance> m_batchController;
        /// <summary>
        /// True only while a preview reload is in progress, so the pre-display handler restores the
        /// saved view instead of fitting the view to the file.
        /// </summary>
        private bool m_dncViewSaved;
        /// <summary>
        /// Set in the constructor and cleared by the first pre-display event, so the toolbar's
        /// status colours and selection sync are switched on once, at the first display.
        /// </summary>
        private bool m_initialDgnFileDisplay;
        /// <summary>
        /// Root of the filter tree built by PreLoadObjectStatusAcceptState. While it is null,
        /// because filtering is ignored or preload has not run, the accept-state cascade does
        /// nothing.
        /// </summary>
        private TreeNode mFilterTreeNode;
        private IContainer components;

        /// <summary>
        /// Setting TopMost briefly forces the form in front of other windows when it first appears.
        /// Resetting it afterwards lets the form behave as a normal window from then on.
        /// </summary>
        void FormDifferencingNavigator_Shown(object sender, EventArgs e)
        {
            TopMost = true;
            Focus();
            BringToFront();
            TopMost = false;
        }

        /// <summary>
        /// Initialize the differencing navigator control.
        /// </summary>
        public void InitializeDifferencingNavigatorControl()
        {
            // 
            // DiffNavControl
            // 
            DiffNavControl = new DgnDifferencingNavigatorControl();
            // The control is initialised before any property is set on it or on its DiffControl,
            // and the grid settings below only take effect on the initialised control.
            DiffNavControl.Initialize();
            this.DiffNavControl.AutoSize = true;
            this.DiffNavControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DiffNavControl.DiffControl.FilterObjectGridDisplayByObjectType = false;
            this.DiffNavControl.Location = new System.Drawing.Point(0, 0);
            this.DiffNavControl.Margin = new System.Windows.Forms.Padding(2);
            this.DiffNavControl.Name = "DiffNavControl";
            // Deleted items are listed unless Program.TurnOffDeleted is set.
            this.DiffNavControl.DiffControl.ShowDeletedItems = !Program.TurnOffDeleted;
            this.DiffNavControl.DiffControl.ShowChangeIconColumn = false;
            this.DiffNavControl.DiffControl.ShowChangeTextColumn = true;
            this.DiffNavControl.DiffControl.ShowItemsInObjectGrid = true;
            // Preview starts hidden. The five-argument Initialize may show it when the
            // connection's policy supports viewing revision data and the form is not in
            // application update mode.
            this.DiffNavControl.DiffControl.ShowPreviewButton = false;
            this.DiffNavControl.DiffControl.ShowRelationshipsInObjectGrid = true;
            this.DiffNavControl.Size = new System.Drawing.Size(608, 607);
            this.DiffNavControl.DiffControl.StatusBarText = "";
            this.DiffNavControl.DiffControl.ZoomFactor = 2.0;
            // Accept and reject both close the form. Preview applies the change set to a temp
            // copy, display-model opens the old or new revision file, object-accept validation
            // cascades through the filter tree, and related-item property rows are made read-only.
            this.DiffNavControl.DiffControl.AcceptButtonClicked += new DifferencingAcceptClickedEventHandler(DiffControl_AcceptButtonClicked);
            this.DiffNavControl.DiffControl.RejectButtonClicked += new DifferencingRejectClickedEventHandler(DiffControl_RejectButtonClicked);
            this.DiffNavControl.DiffControl.PreviewButtonClicked += new DifferencingPreviewClickedEventHandler(DiffControl_PreviewButtonClicked);
            this.DiffNavControl.DiffControl.DisplayModelButtonClicked += new DifferencingDisplayModelClickedEventHandler(DiffControl_DisplayModelButtonClicked);
            this.DiffNavControl.DiffControl.PropertyAcceptStateValidating += new EventHandler<PropertyAcceptedStateValidatingEventArgs>(DiffControl_PropertyAcceptStateValidating);
            this.DiffNavControl.DiffControl.ObjectAcceptStateValidating += new EventHandler<ObjectAcceptedStateValidatingEventArgs>(DiffControl_ObjectAcceptStateValidating);
            this.DiffNavControl.DiffControl.PropertyRowAdding += new EventHandler<PropertyRowAddingEventArgs>(DiffControl_PropertyRowAdding);
            // eo DiffNavControl
        }

        /// <summary>
        /// The form constructor.
        /// </summary>
        public FormDifferencingNavigator()
        {
            // The batch controller and error log are created first, so failures reported at any
            // later point have somewhere to go.
            m_batchController = new BatchExecutionController<IECInstance>(true);
            m_batchController.ExecutionResultAvailable +=
                new EventHandler<ExecutionResultAvailableEventArgs<IECInstance>>(BatchController_ExecutionResultAvailable);

            m_frmErrorDialog = new DesignSyncCommitErrorLog();

            // The composite control must exist before InitializeComponent and Controls.Add run,
            // because both the settings restore and OnClosing test
            // Controls.Contains(DiffNavControl).
            InitializeDifferencingNavigatorControl();

            InitializeComponent();

            Controls.Add(DiffNavControl);

            // Forwards the viewer's selections to this form's InstancesSelected event.
            DiffNavControl.NavigatorControl.InstancesSelected += new EventHandler<DgnNavigatorControl.InstancesSelectedEventArgs>(DgnNavigatorControl_InstancesSelected);
            // Runs after InitializeComponent so the localized title replaces the designer text;
            // m_displayMode still has its default value at this point.
            SetTitle();
            m_initialDgnFileDisplay = true;

            // allow us to doctor the message when we know we're saving view...
            if (null != DiffNavControl.NavigatorControl)
            {
                // Removing the handler before adding it keeps it from being attached twice to the
                // same viewer.
                DiffNavControl.NavigatorControl.PreGraphicsViewDisplay -=
                  new EventHandler<DgnNavigatorControl.PreGraphicsViewDisplayEventArgs>(DncPreviewGraphicsViewDisplay_Handler);
                DiffNavControl.NavigatorControl.PreGraphicsViewDisplay +=
                  new EventHandler<DgnNavigatorControl.PreGraphicsViewDisplayEventArgs>(DncPreviewGraphicsViewDisplay_Handler);
            }
            Shown += new EventHandler(FormDifferencingNavigator_Shown);
        }

        private void SetTitle()
        {
            // Builds the title from a localized base plus a suffix chosen by m_displayMode. For
            // example, UpdateRepository with m_applicationUpdateMode false gives the base, then "
            // - ", then the localized "Updating Consensus Repository"; any mode other than the
            // three listed keeps just the base.
            Text = StringLocalizer.Instance.GetLocalizedString("Civil Design Synchronization Navigator");  
            switch (m_displayMode) {
                case DifferencingControlDisplayMode.UpdateRepository:
                    if (m_applicationUpdateMode)
                        Text += " - " + StringLocalizer.Instance.GetLocalizedString("Updating Application");
                    else
                        Text += " - " + StringLocalizer.Instance.GetLocalizedString("Updating Consensus Repository");
                    break;
                case DifferencingControlDisplayMode.ReviewAccepted:
                    Text += " - " + StringLocalizer.Instance.GetLocalizedString("Review");
                    break;
                case DifferencingControlDisplayMode.ReviewOriginal:
                    Text += " - " + StringLocalizer.Instance.GetLocalizedString("Revision Data");
                    break;
                default:
                    break;
            }
        }

        private void BatchController_ExecutionResultAvailable(object sender, ExecutionResultAvailableEventArgs<IECInstance> e)
        {
            // Only failed results are logged, as the localized prefix followed by the class name,
            // the Name property, the instance id and the error message, separated by " - ". The
            // Name part is empty when the class defines no Name property.
            IECInstance instance = e.Result.Item;
            if (!e.Result.IsSuccess)
            {
                string instanceName = string.Empty;
                if (null != instance.ClassDefinition["Name"])
                    instanceName = instance["Name"].StringValue;
                m_frmErrorDialog.AddItem(StringLocalizer.Instance.GetLocalizedString("Error returned for the instance") + ": " +
                                            instance.ClassDefinition.Name + " - " + 
                                            instanceName + " - " + 
                                            instance.InstanceId.ToString() + " - " + 
                                            e.Result.Error.ErrorMessage);
            }
        }

        /// <summary>
        /// Initialize the differencing navigator.
        /// </summary>
        /// <param name="hostApp">Host Application Diffencig IContractToDifferencingControl.</param>
        /// <param name="sourceObjectSet">Source differencing InstanceSet.</param>
        /// <param name="displayMode">Specifies how to display the control.</param>
        public void Initialize(
            IHostAppDifferencingControl hostApp,
            ISourceObjectSet sourceObjectSet,
            DifferencingControlDisplayMode displayMode)
        {
            DiffNavControl.DiffControl.ShowPreviewButton = false; /* not supported, since we don't save off change set... */

            // This overload stores only the source set. It stores neither the host contract nor
            // the display mode, so closing saves no settings and the title uses the previously
            // stored mode.
            m_sourceObjectSet = sourceObjectSet;
            DiffNavControl.DiffControl.InitializeControl(hostApp, sourceObjectSet, displayMode);
            SetTitle();
        }

        /// <summary>
        /// Initialize the differencing navigator.
        /// </summary>
        /// <param name="hostAppDiffControl">Host Application Diffencig IContractToDifferencingControl.</param>
        /// <param name="consensusConnection">Consensus DesignSync connection.</param>
        /// <param name="sourceObjectSet">Source differencing InstanceSet.</param>
        /// <param name="displayMode">Specifies how to display the control.</param>
        /// <param name="applicationUpdateMode">Indicates if this is in ApplicationUpdate mode or ConsensusUpdate mode.</param>
        public void Initialize(
            IHostAppDifferencingControl hostAppDiffControl,
            DesignSyncConnection consensusConnection,
            ISourceObjectSet sourceObjectSet,
            DifferencingControlDisplayMode displayMode,
            bool applicationUpdateMode)
        {
            // Stores everything later handlers rely on: the host contract for saving settings on
            // close, the connection for policy checks and preview, and the mode and update flag
            // for the title and preview button.
            m_hostApplicationDiffControl = hostAppDiffControl;
            m_designSyncConnection = consensusConnection;
            m_applicationUpdateMode = applicationUpdateMode;
            m_sourceObjectSet = sourceObjectSet;
            m_displayMode = displayMode;

            // When Settings is null, or a key is missing, the form keeps its designer size and
            // default start position.
            if (null != hostAppDiffControl.Settings)
            {
                if (hostAppDiffControl.Settings.ContainsKey(FORMSIZE))
                {
                    this.Size = (System.Drawing.Size)hostAppDiffControl.Settings[FORMSIZE];
                }
                if (hostAppDiffControl.Settings.ContainsKey(FORMLOCATION))
                {
                    // StartPosition must be Manual before Location is assigned; otherwise Windows
                    // Forms positions the form itself and ignores the stored location.
                    this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                    this.Location = (System.Drawing.Point)hostAppDiffControl.Settings[FORMLOCATION];
                }
            }

            // Gives the host a view handler built around this form, which implements the navigator
            // interaction and adapter interfaces.
            hostAppDiffControl.SetComponentViewHandler(new Bentley.DesignSync.DesignViewer.Support.ViewHandler(this));

            DiffNavControl.VisibleDifferencingControl = true;
            DiffNavControl.VisibleNavigatorControl = true;

            // When the policy does not support viewing revision data, the preview button keeps its
            // current setting, which is hidden by default.
            if (m_designSyncConnection.GetPolicy().SupportsViewRevisionData.Supported)
            {
                if (!m_applicationUpdateMode)
                {
                    DiffNavControl.DiffControl.ShowPreviewButton = true;
                }
                else
                {
                    DiffNavControl.DiffControl.ShowPreviewButton = false;
                }
            }

            // The grid is bound only after the preview button's visibility has been decided.
            DiffNavControl.DiffControl.InitializeControl(
                m_hostApplicationDiffControl, m_sourceObjectSet, m_displayMode);


            // The stored splitter position is cast to int and applied only when the key is present
            // and the composite control has been added to the form, which the constructor does.
            if (this.Controls.Contains(DiffNavControl))
            {
                if ((null != m_hostApplicationDiffControl.Settings) && 
                    (m_hostApplicationDiffControl.Settings.ContainsKey(SPLITTERPOSITION)))
                    DiffNavControl.DifferencingNavigatorControlSplitter.SplitPosition = (int)m_hostApplicationDiffControl.Settings[SPLITTERPOSITION];
            }

            DiffNavControl.NavigatorControl.InstancesSelected += new EventHandler<DgnNavigatorControl.InstancesSelectedEventArgs>(DgnNavigatorControl_InstancesSelected);

            // load the old revision from the model.
            string oldModelRef = consensusConnection.Connection.RepositoryIdentifier.Location;
            // Only a location that is non-empty, ends in ".dgn" (case-sensitive) and exists on
            // disk is loaded into the viewer. A repository at "C:\proj\road.DGN" or a non-file
            // location leaves the viewer unchanged.
            if (!String.IsNullOrEmpty(oldModelRef) && oldModelRef.EndsWith(".dgn") && System.IO.File.Exists(oldModelRef))
            {
                DiffNavControl.NavigatorControl.DgnPath = oldModelRef;
            }

            SetTitle();
        }


        /// <summary>
        /// Initialize the differencing navigator.
        /// </summary>
        /// <param name="hostAppDiffControl">Host Application Diffencig IContractToDifferencingControl.</param>
        /// <param name="newRevisionConnection">New revision Consensus DesignSync connection.</param>
        /// <param name="oldRevisionConnection">Old revision Consensus DesignSync connection.</param>
        /// <param name="sourceObjectSet">Source differencing InstanceSet.</param>
        /// <param name="displayMode">Specifies how to display the control.</param>
        /// <param name="applicationUpdateMode">Indicates if this is in ApplicationUpdate mode or ConsensusUpdate mode.</param>
        public void Initialize(
            IHostAppDifferencingControl hostAppDiffControl,
            DesignSyncConnection newRevisionConnection,
            DesignSyncConnection oldRevisionConnection,
            ISourceObjectSet sourceObjectSet,
            DifferencingControlDisplayMode displayMode,
            bool applicationUpdateMode)
        {
            // The old revision connection is passed in as the consensus connection, so policy
            // checks, the preview copy and the file first loaded into the viewer all come from the
            // old revision.
            Initialize(hostAppDiffControl, oldRevisionConnection, sourceObjectSet, displayMode, applicationUpdateMode);
            m_newRevisionConnection = newRevisionConnection;
            m_oldRevisionConnection = oldRevisionConnection;
            SetTitle();
        }

        /// <summary>
        /// Initialize the differencing navigator
        /// </summary>
        /// <param name="hostApp">Host Application Differencing IContractToDifferencingControl.</param>
        /// <param name="cs">Change set in which the differences for the control are specified.</param>
        /// <param name="displayMode">Specifies how to display the control.</param>
        public void Initialize(
            IHostAppDifferencingControl hostApp, ChangeSet cs, DifferencingControlDisplayMode displayMode)
        {
            // The change set is wrapped in a source object set by the factory. The host contract
            // and mode are not stored, so neither settings saving nor the title use them.
            m_sourceObjectSet = DifferencingSourceServiceFactory.CreateInstance(cs);
            DiffNavControl.DiffControl.InitializeControl(hostApp, m_sourceObjectSet, displayMode);

            SetTitle();
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Form.Closing"/> event.
        /// </summary>
        /// <param name="e">A CancelEventArgs that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Persists size, location and splitter position so the next five-argument Initialize
            // can restore them; nothing is saved when the host contract or its Settings is null.
            if (null != m_hostApplicationDiffControl)
            {
                if (null != m_hostApplicationDiffControl.Settings)
                {
                    m_hostApplicationDiffControl.Settings[FORMSIZE] = this.Size;
                    m_hostApplicationDiffControl.Settings[FORMLOCATION] = this.Location;

                    if (this.Controls.Contains(DiffNavControl))
                    {
                        m_hostApplicationDiffControl.Settings[SPLITTERPOSITION] =
                            DiffNavControl.DifferencingNavigatorControlSplitter.SplitPosition;
                    }
                }
            }

            if (m_previewDesignSyncConnection != null) {
                // The preview connection exists only if a preview was run; it is closed here
                // before the base close logic runs.
                DesignSyncHelper.Close(m_previewDesignSyncConnection.Connection);
            }
            
            base.OnClosing(e);
        }

        /// <summary>
        /// Property-level accept changes pass through without any extra handling.
        /// </summary>
        void DiffControl_PropertyAcceptStateValidating(object sender, PropertyAcceptedStateValidatingEventArgs e)
        {
        }

        void DiffControl_ObjectAcceptStateValidating(object sender, ObjectAcceptedStateValidatingEventArgs e)
        {
            // Relationship instances end the handler early; only entity instances are passed on,
            // and of those only Corridor, Alignment and TerrainSurface cascade further.
            IECInstance instance = m_sourceObjectSet.GetInstance(e.ECKey);
            IECRelationshipInstance relInstance = instance as IECRelationshipInstance;
            if (null != relInstance)
                return;

            SetFilterAcceptState(instance, e.NewValue);
        }

        void DiffControl_PropertyRowAdding(object sender, PropertyRowAddingEventArgs e)
        {
            // Rows that present related items as properties are made read-only; all other property
            // rows are left as the grid creates them.
            if (e is RelatedItemsAsPropertyRowAddingEventArgs)
            {
                e.SetReadOnly = true;
            }
        }

        void SetFilterAcceptState(ISourceObjectSet sourceObjectSet, Filter filter)
        {
            IObjectStatus objStatus;
            // Finds the status entry for the filter's key, or creates one and adds it to the
            // grid's collection.
            if (!DiffNavControl.DiffControl.ObjectStatusCollection.TryGetValue(filter.ECKey, out objStatus))
            {
                objStatus = sourceObjectSet.CreateObjectStatusInstance(filter.ECKey);
                DiffNavControl.DiffControl.ObjectStatusCollection.Add(objStatus);
            }

            if (null != objStatus)
            {
                // The entry is made writable, given the filter's state, then set to the filter's
                // ReadOnly flag. The second argument to SetAcceptedState is true only when the new
                // state differs from the old one.
                objStatus.IsReadOnly = false;
                AcceptState oldState = objStatus.AcceptedState;
                objStatus.SetAcceptedState(filter.State, oldState != filter.State);
                objStatus.IsReadOnly = filter.ReadOnly;
            }
        }

        void SetFilterAcceptState(ISourceObjectSet sourceObjectSet, TreeNode node,
            AcceptState acceptedNewState)
        {
            (node.Tag as Filter).State = acceptedNewState;
            SetFilterAcceptState(sourceObjectSet, node.Tag as Filter);

            foreach (TreeNode childNode in node.Nodes)
            {
                SetFilterAcceptState(sourceObjectSet, childNode, acceptedNewState);
            }
        }

        void SetFilterAcceptState(IECInstance instance,
            AcceptState acceptedNewState)
        {
            // Without a filter tree there is nothing to cascade.
            if (null == mFilterTreeNode)
                return;

            // Class names here are compared case-sensitively, while BuildFilterCollectionTreeNode
            // compares case-insensitively. Each of the three branches finds the instance's node by
            // sync key anywhere in the tree and applies the state to its whole subtree.
            if (String.Compare(instance.ClassDefinition.Name, "Corridor") == 0)
            {
                ECKey key = GetSyncKey(instance);
                TreeNode corridorNode = FindNode(mFilterTreeNode, key);
                SetFilterAcceptState(m_sourceObjectSet, corridorNode, acceptedNewState);
            }
            else if (String.Compare(instance.ClassDefinition.Name, "Alignment") == 0)
            {
                ECKey key = GetSyncKey(instance);
                TreeNode corridorNode = FindNode(mFilterTreeNode, key);
                SetFilterAcceptState(m_sourceObjectSet, corridorNode, acceptedNewState);
            }
            else if (String.Compare(instance.ClassDefinition.Name, "TerrainSurface") == 0)
            {
                ECKey key = GetSyncKey(instance);
                TreeNode corridorNode = FindNode(mFilterTreeNode, key);
                SetFilterAcceptState(m_sourceObjectSet, corridorNode, acceptedNewState);
            }
        }

        internal void PreLoadObjectStatusAcceptState(ISourceObjectSet sourceObjectSet)
        {
            // When filtering is ignored the tree is dropped, which also turns off later
            // accept-state cascading.
            if (Program.IGNORE_FILTERING)
            {
                mFilterTreeNode = null;
                return;
            }
            // The tree must be built before SetFilterPreLoad runs, since that method walks
            // mFilterTreeNode.
            mFilterTreeNode = BuildFilterCollectionTreeNode(sourceObjectSet);
            SetFilterPreLoad(sourceObjectSet);
        }

        void SetFilterPreLoad(ISourceObjectSet sourceObjectSet, Filter filter)
        {
            IObjectStatus objStatus;
            // Same find-or-create as SetFilterAcceptState. Here AcceptedState is assigned directly
            // and FilterDisplay is also copied, unless Program.IGNORE_DISPLAYFILTER forces it to
            // false.
            if (!DiffNavControl.DiffControl.ObjectStatusCollection.TryGetValue(filter.ECKey, out objStatus))
            {
                objStatus = sourceObjectSet.CreateObjectStatusInstance(filter.ECKey);
                DiffNavControl.DiffControl.ObjectStatusCollection.Add(objStatus);
            }

            if (null != objStatus)
            {
                objStatus.IsReadOnly = false;
                objStatus.AcceptedState = filter.State;
                if (Program.IGNORE_DISPLAYFILTER)
                    objStatus.FilterDisplay = false; // override the set to true 
                else
                    objStatus.FilterDisplay = filter.FilterDisplay;
                objStatus.IsReadOnly = filter.ReadOnly;
            }
        }

        void SetFilterPreLoad(ISourceObjectSet sourceObjectSet, TreeNode node)
        {
            // Pushes this node's filter, then every descendant's, depth-first, each with the flags
            // it already carries.
            SetFilterPreLoad(sourceObjectSet, node.Tag as Filter);

            foreach (TreeNode childNode in node.Nodes)
            {
                SetFilterPreLoad(sourceObjectSet, childNode);
            }
        }

        void SetFilterPreLoad(ISourceObjectSet sourceObjectSet)
        {
            if (null == mFilterTreeNode)
                return;

            // Walks only the category children of the root, since the root's Tag is the instance
            // dictionary and not a Filter.
            foreach( TreeNode thirdLevelNode in mFilterTreeNode.Nodes)
            {

                // Each direct child of the Corridors, Alignments and TerrainSurfaces groups gets
                // FilterDisplay false, ReadOnly false and Accept. Its subtree is then pushed with
                // its own flags, such as the read-only NotApplicable children of alignments moved
                // under corridors.
                if (thirdLevelNode.Text == "Corridors")
                {
                    foreach (TreeNode fourthLevelNode in thirdLevelNode.Nodes)
                    {

                        (fourthLevelNode.Tag as Filter).FilterDisplay = false;
                        (fourthLevelNode.Tag as Filter).ReadOnly = false;
                        (fourthLevelNode.Tag as Filter).State = AcceptState.Accept;
                        SetFilterPreLoad(sourceObjectSet, fourthLevelNode);
                    }
                }
                if (thirdLevelNode.Text == "Alignments")
                {
                    foreach (TreeNode fourthLevelNode in thirdLevelNode.Nodes)
                    {

                        (fourthLevelNode.Tag as Filter).FilterDisplay = false;
                        (fourthLevelNode.Tag as Filter).ReadOnly = false;
                        (fourthLevelNode.Tag as Filter).State = AcceptState.Accept;
                        SetFilterPreLoad(sourceObjectSet, fourthLevelNode);
                    }
                }
                if (thirdLevelNode.Text == "TerrainSurfaces")
                {
                    foreach (TreeNode fourthLevelNode in thirdLevelNode.Nodes)
                    {

                        (fourthLevelNode.Tag as Filter).FilterDisplay = false;
                        (fourthLevelNode.Tag as Filter).ReadOnly = false;
                        (fourthLevelNode.Tag as Filter).State = AcceptState.Accept;
                        SetFilterPreLoad(sourceObjectSet, fourthLevelNode);
                    }
                    // The category names are distinct, so continue only skips the remaining
                    // checks.
                    continue;
                }

                // The old reposotories cannot be edited, and should be hidden.
                if (thirdLevelNode.Text == "SourceRepos")
                {
                    // SourceRepos entries get the FilterDisplay value that the comment above pairs
                    // with hiding, plus ReadOnly; their accept state is left as built.
                    foreach (TreeNode fourthLevelNode in thirdLevelNode.Nodes)
                    {
                        (fourthLevelNode.Tag as Filter).FilterDisplay = true;
                        (fourthLevelNode.Tag as Filter).ReadOnly = true;
                        SetFilterPreLoad(sourceObjectSet, fourthLevelNode);
                    }
                    continue;
                }

                // Relationship filters are pushed unchanged.
                if (thirdLevelNode.Text == "Relations")
                {
                    foreach (TreeNode fourthLevelNode in thirdLevelNode.Nodes)
                    {
                        SetFilterPreLoad(sourceObjectSet, fourthLevelNode);
                    }
                }
            }
        }

        TreeNode BuildFilterCollectionTreeNode(ISourceObjectSet sourceObjectSet)
        {
            // Both dictionaries are keyed by sync key, and AddItems keeps the first status seen,
            // so the call order sets precedence as Inserted, Deleted, Modified, Ignored. A key
            // listed as both Modified and Ignored gets a Modified filter.
            Dictionary<IECKey, Filter> instances = new Dictionary<IECKey, Filter>();
            IList<ECKey> insertedInstances = sourceObjectSet.GetInstanceKeysWithStatus(DiffStatus.Inserted);
            AddItems(instances, insertedInstances, DiffStatus.Inserted, sourceObjectSet);
            IList<ECKey> deletedInstances = sourceObjectSet.GetInstanceKeysWithStatus(DiffStatus.Deleted);
            AddItems(instances, deletedInstances, DiffStatus.Deleted, sourceObjectSet);
            IList<ECKey> modifiedInstances = sourceObjectSet.GetInstanceKeysWithStatus(DiffStatus.Modified);
            AddItems(instances, modifiedInstances, DiffStatus.Modified, sourceObjectSet);
            IList<ECKey> ignoredInstances = sourceObjectSet.GetInstanceKeysWithStatus(DiffStatus.Ignored);
            AddItems(instances, ignoredInstances, DiffStatus.Ignored, sourceObjectSet);

            Dictionary<IECKey, Filter> relationships = new Dictionary<IECKey, Filter>();
            IList<ECKey> insertedRelationships = sourceObjectSet.GetRelationshipKeysWithStatus(DiffStatus.Inserted);
            AddItems(relationships, insertedRelationships, DiffStatus.Inserted, sourceObjectSet);
            IList<ECKey> deletedRelationships = sourceObjectSet.GetRelationshipKeysWithStatus(DiffStatus.Deleted);
            AddItems(relationships, deletedRelationships, DiffStatus.Deleted, sourceObjectSet);
            IList<ECKey> modifiedRelationships = sourceObjectSet.GetRelationshipKeysWithStatus(DiffStatus.Modified);
            AddItems(relationships, modifiedRelationships, DiffStatus.Modified, sourceObjectSet);
            IList<ECKey> ignoredRelationships = sourceObjectSet.GetRelationshipKeysWithStatus(DiffStatus.Ignored);
            AddItems(relationships, ignoredRelationships, DiffStatus.Ignored, sourceObjectSet);

            // The root and category nodes carry no Filter in Tag, which is why FindNode checks the
            // Tag type before comparing keys.
            TreeNode rootNode = new TreeNode("RootNode");
            rootNode.Tag = instances;

            TreeNode corridorsNode = new TreeNode("Corridors"); rootNode.Nodes.Add(corridorsNode);
            TreeNode alignmentsNode = new TreeNode("Alignments"); rootNode.Nodes.Add(alignmentsNode);
            TreeNode tinNode = new TreeNode("TerrainSurfaces"); rootNode.Nodes.Add(tinNode);
            TreeNode sourceReposNode = new TreeNode("SourceRepos"); rootNode.Nodes.Add(sourceReposNode);

            TreeNode relationsNode = new TreeNode("Relations");
            relationsNode.Tag = relationships;
            rootNode.Nodes.Add(relationsNode);

            // Only Corridor, Alignment, TerrainSurface and SourceRepository instances
            // (case-insensitive) get a top-level node. Other instances enter the tree only as
            // targets of the preferred relationships below.
            foreach (ECKey key in instances.Keys)
            {
                IECInstance instance = instances[key].ECInstance;

                if (String.Compare(instance.ClassDefinition.Name, "Corridor", true) == 0)
                {
                    TreeNode childNode = new TreeNode(instance.ClassDefinition.Name);
                    childNode.Tag = instances[key];
                    corridorsNode.Nodes.Add(childNode);
                }
                else if (String.Compare(instance.ClassDefinition.Name, "Alignment", true) == 0)
                {
                    TreeNode childNode = new TreeNode(instance.ClassDefinition.Name);
                    childNode.Tag = instances[key];
                    alignmentsNode.Nodes.Add(childNode);
                }
                else if (String.Compare(instance.ClassDefinition.Name, @"TerrainSurface", true) == 0)
                {
                    TreeNode childNode = new TreeNode(instance.ClassDefinition.Name);
                    childNode.Tag = instances[key];
                    tinNode.Nodes.Add(childNode);
                }
                else if (String.Compare(instance.ClassDefinition.Name, @"SourceRepository", true) == 0)
                {
                    TreeNode childNode = new TreeNode(instance.ClassDefinition.Name);
                    childNode.Tag = instances[key];
                    sourceReposNode.Nodes.Add(childNode);
                }
            }

            // The Relations group gets one child per relationship key, whatever its status.
            foreach (ECKey key in relationships.Keys)
            {
                IECRelationshipInstance relInstance = (IECRelationshipInstance)relationships[key].ECInstance;
                TreeNode childNode = new TreeNode(relInstance.ClassDefinition.Name);
                childNode.Tag = relationships[key];
                relationsNode.Nodes.Add(childNode);
            }

            {
                // Relationship classes whose targets are nested under their source's node. A chain
                // such as Corridor_CorridorLine then CorridorLine_LinearEntity3d relies on the
                // parent link being handled before the child link's source is searched, because
                // FindNode only finds nodes already in the tree.
                Dictionary<string, List<ECKey>> preferredRelationshipSource = new Dictionary<string, List<ECKey>>();
                preferredRelationshipSource.Add(@"Corridor_CorridorLine", new List<ECKey>());
                preferredRelationshipSource.Add(@"Corridor_CorridorSurface", new List<ECKey>());
                preferredRelationshipSource.Add(@"CorridorLine_LinearEntity3d", new List<ECKey>());
                preferredRelationshipSource.Add(@"CorridorSurface_SurfaceRange", new List<ECKey>());
                preferredRelationshipSource.Add(@"SurfaceRange_SurfaceLine", new List<ECKey>());
                preferredRelationshipSource.Add(@"SurfaceLine_LinearEntity3d", new List<ECKey>());

                preferredRelationshipSource.Add(@"Alignment_BaseAlignment", new List<ECKey>());
                preferredRelationshipSource.Add(@"Alignment_LinearEntity3d_Active", new List<ECKey>());
                preferredRelationshipSource.Add(@"Alignment_Profile", new List<ECKey>());
                preferredRelationshipSource.Add(@"Alignment_Profile_Active", new List<ECKey>());
                preferredRelationshipSource.Add(@"Alignment_Stationing", new List<ECKey>());
                preferredRelationshipSource.Add(@"TerrainSurface_SurfaceRange", new List<ECKey>());

                preferredRelationshipSource.Add(@"Stationing_StationEquation", new List<ECKey>());

                // Relationships of classes not in this table are not nested.
                foreach (ECKey key in relationships.Keys)
                {
                    IECRelationshipInstance relInstance = (IECRelationshipInstance)sourceObjectSet.GetInstance(key);
                    if (preferredRelationshipSource.ContainsKey(relInstance.ClassDefinition.Name))
                        preferredRelationshipSource[relInstance.ClassDefinition.Name].Add(key);
                }

                foreach (KeyValuePair<string, List<ECKey>> p in preferredRelationshipSource)
                {
                    foreach (ECKey q in p.Value)
                    {
                        IECRelationshipInstance relationship = (IECRelationshipInstance)sourceObjectSet.GetInstance(q);
                        IECKey sourceKey = GetSyncKey((IECInstance)relationship.Source);
                        IECKey targetKey = GetSyncKey((IECInstance)relationship.Target);

                        // The source is searched for across the whole tree. The target's node is
                        // always new, so a target related from two sources appears twice, sharing
                        // one Filter object. A missing source shows a message box once for each
                        // such relationship.
                        TreeNode node = FindNode(rootNode, sourceKey);
                        if (null != node)
                        {
                            TreeNode childNode = new TreeNode(instances[targetKey].ECInstance.ClassDefinition.Name);
                            childNode.Tag = instances[targetKey];
                            // Profile, Stationing and StationEquation targets (case-sensitive) are
                            // forced to FilterDisplay false, editable and Accept.
                            if (String.Compare(childNode.Text, @"Profile") == 0 ||
                                String.Compare(childNode.Text, @"Stationing") == 0 ||
                                String.Compare(childNode.Text, @"StationEquation") == 0)
                            {
                                (childNode.Tag as Filter).FilterDisplay = false;
                                (childNode.Tag as Filter).ReadOnly = false;
                                (childNode.Tag as Filter).State = AcceptState.Accept;
                            }
                            node.Nodes.Add(childNode);
                        }
                        else
                        {
                            MessageBox.Show("Source Node not Found");
                        }
                    }

                }

                // special case
                foreach (ECKey s in preferredRelationshipSource["Alignment_LinearEntity3d_Active"])
                {
                    IECRelationshipInstance relationship = (IECRelationshipInstance)sourceObjectSet.GetInstance(s);
                    IECKey sourceKey = GetSyncKey((IECInstance)relationship.Source);
                    IECKey targetKey = GetSyncKey((IECInstance)relationship.Target);

                    TreeNode node = FindNode(rootNode, sourceKey);

                    // With no corridor nodes, every alignment stays where it is.
                    if (null != corridorsNode.Nodes && corridorsNode.Nodes.Count > 0)
                    {
                        foreach (TreeNode corridorNode in corridorsNode.Nodes)
                        {
                            TreeNode childNode = FindNode(corridorNode, targetKey);


                            if (null != childNode)
                            {
                                foreach (TreeNode childAlignmentNode in node.Nodes)
                                {
                                    (childAlignmentNode.Tag as Filter).FilterDisplay = true;
                                    (childAlignmentNode.Tag as Filter).ReadOnly = true;
                                    (childAlignmentNode.Tag as Filter).State = AcceptState.NotApplicable;

                                }
                                // Remove detaches the node before Add reattaches it, so an
                                // alignment found in several corridors ends up under the last one.
                                node.Remove();
                                corridorNode.Nodes.Add(node);
                            }
                        }
                    }
                }
            }
            return rootNode;
        }

        ECKey GetSyncKey(IECInstance instance)
        {
            // A null instance yields a null key; otherwise the key comes from Utility.GetSyncKey
            // with both flags set.
            if (null == instance)
                return null;
            return Utility.GetSyncKey(instance, true, true);
        }

        void AddItems(Dictionary<IECKey, Filter> allItems, IList<ECKey> items,
            DiffStatus diffStatus, ISourceObjectSet sourceObjectSet)
        {
            // Each key's instance is reduced to its sync key. A sync key already present is
            // skipped, so the first status recorded for an object wins.
            foreach (ECKey ecKey in items)
            {
                IECInstance instance = sourceObjectSet.GetInstance(ecKey);
                IECKey syncKey = GetSyncKey(instance);

                if (!allItems.ContainsKey(syncKey))
                    allItems.Add(syncKey, new Filter(ecKey, instance, diffStatus));
            }
        }

        TreeNode FindNode(TreeNode rootNode, IECKey syncKey)
        {
            // Depth-first, pre-order search that returns the first node whose Filter key matches
            // by ECKey.Compare, or null when none does.
            foreach (TreeNode childNode in rootNode.Nodes)
            {
                if (null != childNode.Tag && childNode.Tag is Filter &&
                    (childNode.Tag as Filter).ECKey.Compare(syncKey))
                {
                    return childNode;
                }

                TreeNode rNode = FindNode(childNode, syncKey);
                if (null != rNode)
                    return rNode;
            }

            return null;
        }

        /// <summary>
        /// Returns the Bentley.DgnNavigator.DgnNavigatorControl
        /// </summary>
        /// <returns></returns>
        public DgnNavigatorControl GetDgnNavigatorControl()
        {
            // Both branches return the same value, so the result is null exactly when no viewer is
            // attached.
            return (null == DiffNavControl.NavigatorControl) ? null : DiffNavControl.NavigatorControl;
        }

        /// <summary>
        /// Loads a dgn in Navigator Control
        /// </summary>
        /// <param name="control"></param>
        /// <param name="isShared"></param>
        internal void LoadDgnInNavigatorControl(DgnNavigatorControl control, bool isShared)
        {
            // The given viewer replaces the current one and is made visible. The remembered path
            // is loaded into it only when OpenDesignFile has stored one.
            DiffNavControl.NavigatorControl = control;
            DiffNavControl.VisibleNavigatorControl = true;
            //load the previosu DGN
            if (!String.IsNullOrEmpty(m_dgnPath))
            {
                DiffNavControl.NavigatorControl.DgnPath = m_dgnPath;
            }

        }

        /// <summary>
        /// Opens a design file in the navigator control.
        /// </summary>
        /// <param name="filePath"></param>
        public void OpenDesignFile(string filePath)
        {
            // The path is stored before loading, because LoadDgnInNavigatorControl reads it from
            // m_dgnPath. A viewer is created only when none is attached.
            m_dgnPath = filePath;
            if (null == DiffNavControl.NavigatorControl)
            {
                LoadDgnInNavigatorControl(CreateDgnNavigatorControlInstance(), false);
            }
            else
            {
                LoadDgnInNavigatorControl(DiffNavControl.NavigatorControl, false);
            }
            DiffNavControl.NavigatorControl.Refresh();
        }

        DgnNavigatorControl CreateDgnNavigatorControlInstance()
        {
            // Viewers created here get the pre-display handler too, so saved-view restoration
            // works on them as well.
            DgnNavigatorControl ctrl = new DgnNavigatorControl(false, true);
            ctrl.PreGraphicsViewDisplay +=
              new EventHandler<DgnNavigatorControl.PreGraphicsViewDisplayEventArgs>(DncPreviewGraphicsViewDisplay_Handler);
            return ctrl;
        }

        void DgnNavigatorControl_InstancesSelected(object sender, DgnNavigatorControl.InstancesSelectedEventArgs e)
        {
            // Re-raises the viewer's selection as this form's event, with the form as sender; it
            // does nothing when there are no subscribers.
            InstancesSelectedEventArgs args = new InstancesSelectedEventArgs((IEnumerable<IECInstance>)e.Instances);
            if (null != InstancesSelected)
            {
                InstancesSelected(this, args);
            }

        }

        /// <summary>
        /// Restores a saved view before the graphics view is displayed.
        /// </summary>
        public void DncPreviewGraphicsViewDisplay_Handler(object sender, EventArgs e)
        {
            // During a preview reload the view saved before the reload is restored, and the
            // automatic fit is cancelled so it does not override that view.
            if (m_dncViewSaved)
            {
                // restore the DNC view, but since we're still rendering, prevent it from doing a "fit" view.
                DiffNavControl.NavigatorControl.RestoreViewInfo();
                DgnNavigatorControl.PreGraphicsViewDisplayEventArgs previewArgs = e as DgnNavigatorControl.PreGraphicsViewDisplayEventArgs;
                if (null != previewArgs)
                    previewArgs.CancelFitView = true;
            }
            // Runs once, at the first display.
            if (m_initialDgnFileDisplay) {
                DiffNavControl.DiffControl.ComponentViewToolBar.DisplayStatusColors = true;
                DiffNavControl.DiffControl.ComponentViewToolBar.SynchronizeSelection = true;
                m_initialDgnFileDisplay = false;
            }
        }

        private void DiffControl_AcceptButtonClicked(ChangeSet changeSet, EventArgs e)
        {
            // The accepted set is stored before closing, so GetChangeSet returns it after the form
            // closes, and OnClosing still saves settings.
            m_acceptedChangeSet = changeSet;
            Close();
        }
        private void DiffControl_RejectButtonClicked()
        {
            // Rejecting clears any earlier accepted set, so GetChangeSet returns null.
            m_acceptedChangeSet = null;
            Close();
        }

        /// <summary>
        /// Returns the accepted change set.
        /// </summary>
        /// <returns></returns>
        public ChangeSet GetChangeSet()
        {
            return m_acceptedChangeSet;
        }

        private void DiffControl_PreviewButtonClicked(ChangeSet changeSet)
        {
            // Preview is a no-op when the consensus connection's policy does not support viewing
            // revision data.
            if (!m_designSyncConnection.GetPolicy().SupportsViewRevisionData.Supported)
            {
                return;
            }

            // The view is saved and the flag set so that the reload below keeps the user's current
            // view.
            DiffNavControl.NavigatorControl.SaveViewInfo();
            m_dncViewSaved = true;


            if (null == m_previewDesignSyncConnection)
            {
                m_previewDesignSyncConnection = InitializePreviewDgn();
                m_previewDgnAdapter = new DgnAdapter(m_previewDesignSyncConnection);
            }

            // Rolling back first makes each preview start from the unmodified copy rather than
            // stacking change sets.
            m_previewDgnAdapter.RollbackUncommittedChanges();

            if (null != changeSet)
            {
                // The change set is disposed once it has been applied to the preview repository,
                // so callers must not reuse it after a preview.
                using (changeSet)
                {
                    m_previewDesignSyncConnection.UpdateRepository(changeSet, String.Empty,
                        WriteModifiers.None);
                }
                // The error dialog is shown only when the log holds at least one entry.
                if (m_frmErrorDialog.ErrorCount() > 0)
                {
                    m_frmErrorDialog.ShowDialog();
                }
            }

            OpenIfConnectionToDgnFile(m_previewDesignSyncConnection);

            // The flag is cleared after the reload, so ordinary file loads fit the view as usual.
            m_dncViewSaved = false;
        }

        private void OpenIfConnectionToDgnFile(DesignSyncConnection connection)
        {
            // Uses the same test as the five-argument Initialize: a non-empty location ending in
            // ".dgn" that exists on disk; anything else does nothing.
            string location = connection.Connection.RepositoryIdentifier.Location;
            if (!String.IsNullOrEmpty(location) && location.EndsWith(".dgn") && System.IO.File.Exists(location))
            {
                OpenDesignFile(location);
            }
        }

        private DesignSyncConnection InitializePreviewDgn()
        {
            // The consensus file is copied into the temp folder under its own file name,
            // overwriting any earlier copy. For example, a consensus file "D:\proj\site.dgn"
            // becomes the temp path followed by "site.dgn".
            DgnAdapter conAdp = new DgnAdapter(m_designSyncConnection);
            string ddgnPath = conAdp.GetFileName();

            string previewDgnPath = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(ddgnPath);
            System.IO.File.Copy(ddgnPath, previewDgnPath, true);

            // The preview host manager reuses the consensus connection's instance comparer, hasher
            // and working directory. The copy is then opened read-write on the same session, so
            // change sets can be applied to it without touching the original file.
            HostManagerDesignSync prevSessionHostManager = new HostManagerDesignSync(m_designSyncConnection.HostManager.GetInstanceComparer(),
                                                                        m_designSyncConnection.HostManager.GetInstanceHasher(),
                                                                        m_designSyncConnection.HostManager.GetWorkingDirectory(),
                                                                        false, false);

            RepositoryConnection prevRepositoryConnection = DesignSyncHelper.Open
                                                    (m_designSyncConnection.Connection.Session,
                                                     DGNECPLUGIN_ID, previewDgnPath, new ConnectionInfo(RepositoryType.ReadWriteAccess), true);

            return DesignSyncConnectionServiceFactory.CreateInstance(prevSessionHostManager, prevRepositoryConnection);
        }

        private void DiffControl_DisplayModelButtonClicked(bool isNewModel)
        {
            // True opens the new revision's file and false the old one; both connections are set
            // only by the six-argument Initialize.
            if (isNewModel)
            {
                OpenIfConnectionToDgnFile(m_newRevisionConnection);
            }
            else
            {
                OpenIfConnectionToDgnFile(m_oldRevisionConnection);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The grid and viewer are disposed inside the same branch as the designer components,
            // before the base class disposes the form.
            if (disposing && (components != null))
            {
                components.Dispose();
                if (null != DiffNavControl.DiffControl)
                    DiffNavControl.DiffControl.Dispose();
                if (null != DiffNavControl.NavigatorControl)
                    DiffNavControl.NavigatorControl.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: font scaling, a 613 by 478 client area and the icon from
        /// resources. The Text set here is replaced by SetTitle in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormDifferencingNavigator));
            this.SuspendLayout();
            // 
            // FormDifferencingNavigator
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(613, 478);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormDifferencingNavigator";
            this.Text = "Design Sync Differencing";
            this.ResumeLayout(false);
        }
    }
}
