/*
 * Gives DesignSync the host's connection settings. These are a lazily created instance comparer,
 * no instance hasher, the system temp folder as working directory, and a fixed application name
 * for always-rejected entries. Transaction-log entries and commit messages are both required,
 * because the two backing flags start true and nothing here changes them.
 */
using Bentley.ECObjects.Schema;
using Bentley.DesignSync.Interfaces;

namespace CivilDifferencingNavigator
{
    public class HostManagerDSConnection : IHostAppDesignSyncConnection
    {
        public HostManagerDSConnection()
        {
        }

        public override Bentley.ECExchange.Differencing.InstanceComparer GetInstanceComparer()
        {
            // The comparer is created on first request and cached, so every later call returns the
            // same AppInstanceComparer.
            if (m_appInstanceComparer == null)
            {
                m_appInstanceComparer = new AppInstanceComparer();
            }

            return m_appInstanceComparer;
        }

        public override Bentley.ECExchange.Differencing.InstanceHasher GetInstanceHasher()
        {
            return null;
        }

        public override string GetWorkingDirectory()
        {
            // Path.GetTempPath gives the current user's temp folder, so the working location can
            // differ by account and machine.
            return System.IO.Path.GetTempPath();
        }

        public override string GetApplicationNameForAlwaysRejected()
        {
            return "CivilDifferencingNavigator";
        }

        public override bool CreateTransactionLogEntries
        {
            get
            {
                return m_createTransactionLogEntries;
            }
        }

        public override bool MandateCommitMessages
        {
            get
            {
                return m_mandateCommitMessages;
            }
        }

        /// <summary>
        /// Starts null and is filled only by GetInstanceComparer.
        /// </summary>
        AppInstanceComparer m_appInstanceComparer;
        bool m_createTransactionLogEntries = true;
        bool m_mandateCommitMessages = true;
    }
}
