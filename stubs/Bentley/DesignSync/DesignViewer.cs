// Stand-in for the CAD platform framework's DesignSync design viewer (Bentley.DesignSync.DesignViewer): the
// audit-trail control listing a repository's revisions and showing a revision's changes through the host's
// differencing dialog, and the view handler joining a differencing dialog to its graphics view.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Bentley.DesignSync.Interfaces;
using Bentley.ECObjects.Instance;
using Bentley.ECSystem.Repository;

namespace Bentley.DesignSync.DesignViewer
{
    /// <summary>What the audit trail needs of the host's differencing dialog.</summary>
    public interface IDifferencingDialog
    {
        void Initialize(IHostAppDifferencingControl host, DesignSyncConnection newRevisionConnection, DesignSyncConnection oldRevisionConnection,
            ISourceObjectSet sourceObjectSet, DifferencingControlDisplayMode displayMode, bool applicationUpdateMode);
        void ShowDifferencingDialog();
    }

    /// <summary>Lists the revisions of a repository; Show Changes shows the selected revision against the one before it.</summary>
    public class AuditTrailControl : UserControl
    {
        private readonly ListView m_revisions = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        private IHostAppAuditTrail m_auditHost;
        private IHostAppDifferencingControl m_diffHost;
        private IDifferencingDialog m_dialog;
        private DesignSyncConnection m_connection;
        private IList<TransactionLogEntry> m_log = new List<TransactionLogEntry>();

        public AuditTrailControl()
        {
            foreach (string c in new[] { "Revision", "Message", "Major", "User", "Time", "Changes" })
                m_revisions.Columns.Add(c, c == "Message" ? 260 : 90);
            ShowChangesButton = new Button { Text = "Show Changes", Dock = DockStyle.Bottom };
            ShowChangesButton.Click += delegate { if (m_revisions.SelectedIndices.Count > 0) ShowRevision(m_log[m_revisions.SelectedIndices[0]].Revision); };
            Controls.Add(m_revisions);
            Controls.Add(ShowChangesButton);
        }

        public Button ShowChangesButton { get; private set; }

        public void Initialize(IHostAppAuditTrail auditHost, IHostAppDifferencingControl differencingHost, IDifferencingDialog dialog, DesignSyncConnection connection)
        {
            m_auditHost = auditHost;
            m_diffHost = differencingHost;
            m_dialog = dialog;
            m_connection = connection;
        }

        public void DisplayChangeSetInfo(IList<TransactionLogEntry> log)
        {
            m_log = log ?? new List<TransactionLogEntry>();
        }

        public IList<TransactionLogEntry> Revisions { get { return m_log; } }

        public void RefreshControl()
        {
            m_revisions.Items.Clear();
            foreach (TransactionLogEntry e in m_log)
                m_revisions.Items.Add(new ListViewItem(new[] { e.Revision.ToString(), e.Message, e.IsMajorChange ? "Yes" : "", e.User, e.Time.ToLocalTime().ToString("g"), e.ChangeCount.ToString() }));
        }

        /// <summary>Shows the changes revision <paramref name="revision"/> made, with both revisions' models for display.</summary>
        public void ShowRevision(int revision)
        {
            ISourceObjectSet set = m_auditHost.GetSourceObjectSet(revision.ToString(), (revision - 1).ToString(), m_connection, m_diffHost);
            DesignSyncConnection newer = OpenRevision(revision), older = OpenRevision(revision - 1);
            try
            {
                m_dialog.Initialize(m_diffHost, newer, older, set, DifferencingControlDisplayMode.ReviewOriginal, false);
                m_dialog.ShowDifferencingDialog();
            }
            finally
            {
                DesignSyncHelper.Close(newer.Connection);
                DesignSyncHelper.Close(older.Connection);
            }
        }

        /// <summary>A read-only repository file (in the host's working directory) holding the state after a revision.</summary>
        private DesignSyncConnection OpenRevision(int revision)
        {
            RepositoryFile file = m_connection.Connection.File;
            string path = Path.Combine(m_connection.HostManager.GetWorkingDirectory(), Path.GetFileNameWithoutExtension(file.Path) + ".rev" + revision + ".dgn");
            RepositoryFile copy = RepositoryFile.Create(path, file.Schemas, file.MasterUnit);
            foreach (IECInstance i in m_connection.QueryRevision(revision, null))
                copy.Instances.Add((ECInstance)i);
            copy.Save();
            RepositoryConnection c = DesignSyncHelper.Open(m_connection.Connection.Session, m_connection.Connection.PluginId, path, new ConnectionInfo(RepositoryType.ReadOnlyAccess), true);
            return DesignSyncConnectionServiceFactory.CreateInstance(m_connection.HostManager, c);
        }
    }
}

namespace Bentley.DesignSync.DesignViewer.Support
{
    /// <summary>Shows instances chosen in a differencing dialog in that dialog's graphics view.</summary>
    public class ViewHandler : IComponentViewHandler
    {
        private readonly IDgnNavigatorControlAdapter m_adapter;

        public ViewHandler(IDgnNavigatorControlAdapter adapter) { m_adapter = adapter; }

        public void ShowInstances(IEnumerable<IECInstance> instances)
        {
            Bentley.DgnNavigator.DgnNavigatorControl view = m_adapter.GetDgnNavigatorControl();
            if (view != null)
                view.Highlight(instances);
        }
    }
}
