// Stands in for the CAD platform's WinForms controls (Bentley.UI.Controls.WinForms) as far as the view panels (003)
// use them: the sub panel contract, the tab control that shows sub panels and the multi-select tree view. (The
// drawing helpers' namespace, Bentley.UI.Drawing, which 003 imports without naming its types, is in ../Markup/.)
using System.Collections.Generic;
using System.Windows.Forms;

namespace Bentley.UI.Controls.WinForms
{
    /// <summary>A panel shown as one tab page.</summary>
    public interface ISubPanel
    {
        string Name { get; }
        string DisplayLabel { get; }
        int Priority { get; }
        Panel Panel { get; }
    }

    /// <summary>A tab control that shows sub panels, highest priority first.</summary>
    public class TabControlEx : TabControl
    {
        public TabControlEx ()
        {
            Dock = DockStyle.Fill;
        }

        public void AddSubPanels (IList<ISubPanel> subPanels)
        {
            var ordered = new List<ISubPanel> (subPanels);
            ordered.Sort ((first, second) => second.Priority.CompareTo (first.Priority));
            foreach (ISubPanel subPanel in ordered)
            {
                var page = new TabPage (subPanel.DisplayLabel) { Name = subPanel.Name };
                subPanel.Panel.Dock = DockStyle.Fill;
                page.Controls.Add (subPanel.Panel);
                TabPages.Add (page);
            }
        }
    }

    /// <summary>A tree view where Ctrl+click adds nodes to the selection.</summary>
    public class MultiSelectTreeView : TreeView
    {
        private readonly List<TreeNode> m_selectedNodes = new List<TreeNode> ();

        public IList<TreeNode> SelectedNodes { get { return m_selectedNodes; } }

        protected override void OnAfterSelect (TreeViewEventArgs e)
        {
            if (0 == (ModifierKeys & Keys.Control))
                m_selectedNodes.Clear ();
            if (null != e.Node && !m_selectedNodes.Contains (e.Node))
                m_selectedNodes.Add (e.Node);
            base.OnAfterSelect (e);
        }
    }
}
