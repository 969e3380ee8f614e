// Stand-in for the CAD platform framework's DesignSync WinForms controls (Bentley.DesignSync.Controls): the
// differencing control (a list of an object set's items with their status and accept state, the selected
// item's properties, and Accept / Reject / Preview / display-model buttons), the control joining it to a
// graphics view, and the commit-message dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Bentley.DesignSync.Differencing.ObjectSets;
using Bentley.DesignSync.Interfaces;
using Bentley.DesignSync.Interfaces.DifferencingControlInterfaces;
using Bentley.DgnNavigator;
using Bentley.EC.Persistence;
using Bentley.ECExchange.Differencing;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;

namespace Bentley.DesignSync.Controls
{
    /// <summary>Options of the graphics view's tool bar.</summary>
    public class ComponentViewToolBar
    {
        public bool DisplayStatusColors { get; set; }
        public bool SynchronizeSelection { get; set; }
    }

    public class DifferencingControl : UserControl
    {
        private readonly ListView m_items = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, HideSelection = false };
        private readonly ListView m_properties = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly TreeView m_propertyTree = new TreeView { Dock = DockStyle.Bottom, Height = 120 };
        private readonly Label m_statusBar = new Label { Dock = DockStyle.Bottom, Height = 18 };
        private readonly FlowLayoutPanel m_buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
        private IHostAppDifferencingControl m_host;
        private ISourceObjectSet m_set;
        private ObjectStatusCollection m_statuses = new ObjectStatusCollection();
        private bool m_filling;

        public DifferencingControl()
        {
            AcceptChangesButton = new Button { Text = "Accept", AutoSize = true };
            RejectChangesButton = new Button { Text = "Reject", AutoSize = true };
            PreviewChangesButton = new Button { Text = "Preview", AutoSize = true, Visible = false };
            NewModelButton = new Button { Text = "New Model", AutoSize = true, Visible = false };
            OldModelButton = new Button { Text = "Old Model", AutoSize = true, Visible = false };
            m_buttons.Controls.AddRange(new Control[] { RejectChangesButton, AcceptChangesButton, PreviewChangesButton, NewModelButton, OldModelButton });
            m_items.Columns.Add("Item", 200);
            m_items.Columns.Add("Class", 120);
            m_items.Columns.Add("Change", 80);
            m_properties.Columns.Add("Property", 140);
            m_properties.Columns.Add("New", 140);
            m_properties.Columns.Add("Old", 140);
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(m_items);
            split.Panel2.Controls.Add(m_properties);
            split.Panel2.Controls.Add(m_propertyTree);
            Controls.Add(split);
            Controls.Add(m_buttons);
            Controls.Add(m_statusBar);
            ComponentViewToolBar = new ComponentViewToolBar();
            m_items.ItemChecked += OnItemChecked;
            m_items.SelectedIndexChanged += delegate { ShowProperties(); };
            AcceptChangesButton.Click += delegate { ValidateSelections(); AcceptButtonClicked?.Invoke(m_set.CreateChangeSet(m_statuses), EventArgs.Empty); };
            RejectChangesButton.Click += delegate { RejectButtonClicked?.Invoke(); };
            PreviewChangesButton.Click += delegate { ValidateSelections(); PreviewButtonClicked?.Invoke(m_set.CreateChangeSet(m_statuses)); };
            NewModelButton.Click += delegate { DisplayModelButtonClicked?.Invoke(true); };
            OldModelButton.Click += delegate { DisplayModelButtonClicked?.Invoke(false); };
        }

        public Button AcceptChangesButton { get; private set; }
        public Button RejectChangesButton { get; private set; }
        public Button PreviewChangesButton { get; private set; }
        public Button NewModelButton { get; private set; }
        public Button OldModelButton { get; private set; }

        public bool FilterObjectGridDisplayByObjectType { get; set; }
        public bool ShowDeletedItems { get; set; } = true;
        public bool ShowChangeIconColumn { get; set; }
        public bool ShowChangeTextColumn { get; set; } = true;
        public bool ShowItemsInObjectGrid { get; set; } = true;
        public bool ShowRelationshipsInObjectGrid { get; set; } = true;
        public bool ShowPreviewButton { get { return PreviewChangesButton.Visible; } set { PreviewChangesButton.Visible = value; } }
        public string StatusBarText { get { return m_statusBar.Text; } set { m_statusBar.Text = value; } }
        public double ZoomFactor { get; set; } = 1.0;
        public ComponentViewToolBar ComponentViewToolBar { get; private set; }
        public IObjectStatusCollection ObjectStatusCollection { get { return m_statuses; } }
        public DifferencingControlDisplayMode DisplayMode { get; private set; }

