/*
 * Shows, on a tab page, the model attached to one viewport as a tree of references and levels
 * whose check boxes switch their display. The panel registers with native code as a view monitor
 * at the end of InitializeComponent and unregisters on disposal. OnViewOpen and OnViewClose build
 * and drop the tree, and SetViewport closes the old view before opening the new one. Reference
 * nodes fill their children only when expanded. HandleBeforeCheckEvent applies a click to one node
 * or, when the clicked node is selected, to the whole selection in depth order, while
 * m_weCausedChange suppresses the node refresh the resulting native notification would trigger.
 */
using Bentley.UI.Controls.WinForms;

namespace Bentley.DgnPlatform
{
 /// <summary>
 /// Left double clicks are answered here and never reach the base tree view, so they don't expand,
 /// collapse or toggle nodes.
 /// </summary>
 public class DoubleClickDisabledTreeView : Bentley.UI.Controls.WinForms.MultiSelectTreeView
    {
	protected override void WndProc(ref System.Windows.Forms.Message message)
	    {
	    const int WM_LBUTTONDBLCLK = 515;
	    if (WM_LBUTTONDBLCLK == message.Msg)
		message.Result = System.IntPtr.Zero;
	    else
		base.WndProc (ref message);
	    }
	
	    protected override System.Windows.Forms.CreateParams CreateParams
            {
            get
                {
                const int TVS_NOTOOLTIPS            = 0x80;

                System.Windows.Forms.CreateParams cp = base.CreateParams;

                // Clearing this style bit lets the tree view show node tooltips, such as the one a
                // grayed level node sets.
                cp.Style &= ~TVS_NOTOOLTIPS;

                return cp;
                }
            }
        }

    /// <summary>
    /// Sorts nodes by reference nesting depth. Reversed puts shallow nodes first: depths 0 and 2
    /// give 0-2 = -2, so depth 0 comes first; not reversed gives 2-0 = 2, so the deeper node comes
    /// first. Any pair that isn't two reference nodes compares as equal.
    /// </summary>
    internal class NodeDepthComparer : System.Collections.IComparer
        {
        private bool    m_reversed;

        public NodeDepthComparer (bool reversed)
            {
            m_reversed = reversed;
            }

        public virtual int Compare (object first, object second)
            {
            ModelRefTreeNode  firstRefNode    = first as ModelRefTreeNode;
            ModelRefTreeNode  secondRefNode   = second as ModelRefTreeNode;

            return (null != firstRefNode && null != secondRefNode) ? (m_reversed ? firstRefNode.NestDepth - secondRefNode.NestDepth : secondRefNode.NestDepth - firstRefNode.NestDepth) : 0;
            }
        }

    public partial class ModelPanel : System.Windows.Forms.TableLayoutPanel, ISubPanel, IDgnViewMonitor
        {
        private ModelComboBox                           m_modelComboBox;
        private DoubleClickDisabledTreeView             m_treeView;
        private System.Windows.Forms.ContextMenu        m_contextMenu;
        private unsafe IndexedViewport*                 m_viewport;
        private System.Windows.Forms.ImageList          m_imageList;
        /// <summary>
        /// True while a node or this panel is changing display itself, so the view change
        /// notification that change produces doesn't refresh the nodes.
        /// </summary>
        private bool                                    m_weCausedChange;

        public unsafe ModelPanel ()
            {
            bool constructorSucceeded = false;
            try
                {
                InitializeComponent (null);
                constructorSucceeded = true;
                }
            finally
                {
                if (!constructorSucceeded)
                    base.Dispose (true);
                }
            }

        public unsafe ModelPanel (IndexedViewport* viewport)
            {
            bool constructorSucceeded = false;
            try
                {
                InitializeComponent (viewport);
                constructorSucceeded = true;
                }
            finally
                {
                if (!constructorSucceeded)
                    base.Dispose (true);
                }
            }

