// Stand-in for the CAD platform framework's EC item browser (Bentley.EC.Controls): a form listing, per
// repository open in a session (limited by a provider filter), its instances grouped by class.
using System.Collections.Generic;
using System.Windows.Forms;
using Bentley.Collections;
using Bentley.ECObjects.Instance;
using Bentley.ECSystem;
using Bentley.ECSystem.Repository;
using Bentley.ECSystem.Session;

namespace Bentley.EC.Controls
{
    public class ECBrowserControl : TreeView
    {
        /// <summary>Fills the tree from the session's open repositories that the filter accepts.</summary>
        public void Populate(ECSession session, ProviderFilter filter)
        {
            BeginUpdate();
            Nodes.Clear();
            foreach (RepositoryConnection c in session.Connections)
            {
                if (filter != null && !filter.Accepts(c.PluginId))
                    continue;
                TreeNode repository = Nodes.Add(c.DisplayLabel);
                Dictionary<string, TreeNode> classes = new Dictionary<string, TreeNode>();
                foreach (ECInstance i in c.File.Instances)
                {
                    TreeNode classNode;
                    if (!classes.TryGetValue(i.ClassDefinition.Name, out classNode))
                        classes.Add(i.ClassDefinition.Name, classNode = repository.Nodes.Add(i.ClassDefinition.Name));
                    string name = null;
                    if (i.ClassDefinition["Name"] != null)
                        i["Name"].TryGetStringValue(out name);
                    classNode.Nodes.Add(string.IsNullOrEmpty(name) ? i.InstanceId : name + " (" + i.InstanceId + ")").Tag = i;
                }
                repository.Expand();
            }
            EndUpdate();
        }
    }

    public class ECBrowser : Form
    {
        private readonly ECSession m_session;
        private readonly ProviderFilter m_filter;

        public ECBrowser(ECSession session, IExtendedParameters parameters)
        {
            m_session = session;
            NamedValueAccessor<ProviderFilter, ProviderFilter>.TryGetFrom(parameters, out m_filter);
            Text = "Item Browser";
            ECBControl = new ECBrowserControl { Dock = DockStyle.Fill };
            Controls.Add(ECBControl);
            ECBControl.Populate(session, m_filter);
            VisibleChanged += delegate { if (Visible) ECBControl.Populate(m_session, m_filter); };
        }

        public ECBrowserControl ECBControl { get; private set; }
    }
}

namespace Bentley.EC.Controls.PropertyGrid
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class PropertyGridNamespace { }
}