        public event DifferencingAcceptClickedEventHandler AcceptButtonClicked;
        public event DifferencingRejectClickedEventHandler RejectButtonClicked;
        public event DifferencingPreviewClickedEventHandler PreviewButtonClicked;
        public event DifferencingDisplayModelClickedEventHandler DisplayModelButtonClicked;
        public event EventHandler<PropertyAcceptedStateValidatingEventArgs> PropertyAcceptStateValidating;
        public event EventHandler<ObjectAcceptedStateValidatingEventArgs> ObjectAcceptStateValidating;
        public event EventHandler<PropertyRowAddingEventArgs> PropertyRowAdding;

        /// <summary>Shows the object set's items, each with an accept state (accepted unless always rejected).</summary>
        public void InitializeControl(IHostAppDifferencingControl host, ISourceObjectSet set, DifferencingControlDisplayMode mode)
        {
            m_host = host;
            m_set = set;
            DisplayMode = mode;
            m_statuses = new ObjectStatusCollection();
            foreach (DiffStatus status in new[] { DiffStatus.Inserted, DiffStatus.Modified, DiffStatus.Deleted, DiffStatus.Ignored })
            {
                foreach (ECKey key in set.GetInstanceKeysWithStatus(status))
                    m_statuses.Add(set.CreateObjectStatusInstance(key));
                foreach (ECKey key in set.GetRelationshipKeysWithStatus(status))
                    m_statuses.Add(set.CreateObjectStatusInstance(key));
            }
            m_statuses.Changed += delegate { if (!m_filling) FillItems(); };
            bool review = mode == DifferencingControlDisplayMode.ReviewAccepted || mode == DifferencingControlDisplayMode.ReviewOriginal;
            AcceptChangesButton.Visible = !review;
            m_items.CheckBoxes = !review && host.AllowObjectsSelection();
            NewModelButton.Visible = OldModelButton.Visible = review;
            RejectChangesButton.Text = review ? "Close" : "Reject";
            FillItems();
        }

        /// <summary>The shown items: displayed (not filtered) statuses, without deleted items or relationships when those are hidden.</summary>
        public IList<IObjectStatus> DisplayedItems
        {
            get
            {
                List<IObjectStatus> shown = new List<IObjectStatus>();
                if (m_set == null) return shown;
                foreach (IObjectStatus s in m_statuses)
                {
                    IECInstance instance = m_set.GetInstance(s.ECKey);
                    if (instance == null || s.FilterDisplay) continue;
                    if (!ShowDeletedItems && m_set.GetStatus(s.ECKey) == DiffStatus.Deleted) continue;
                    if (instance is IECRelationshipInstance ? !ShowRelationshipsInObjectGrid : !ShowItemsInObjectGrid) continue;
                    shown.Add(s);
                }
                return shown;
            }
        }

        private void FillItems()
        {
            m_filling = true;
            m_items.BeginUpdate();
            m_items.Items.Clear();
            foreach (IObjectStatus s in DisplayedItems)
            {
                IECInstance instance = m_set.GetInstance(s.ECKey);
                string label = instance is IECRelationshipInstance rel
                    ? m_host.GetObjectLabel(rel.Source) + " - " + m_host.GetObjectLabel(rel.Target)
                    : m_host.GetObjectLabel(instance);
                ListViewItem item = new ListViewItem(new[] { label, instance.ClassDefinition.Name, ShowChangeTextColumn ? m_set.GetStatus(s.ECKey).ToString() : "" });
                item.Tag = s;
                item.Checked = s.AcceptedState == AcceptState.Accepted || s.AcceptedState == AcceptState.Coerced;
                item.ForeColor = s.IsReadOnly ? SystemColors.GrayText : SystemColors.WindowText;
                m_items.Items.Add(item);
            }
            m_items.EndUpdate();
            m_filling = false;
        }