        /// <summary>
        /// Monitoring is stopped only on explicit disposal, and the base disposal runs even if
        /// unregistering throws.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose (bool disposing)
            {
            if (!disposing)
                {
                base.Dispose (false);
                return;
                }

            try
                {
                NativeMethods.mdlDgnViewPanels_stopMonitoringView (this);
                }   finally {
                base.Dispose (true);
                }
            }


        // ISubPanel interface implementation
        public virtual string Name 
            {
            get { return "Model"; }
            }

        public virtual string DisplayLabel
            {
            get { return Localization.GetLocalizedString ("Models"); }
            }

        public virtual int Priority
            {
            get { return 1000; }
            }

        public virtual System.Windows.Forms.Panel Panel
            {
            get { return this; }
            }

        /// <summary>
        /// Write-only; nodes set it around their own native display calls.
        /// </summary>
        public bool WeCausedChange
            {
            set { m_weCausedChange = value; }
            }

        // IDgnViewMonitor interface implementation
        public virtual unsafe void OnViewChangeJournalled(Viewport* viewport, ViewChangeType changeType)
            {
            // Notifications for other viewports, or those arriving before the tree exists, are
            // ignored.
            if (viewport == m_viewport && null != m_treeView)
                {
                // A bit test on the change flags, so only level changes not made by this panel
                // refresh the checks.
                if (0 != (changeType & ViewChangeType.Level) && !m_weCausedChange)
                    {
                    // Only top-level nodes are visited here; a reference node's UpdateLevelState
                    // recurses into its own loaded children.
                    foreach (System.Windows.Forms.TreeNode node in m_treeView.Nodes)
                        {
                        LevelTreeNode   levelTreeNode   = node as LevelTreeNode;
                        
                        if (null != levelTreeNode)
                            levelTreeNode.UpdateState (viewport);

                        ModelRefTreeNode   refTreeNode   = node as ModelRefTreeNode;

                        if (null != refTreeNode)
                            refTreeNode.UpdateLevelState (viewport);
                        }   
                    }
                }
            }

        public virtual unsafe void OnViewOpen(Viewport* viewport)
            {
            // The tree is built once per open, so repeated open notifications while it exists
            // change nothing.
            if (null != viewport && viewport == m_viewport && null == m_treeView)
                {
                DgnModel*   dgnModel = NativeMethods.dgnViewport_getAttachedModel (m_viewport);

                CreateTreeView (dgnModel);

                m_modelComboBox.SetRootModel (dgnModel);

                this.SuspendLayout();
                m_treeView.Size = this.Size;
                Controls.Add (m_treeView);
                this.ResumeLayout();
                }
            }

        public virtual unsafe void OnViewClose(Viewport* viewport)
            {
            if (viewport == m_viewport && null != m_treeView)
                {
                this.SuspendLayout();
                Controls.Remove (m_treeView);

                // Clearing the field lets the next OnViewOpen build a fresh tree.
                m_treeView  = null;
                this.ResumeLayout();
                }
            }

        // ModelPanel interface
        public unsafe IndexedViewport* Viewport
            {
            get { return m_viewport; }
            }

        /// <summary>
        /// Closing with the old pointer drops the old tree, and opening with the new one builds a
        /// tree only if that pointer is non-null. A null viewport leaves just the combo box.
        /// </summary>
        public unsafe void SetViewport(IndexedViewport* viewport)
            {
            this.OnViewClose ((Viewport*) m_viewport);

            m_viewport = viewport;

            // The combo box loses its root here; OnViewOpen sets it again when the new viewport
            // opens.
            m_modelComboBox.SetRootModel (null);

            this.OnViewOpen ((Viewport*) m_viewport);
            }

        /// <summary>
        /// Populating before expansion replaces the placeholder child, so the expanded node shows
        /// real children.
        /// </summary>
        public void HandleBeforeExpandEvent (object sender, System.Windows.Forms.TreeViewCancelEventArgs eventArgs)
            {
            ModelRefTreeNode refNode = eventArgs.Node as ModelRefTreeNode;

            if (null != refNode)
                refNode.Populate ();
            }

