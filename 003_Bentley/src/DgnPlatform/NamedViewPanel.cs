/*
 * Lists, on a tab page, the named views of the model attached to one viewport; selecting one by
 * user action applies it to that viewport and raises NamedViewApplied. Like ModelPanel, the panel
 * registers with native code as a view monitor, builds its tree when the viewport opens, drops it
 * on close and unregisters on disposal. When the tree is built, the viewport's default view, if
 * any, is inserted at the top. m_weCausedChange lets one view change notification pass without
 * clearing the selection.
 */
namespace Bentley.DgnPlatform
{
 public class NamedViewEventArgs : System.EventArgs
    {
    private unsafe NamedView* m_namedView;

    /// <summary>
    /// Carries the applied named view's native pointer to NamedViewApplied handlers.
    /// </summary>
    public unsafe NamedViewEventArgs (NamedView* namedView)
        {
        m_namedView = namedView;
        }
    }

internal partial class NamedViewTreeNode : UIPanelTreeNode
    {
    private unsafe NamedView*                  m_namedView;
    private NamedViewPanel                  m_panel;

    public unsafe NamedView* GetNamedViewP ()
        {
        return m_namedView;
        }

    public unsafe NamedViewTreeNode (System.Windows.Forms.ContextMenu contextMenu, NamedView* namedView, NamedViewPanel panel)
        : base (contextMenu, "NamedView")
        {
        m_namedView = namedView;
        m_panel     = panel;
        // The node's text is the view's name, copied from a native character pointer.
        Text        = new string (NativeMethods.namedView_getName (namedView));
        }

    /// <summary>
    /// Shows the named view in the panel's view.
    /// </summary>
    public unsafe void ApplyNamedView ()
        {
        // Applies to whatever viewport the panel holds at the time of the call.
        NativeMethods.namedView_apply (m_namedView, m_panel.Viewport);
        }
    }

public partial class NamedViewPanel : System.Windows.Forms.Panel, Bentley.UI.Controls.WinForms.ISubPanel, IDgnViewMonitor
{
    private System.Windows.Forms.TreeView               m_treeView;
    private System.Windows.Forms.ContextMenu            m_contextMenu;
    private unsafe IndexedViewport*                     m_viewport;
    private System.Windows.Forms.ImageList              m_imageList;

    private unsafe DefaultViews*                        m_defaultViews;
    private System.Collections.Generic.Dictionary <ulong, ulong>               m_clipIdMap;

    #region INTERNAL PROPERTIES
    /// <summary>
    /// The native default-view map is created on first use and cached for later calls.
    /// </summary>
    private unsafe DefaultViews* ViewMap
        {
        get
            {
            if (null == m_defaultViews)
                m_defaultViews = NativeMethods.defaultViews_new ();

            return m_defaultViews;
            } 
        }

    #endregion
    #region EVENT DELEGATES
    /// <summary>
    /// Wraps the pointer in event arguments and raises NamedViewApplied.
    /// </summary>
    protected unsafe void OnNamedViewApplied (object sender, NamedView* namedView) 
        {
        raise_NamedViewApplied (sender, new NamedViewEventArgs (namedView));
        }
    #endregion

    public unsafe NamedViewPanel ()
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
    
    private bool m_weCausedChange = false;
    public unsafe NamedViewPanel (IndexedViewport* viewport)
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
    // ISubPanel interface implementation
    public virtual string Name 
        {
        get { return "NamedViews"; }
        }

    public virtual string DisplayLabel
        {
        get { return Localization.GetLocalizedString ("Views"); }
        }

    public virtual int Priority
        {
        get { return 950; }
        }

    public virtual System.Windows.Forms.Panel Panel
        {
        get { return this; }
        }

    // IDgnViewMonitor interface implementation
    public virtual unsafe void OnViewChangeJournalled (Viewport* viewport, ViewChangeType changeType)
        {
        // Works on a local copy of the tree field for the rest of the call.
        System.Windows.Forms.TreeView  treeView    = m_treeView;

        // Notifications with no change type are ignored.
        if (null != treeView && ViewChangeType.None != changeType)
            {
            // A notification that arrives while the flag is set consumes it and keeps the
            // selection. Any other change clears the selection, because the view no longer matches
            // the highlighted named view.
            if (m_weCausedChange)
                m_weCausedChange = false;
            else
                treeView.SelectedNode = null;
            }
        }

    public virtual unsafe void OnViewOpen(Viewport* viewport)
        {
        // The same guard as ModelPanel: the tree is built only for this panel's non-null viewport,
        // and only once.
        if (null != viewport && viewport == m_viewport && null == m_treeView)
            {
            CreateTreeView (NativeMethods.dgnViewport_getAttachedModel (m_viewport));

            this.SuspendLayout();
            m_treeView.Size = this.Size;
            this.Controls.Add (m_treeView);
            // Index 0 puts the tree at the front of the panel's child controls.
            this.Controls.SetChildIndex (m_treeView, 0);
            this.ResumeLayout();

            // The default view is inserted only after the tree exists, since the insert needs
            // m_treeView.
            InitializeDefaultViewNode();
            }
        }

