/*
 * Builds a tabbed explore panel for one viewport. The singleton factory keeps an ordered list of
 * sub-panel factories, and the first read of Instance registers the model factory and then the
 * named-view factory. CreatePanel asks each factory, in that order, for a sub-panel bound to the
 * same viewport and adds it to a new DgnViewExplorePanel. It then calls InitializeComponent, which
 * hands the collected sub-panels to a tab control, so sub-panels must be added before that call.
 */
namespace Bentley.DgnPlatform
{
 public class DgnViewExplorePanelFactory
    {
    private System.Collections.Generic.List<IDgnViewSubPanelFactory>    m_panelFactories;

    private DgnViewExplorePanelFactory ()
        {
        }

    private static DgnViewExplorePanelFactory s_instance;

    /// <summary>
    /// The first read creates the instance and registers both built-in factories; every later read
    /// returns that same object.
    /// </summary>
    public static DgnViewExplorePanelFactory Instance
        {
        get
            {
            if (null == s_instance)
                {
                s_instance = new DgnViewExplorePanelFactory();
                s_instance.AddSubPanelFactory (new ModelPanelFactory ());
                s_instance.AddSubPanelFactory (new NamedViewPanelFactory ());
                }

            return s_instance;                
            }
        }
    /// <summary>
    /// The list is created on first use and keeps the order of addition; duplicates are kept as
    /// they are.
    /// </summary>
    public void AddSubPanelFactory (IDgnViewSubPanelFactory subPanel)
        {
        if (null == m_panelFactories)
            m_panelFactories = new System.Collections.Generic.List<IDgnViewSubPanelFactory>();

        m_panelFactories.Add (subPanel);
        }

    public unsafe DgnViewExplorePanel CreatePanel (IndexedViewport* viewport)
        {
        DgnViewExplorePanel  panel       = new DgnViewExplorePanel (viewport);

        // An instance reached through Instance already holds two factories, so the list isn't null
        // here.
        foreach (IDgnViewSubPanelFactory factory in m_panelFactories)
            panel.AddSubPanel (factory.CreateSubPanel (viewport));

        panel.InitializeComponent ();
        return panel;
        }
}
public class DgnViewExplorePanel : System.Windows.Forms.Panel
    {
    private Bentley.UI.Controls.WinForms.TabControlEx   m_tabControlEx;
    private System.Collections.Generic.List<Bentley.UI.Controls.WinForms.ISubPanel>        m_subPanels;

    public unsafe DgnViewExplorePanel (IndexedViewport* viewport)
        {
        // If anything in the try throws, the finally disposes the base panel before the exception
        // leaves the constructor.
        bool constructorSucceeded = false;

        try
            {
            this.Dock = System.Windows.Forms.DockStyle.Fill;

            constructorSucceeded = true;
            }
        finally
            {
            if (!constructorSucceeded)
                base.Dispose (true);
            }
        }

[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
protected override void Dispose (bool disposing)
            {
            base.Dispose (disposing);
            }

    public void AddSubPanel (Bentley.UI.Controls.WinForms.ISubPanel subPanel)
        {
        if (null == m_subPanels)
            m_subPanels = new System.Collections.Generic.List<Bentley.UI.Controls.WinForms.ISubPanel>();

        m_subPanels.Add (subPanel);
        }

    /// <summary>
    /// The tab control gets only the sub-panels added so far; AddSubPanel calls after this never
    /// reach it.
    /// </summary>
    public void InitializeComponent ()
        {
        m_tabControlEx = new Bentley.UI.Controls.WinForms.TabControlEx();
        if (null != m_subPanels)
            m_tabControlEx.AddSubPanels (m_subPanels);

        this.SuspendLayout();

        this.Controls.Add (m_tabControlEx);

        this.ResumeLayout();
        }

    }
}
