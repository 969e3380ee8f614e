// Stand-in for the CAD platform framework's graphics view of a design file (Bentley.DgnNavigator). It is a
// plain panel that names the file it shows and the instances highlighted in it; it draws no graphics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Bentley.ECObjects.Instance;

namespace Bentley.DgnNavigator
{
    public class DgnNavigatorControl : Panel
    {
        private readonly Label m_label = new Label { Dock = DockStyle.Fill };
        private string m_dgnPath;
        private string m_savedView;

        public DgnNavigatorControl(bool showToolBar, bool showStatusBar)
        {
            Controls.Add(m_label);
        }

        public class InstancesSelectedEventArgs : EventArgs
        {
            public InstancesSelectedEventArgs(IEnumerable<IECInstance> instances) { Instances = instances; }

            public IEnumerable<IECInstance> Instances { get; private set; }
        }

        public class PreGraphicsViewDisplayEventArgs : EventArgs
        {
            public bool CancelFitView { get; set; }
        }

        public event EventHandler<InstancesSelectedEventArgs> InstancesSelected;
        public event EventHandler<PreGraphicsViewDisplayEventArgs> PreGraphicsViewDisplay;

        /// <summary>The file shown; setting it raises PreGraphicsViewDisplay and fits the view unless a handler cancels that.</summary>
        public string DgnPath
        {
            get { return m_dgnPath; }
            set
            {
                m_dgnPath = value;
                Display();
            }
        }

        public override void Refresh()
        {
            Display();
            base.Refresh();
        }

        private void Display()
        {
            if (string.IsNullOrEmpty(m_dgnPath)) return;
            PreGraphicsViewDisplayEventArgs args = new PreGraphicsViewDisplayEventArgs();
            PreGraphicsViewDisplay?.Invoke(this, args);
            m_label.Text = Path.GetFileName(m_dgnPath) + (args.CancelFitView && m_savedView != null ? " (" + m_savedView + ")" : " (fit)");
        }

        public void SaveViewInfo() { m_savedView = "saved view of " + Path.GetFileName(m_dgnPath); }

        public void RestoreViewInfo() { }

        /// <summary>Marks the instances as selected and tells InstancesSelected handlers.</summary>
        public void Highlight(IEnumerable<IECInstance> instances)
        {
            InstancesSelected?.Invoke(this, new InstancesSelectedEventArgs(instances));
        }
    }
}