        private void OnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (m_filling) return;
            IObjectStatus s = (IObjectStatus)e.Item.Tag;
            SetAcceptState(s.ECKey, e.Item.Checked ? AcceptState.Accepted : AcceptState.Rejected);
        }

        /// <summary>What a click on an item's check box does: validate with the host, set the state, re-validate.</summary>
        public void SetAcceptState(IECKey key, AcceptState state)
        {
            IObjectStatus s;
            if (!m_statuses.TryGetValue(key, out s) || s.IsReadOnly)
            {
                FillItems();
                return;
            }
            ObjectAcceptStateValidating?.Invoke(this, new ObjectAcceptedStateValidatingEventArgs(key, state));
            m_filling = true;
            s.SetAcceptedState(state, false);
            m_filling = false;
            ValidateSelections();
            FillItems();
        }

        private void ValidateSelections()
        {
            IList<IECInstance> invalid;
            m_filling = true;
            try
            {
                m_host.ValidateSelections(m_set, m_statuses, out invalid);
            }
            finally
            {
                m_filling = false;
            }
            StatusBarText = invalid != null && invalid.Count > 0 ? invalid.Count + " invalid selections" : StatusBarText;
        }

        private void ShowProperties()
        {
            m_properties.Items.Clear();
            m_propertyTree.Nodes.Clear();
            if (m_items.SelectedItems.Count == 0) return;
            IObjectStatus s = (IObjectStatus)m_items.SelectedItems[0].Tag;
            IECInstance instance = m_set.GetInstance(s.ECKey), old = m_set.GetTargetInstance(s.ECKey);
            IList<string> differing = m_set.GetDifferingProperties(s.ECKey);
            if (ComponentViewToolBar.SynchronizeSelection && m_host.GetComponentViewHandler() != null)
                m_host.GetComponentViewHandler().ShowInstances(new[] { instance });
            if (instance is IECRelationshipInstance rel)
            {
                foreach (IECInstance end in new[] { rel.Source, rel.Target })
                {
                    RelatedItemsAsPropertyRowAddingEventArgs args = new RelatedItemsAsPropertyRowAddingEventArgs(end.ClassDefinition.Name);
                    PropertyRowAdding?.Invoke(this, args);
                    m_properties.Items.Add(new ListViewItem(new[] { end.ClassDefinition.Name, m_host.GetObjectLabel(end), "" }) { ForeColor = args.SetReadOnly ? SystemColors.GrayText : SystemColors.WindowText });
                }
            }
            foreach (IECProperty p in instance.ClassDefinition)
            {
                PropertyRowAddingEventArgs args = new PropertyRowAddingEventArgs(p.Name);
                PropertyRowAdding?.Invoke(this, args);
                IECPropertyValue value = instance[p.Name];
                string oldText = old != null && old != instance ? m_host.GetPropertyObjectValue(old[p.Name]) : "";
                ListViewItem row = new ListViewItem(new[] { p.Name, m_host.GetPropertyObjectValue(value), oldText });
                if (differing.Contains(p.Name)) row.Font = new Font(m_properties.Font, FontStyle.Bold);
                m_properties.Items.Add(row);
                if (m_host.DisplayPropertyObjectInTreeView(value) && !value.IsNull)
                {
                    XmlDocument content = m_host.GetPropertyObjectTreeViewContent(value);
                    if (content != null && content.DocumentElement != null)
                        m_propertyTree.Nodes.Add(TreeNodeOf(content.DocumentElement));
                }
            }
        }

        private static TreeNode TreeNodeOf(XmlElement e)
        {
            string label = e.HasAttribute("displayLabel") ? e.GetAttribute("displayLabel") : e.Name;
            TreeNode node = new TreeNode(label);
            foreach (XmlNode n in e.ChildNodes)
            {
                if (n is XmlElement c) node.Nodes.Add(TreeNodeOf(c));
                else if (n is XmlText t) node.Text = label + ": " + t.Value;
            }
            return node;
        }
    }

    /// <summary>The differencing control beside a graphics view, with a splitter between them.</summary>
    public class DgnDifferencingNavigatorControl : UserControl
    {
        private DgnNavigatorControl m_navigator;

        public void Initialize()
        {
            DiffControl = new DifferencingControl { Dock = DockStyle.Fill };
            DifferencingNavigatorControlSplitter = new Splitter { Dock = DockStyle.Right };
            Controls.Add(DiffControl);
            Controls.Add(DifferencingNavigatorControlSplitter);
            NavigatorControl = new DgnNavigatorControl(false, true);
        }

        public DifferencingControl DiffControl { get; private set; }

        public Splitter DifferencingNavigatorControlSplitter { get; private set; }

        public DgnNavigatorControl NavigatorControl
        {
            get { return m_navigator; }
            set
            {
                if (m_navigator == value) return;
                if (m_navigator != null) Controls.Remove(m_navigator);
                m_navigator = value;
                if (value != null)
                {
                    value.Dock = DockStyle.Right;
                    value.Width = 200;
                    Controls.Add(value);
                }
            }
        }

        public bool VisibleDifferencingControl { get { return DiffControl.Visible; } set { DiffControl.Visible = value; } }

        public bool VisibleNavigatorControl
        {
            get { return m_navigator != null && m_navigator.Visible; }
            set { if (m_navigator != null) m_navigator.Visible = value; DifferencingNavigatorControlSplitter.Visible = value; }
        }
    }

    /// <summary>Asks for the message (required) and the major-change flag of a commit.</summary>
    public class CommitMessage : Form
    {
        private readonly TextBox m_message = new TextBox { Multiline = true, Dock = DockStyle.Fill };
        private readonly CheckBox m_major = new CheckBox { Text = "Major change", Dock = DockStyle.Bottom };
        private readonly Button m_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
        private readonly Button m_cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public CommitMessage()
        {
            Text = "Commit Message";
            ClientSize = new Size(360, 180);
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(m_cancel);
            buttons.Controls.Add(m_ok);
            Controls.Add(m_message);
            Controls.Add(m_major);
            Controls.Add(buttons);
            AcceptButton = m_ok;
            CancelButton = m_cancel;
            m_message.TextChanged += delegate { m_ok.Enabled = m_message.Text.Trim().Length > 0; };
        }

        public string CommitMessageText { get { return m_message.Text; } set { m_message.Text = value; } }

        public bool IsMajorChange { get { return m_major.Checked; } set { m_major.Checked = value; } }
    }
}