        /// <summary>
        /// A linear search of the current selection for the clicked node.
        /// </summary>
        public bool SelectionIncludesCheckedNode (System.Windows.Forms.TreeNode checkedTreeNode)
            {
            foreach (System.Windows.Forms.TreeNode node in m_treeView.SelectedNodes)
                {
                if (checkedTreeNode == node)
                    return true;
                }

            return false;
            }

        /// <summary>
        /// Makes one pass over the sorted selection, acting either only on level nodes or only on
        /// the other panel nodes, as doLevels chooses. Nodes already in the new state are skipped.
        /// A node that refuses the change is skipped silently, unless it is the clicked node, in
        /// which case the event is cancelled so its box stays as it was. Returns whether any node
        /// changed.
        /// </summary>
        private bool OperateOnSelectedNodes (bool doLevels, bool newState, System.Windows.Forms.TreeNode[] sortedNodes, System.Windows.Forms.TreeViewCancelEventArgs eventArgs, UIPanelTreeNode checkedTreeNode)
            {
            UIPanelTreeNode refNode;
            bool            refChanged  = false;

            for (int iNode=0; iNode < sortedNodes.Length; iNode++)
                {
                System.Windows.Forms.TreeNode node = sortedNodes[iNode];
                if (null != (refNode = node as UIPanelTreeNode))
                    {
                    // Compares the two booleans as 0 or 1, so a node passes when its kind matches
                    // the pass.
                    if ((doLevels ? 1 : 0) == (null != refNode as LevelTreeNode ? 1 : 0))
                        {
                        if (newState != node.Checked)
                            {
                            if (!refNode.CanChangeDisplayState ())
                                {
                                if (refNode == checkedTreeNode)
                                    eventArgs.Cancel = true;
                                }
                            else
                                {
                                refNode.DoChangeDisplayState (true, newState);

                                // The clicked node's box is toggled by the tree itself once
                                // BeforeCheck isn't cancelled. Setting Checked on the others
                                // raises BeforeCheck with an unknown action, which
                                // HandleBeforeCheckEvent ignores.
                                if (refNode != checkedTreeNode)
                                    node.Checked = newState;

                                refChanged = true;
                                }
                            }
                        }
                    }
                }
            return refChanged;
            }

        public unsafe void HandleBeforeCheckEvent (object sender, System.Windows.Forms.TreeViewCancelEventArgs eventArgs)
            {
            // Checks set in code, such as the ones set in OperateOnSelectedNodes or
            // CreateTreeView, arrive with an unknown action and are ignored.
            if (System.Windows.Forms.TreeViewAction.Unknown == eventArgs.Action)
                return;

            UIPanelTreeNode     checkedTreeNode     = eventArgs.Node as UIPanelTreeNode;
            if (null != checkedTreeNode)
                {
                // BeforeCheck fires before the toggle, so the new state is the opposite of the
                // current one.
                bool                newState            = !checkedTreeNode.Checked;

                // A click on an unselected node changes only that node, and passes partOfSelection
                // as false.
                if (!SelectionIncludesCheckedNode (checkedTreeNode))
                    {
                    if (!checkedTreeNode.CanChangeDisplayState ())
                        {
                        eventArgs.Cancel = true;
                        return;
                        }

                    checkedTreeNode.DoChangeDisplayState (false, newState);

                    return;
                    }

                WeCausedChange = true;

                System.Windows.Forms.TreeNode[] sortedNodes  = new System.Windows.Forms.TreeNode[m_treeView.SelectedNodes.Count];
                m_treeView.SelectedNodes.CopyTo (sortedNodes, 0);
                // When turning display on, reversed is true, so shallow references come first;
                // when turning it off, the deepest come first.
                System.Array.Sort (sortedNodes, new NodeDepthComparer (newState));

                bool    refChanged;
                // Turning on handles references before levels, so SetChildLevelsActive makes their
                // levels changeable in the same click. Turning off handles levels while their
                // references are still displayed, and hides the references afterwards.
                if (newState)
                    {
                    OperateOnSelectedNodes (false, newState, sortedNodes, eventArgs, checkedTreeNode);

                    refChanged = OperateOnSelectedNodes (true, newState, sortedNodes, eventArgs, checkedTreeNode);
                    }
                else
                    {
                    refChanged = OperateOnSelectedNodes (true, newState, sortedNodes, eventArgs, checkedTreeNode);

                    OperateOnSelectedNodes (false, newState, sortedNodes, eventArgs, checkedTreeNode);
                    }

                // The viewport is invalidated only when the levels pass changed something.
                if (refChanged)
                    NativeMethods.dgnViewport_invalidViewport (NativeMethods.dgnViewport_getForViewportP (Viewport));
                    
                WeCausedChange = false;
                NativeMethods.dgnViewport_changeViewedModelsJournalEntry (this.Viewport, 500);
                }
            }


