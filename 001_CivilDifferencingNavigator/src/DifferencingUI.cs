using Bentley.DesignSync;
using Bentley.DesignSync.DesignViewer;
using Bentley.DesignSync.Interfaces;
using Bentley.EC.Persistence;

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// The program's differencing dialog as the push, pull and audit trail use it: it initializes a
    /// FormDifferencingNavigator, shows it modally and keeps the change set it accepted (null when rejected).
    /// </summary>
    public class DifferencingUI : IDifferencingDialog
    {
        private FormDifferencingNavigator m_form;
        private ChangeSet m_changeSet;

        private FormDifferencingNavigator Form
        {
            get
            {
                if (null == m_form || m_form.IsDisposed)
                {
                    m_form = new FormDifferencingNavigator();
                }
                return m_form;
            }
        }

        public void Initialize(IHostAppDifferencingControl host, DesignSyncConnection consensusConnection, ISourceObjectSet sourceObjectSet,
                               DifferencingControlDisplayMode displayMode, bool applicationUpdateMode)
        {
            Form.Initialize(host, consensusConnection, sourceObjectSet, displayMode, applicationUpdateMode);
        }

        public void Initialize(IHostAppDifferencingControl host, DesignSyncConnection newRevisionConnection, DesignSyncConnection oldRevisionConnection,
                               ISourceObjectSet sourceObjectSet, DifferencingControlDisplayMode displayMode, bool applicationUpdateMode)
        {
            Form.Initialize(host, newRevisionConnection, oldRevisionConnection, sourceObjectSet, displayMode, applicationUpdateMode);
            Form.PreLoadObjectStatusAcceptState(sourceObjectSet);
        }

        internal void PreLoadObjectStatusAcceptState(ISourceObjectSet sourceObjectSet)
        {
            Form.PreLoadObjectStatusAcceptState(sourceObjectSet);
        }

        public void ShowDifferencingDialog()
        {
            FormDifferencingNavigator form = Form;
            form.ShowDialog();
            m_changeSet = form.GetChangeSet();
            form.Dispose();
        }

        public ChangeSet GetChangeSet()
        {
            return m_changeSet;
        }
    }
}