    public virtual unsafe void OnViewClose(Viewport* viewport)
        {
        if (viewport == m_viewport && null != m_treeView)
            {
            this.SuspendLayout();
            this.Controls.Remove (m_treeView);

            m_treeView  = null;
            this.ResumeLayout();
            }
        }

    #region PUBLIC methods
    // NamedViewPanel interface
    public unsafe IndexedViewport* Viewport
        {
        get { return m_viewport; }
        }

    public unsafe void SetViewport(IndexedViewport* viewport)
        {
        this.OnViewClose ((Viewport*) m_viewport);

        m_viewport = viewport;

        this.OnViewOpen ((Viewport*) m_viewport);
        }

    /// <summary>
    /// The default view goes above the model's named views. m_treeView must already exist.
    /// </summary>
    public unsafe void CreateDefaultViewTreeNode (NamedView* namedViewP)
        {
        NamedViewTreeNode   treeNode    = new NamedViewTreeNode (this.ContextMenu, namedViewP, this);
        m_treeView.Nodes.Insert (0, treeNode);

        // The flag stays set, so the next view change notification keeps the selection instead of
        // clearing it.
        m_weCausedChange = true;
        }

    #endregion

    /// <summary>
    /// Selections made in code arrive with an unknown action and are ignored, so the clear at
    /// OnViewChangeJournalled applies nothing.
    /// </summary>
    public unsafe void AfterSelect (object sender, System.Windows.Forms.TreeViewEventArgs eventArgs)
        {
        if (System.Windows.Forms.TreeViewAction.Unknown != eventArgs.Action)
            {
            // Set around applying, so a notification raised during the apply doesn't clear the new
            // selection.
            m_weCausedChange = true;

            NamedViewTreeNode   treeNode = eventArgs.Node as NamedViewTreeNode;
            if (null != treeNode)
                {
                treeNode.ApplyNamedView ();
                OnNamedViewApplied (this, treeNode.GetNamedViewP ());
                }

            m_weCausedChange = false;
            }
        }

    // methods
    public unsafe void InitializeComponent(IndexedViewport* viewport)
        {
        m_clipIdMap              = new System.Collections.Generic.Dictionary <ulong, ulong>();
        this.Dock                = System.Windows.Forms.DockStyle.Fill;

        NativeMethods.mdlDgnViewPanels_monitorView (this);

        SetViewport(viewport);
        }

    #region EVENTS
    // provide an event for external modules
    public event System.EventHandler<NamedViewEventArgs> NamedViewApplied;
    /// <summary>
    /// Copying the delegate to a local first means handlers removed between the check and the call
    /// can't leave a null to invoke.
    /// </summary>
    protected void raise_NamedViewApplied(object sender, NamedViewEventArgs args)
    {
        System.EventHandler<NamedViewEventArgs> handler = NamedViewApplied;
        if (null != handler) handler(sender, args);
    }
#endregion

   /// <summary>
   /// As in ModelPanel, monitoring stops only on explicit disposal, and the base disposal runs even
   /// if unregistering throws.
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

    /// <summary>
    /// Lists the model's named views.
    /// </summary>
    private unsafe void CreateTreeView (DgnModel* dgnModel)
        {
        m_treeView                  = new System.Windows.Forms.TreeView ();
        m_treeView.Dock             = System.Windows.Forms.DockStyle.Fill;
        // Keeps the applied view highlighted when the tree loses focus.
        m_treeView.HideSelection    = false;
        m_treeView.ImageList        = m_imageList;
        m_treeView.ContextMenu      = m_contextMenu;
        m_treeView.AfterSelect     += AfterSelect;

        // A null model gives an empty list; otherwise views are added in native order.
        int viewCount = null == dgnModel ? 0 : NativeMethods.dgnModel_getNamedViewCount (dgnModel);
        for (int iView = 0; iView < viewCount; ++iView)
            m_treeView.Nodes.Add (new NamedViewTreeNode (m_contextMenu, NativeMethods.dgnModel_getNamedView (dgnModel, iView), this));
        }

    /// <summary>
    /// Puts the view's default (saved standard) view first in the list.
    /// </summary>
    private unsafe void InitializeDefaultViewNode ()
        {
        // The first call here creates the native map through ViewMap.
        NamedView* defaultView = NativeMethods.defaultViews_getForViewport (ViewMap, m_viewport);
        if (null != defaultView)
            CreateDefaultViewTreeNode (defaultView);
        }
}
}