        /// <summary>
        /// The images of the tree's nodes, by kind.
        /// </summary>
        private System.Windows.Forms.ImageList Images
            {
            // Created empty on first use and shared by the combo box and every tree this panel
            // builds.
            get
                {
                if (null == m_imageList)
                    m_imageList = new System.Windows.Forms.ImageList ();
                return m_imageList;
                }
            }

        /// <summary>
        /// Shows the model as the root of a tree of its references and levels, with check boxes
        /// that switch their display.
        /// </summary>
        private unsafe void CreateTreeView (DgnModel* dgnModel)
            {
            m_treeView                  = new DoubleClickDisabledTreeView ();
            m_treeView.CheckBoxes       = true;
            m_treeView.Dock             = System.Windows.Forms.DockStyle.Fill;
            m_treeView.ImageList        = Images;
            m_treeView.ContextMenu      = m_contextMenu;
            m_treeView.BeforeCheck     += HandleBeforeCheckEvent;
            m_treeView.BeforeExpand    += HandleBeforeExpandEvent;

            if (null != dgnModel)
                {
                // Setting Checked in code raises BeforeCheck with an unknown action, which
                // HandleBeforeCheckEvent ignores.
                ModelRefTreeNode rootNode = new ModelRefTreeNode (m_contextMenu, (DgnModelRef*) dgnModel, "Model", this);
                rootNode.Checked = true;
                m_treeView.Nodes.Add (rootNode);
                // Expanding goes through HandleBeforeExpandEvent, which replaces the root's
                // placeholder with its references and levels.
                rootNode.Expand ();
                }
            }

        /// <summary>
        /// Lays the panel out as one full-width column and two rows: the combo box sits in the
        /// auto-sized top row, and the tree added later by OnViewOpen fills the other row.
        /// SetViewport runs while layout is suspended and builds the tree directly. Native
        /// monitoring is registered only after that.
        /// </summary>
        public unsafe void InitializeComponent(IndexedViewport* viewport)
            {
            m_weCausedChange            = false;

            this.Dock = System.Windows.Forms.DockStyle.Fill;

            ColumnCount     = 1;
            RowCount        = 2;

            ColumnStyles.Add (new System.Windows.Forms.ColumnStyle (System.Windows.Forms.SizeType.Percent, 100));

            RowStyles.Add (new System.Windows.Forms.RowStyle ());
            RowStyles.Add (new System.Windows.Forms.RowStyle (System.Windows.Forms.SizeType.Percent, 100));

            m_modelComboBox                 = new ModelComboBox (null, this, Images);

            this.SuspendLayout();

            Controls.Add (m_modelComboBox, 0, 0);

            SetViewport (viewport);

            this.ResumeLayout();

            NativeMethods.mdlDgnViewPanels_monitorView (this);
            }
        }
}
