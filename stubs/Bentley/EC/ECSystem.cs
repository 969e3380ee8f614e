// Stand-in for the CAD platform framework's EC system layer (Bentley.ECSystem.*): sessions, repository
// connections to repository files, provider filters and batch execution results.
using System;
using System.Collections.Generic;
using System.IO;
using Bentley.ECSystem.Repository;

namespace Bentley.ECSystem
{
    /// <summary>Limits a browser or query to the repositories opened through the named plug-ins (or all others when not inclusive).</summary>
    public class ProviderFilter
    {
        public ProviderFilter(bool inclusive, string[] pluginIds)
        {
            Inclusive = inclusive;
            PluginIds = pluginIds ?? new string[0];
        }

        public bool Inclusive { get; private set; }
        public string[] PluginIds { get; private set; }

        public bool Accepts(string pluginId)
        {
            return Array.IndexOf(PluginIds, pluginId) >= 0 == Inclusive;
        }
    }
}

namespace Bentley.ECSystem.Session
{
    /// <summary>A session: the repository connections opened in it.</summary>
    public class ECSession
    {
        internal readonly List<RepositoryConnection> m_connections = new List<RepositoryConnection>();

        public IList<RepositoryConnection> Connections { get { return m_connections.AsReadOnly(); } }

        public bool IsOpen { get; internal set; }
    }

    public static class SessionManager
    {
        public static ECSession CreateSession()
        {
            return new ECSession { IsOpen = true };
        }

        /// <summary>Closes the session and every connection still open in it.</summary>
        public static void CloseSession(ECSession session)
        {
            foreach (RepositoryConnection c in session.m_connections.ToArray())
                c.Close();
            session.IsOpen = false;
        }
    }
}

namespace Bentley.ECSystem.Repository
{
    using Bentley.ECSystem.Session;

    public enum RepositoryType
    {
        ReadWriteAccess = 0,
        ReadOnlyAccess = 1,
    }

    public class ConnectionInfo
    {
        public ConnectionInfo() : this(RepositoryType.ReadWriteAccess) { }

        public ConnectionInfo(RepositoryType type) { RepositoryType = type; }

        public RepositoryType RepositoryType { get; private set; }
    }

    public class RepositoryIdentifier
    {
        public RepositoryIdentifier(string location) { Location = location; }

        public string Location { get; private set; }
    }

    /// <summary>An open repository file in a session, opened through a named plug-in.</summary>
    public class RepositoryConnection : Bentley.Collections.IExtendedParametersHolder
    {
        internal RepositoryConnection(ECSession session, string pluginId, RepositoryFile file, ConnectionInfo info)
        {
            Session = session;
            PluginId = pluginId;
            File = file;
            ConnectionInfo = info ?? new ConnectionInfo();
            RepositoryIdentifier = new RepositoryIdentifier(file.Path);
            IsOpen = true;
            session.m_connections.Add(this);
            ExtendedParameters = Bentley.Collections.ExtendedParameters.Create();
            if (pluginId != null && pluginId.StartsWith("Bentley.DgnECPlugin", StringComparison.Ordinal))
                Bentley.DgnECPlugin.DgnRepositoryConnectionAccessor.SetIn(ExtendedParameters, new Bentley.DgnECPlugin.DgnRepositoryConnection(this));
        }

        public Bentley.Collections.IExtendedParameters ExtendedParameters { get; private set; }

        public ECSession Session { get; private set; }
        public string PluginId { get; private set; }
        public RepositoryFile File { get; private set; }

        /// <summary>Reads the file again, dropping what was changed in memory only.</summary>
        public void Reload()
        {
            File = RepositoryFile.Load(File.Path);
        }
        public ConnectionInfo ConnectionInfo { get; private set; }
        public RepositoryIdentifier RepositoryIdentifier { get; private set; }
        public bool IsOpen { get; private set; }

        public string DisplayLabel { get { return Path.GetFileNameWithoutExtension(RepositoryIdentifier.Location); } }

        public static RepositoryConnection Open(ECSession session, string pluginId, string path, ConnectionInfo info)
        {
            if (session == null || !session.IsOpen)
                throw new InvalidOperationException("The session is not open");
            return new RepositoryConnection(session, pluginId, RepositoryFile.Load(Path.GetFullPath(path)), info);
        }

        public void Close()
        {
            IsOpen = false;
            Session.m_connections.Remove(this);
        }

        public void CheckWritable()
        {
            if (!IsOpen)
                throw new InvalidOperationException("The connection to " + DisplayLabel + " is closed");
            if (ConnectionInfo.RepositoryType == RepositoryType.ReadOnlyAccess)
                throw new InvalidOperationException(DisplayLabel + " is open read-only");
        }
    }
}

namespace Bentley.ECSystem.Operations
{
    public class ExecutionError
    {
        public ExecutionError(string message) { ErrorMessage = message; }

        public string ErrorMessage { get; private set; }
    }

    public class ExecutionResult<T>
    {
        public ExecutionResult(T item, ExecutionError error) { Item = item; Error = error; }

        public T Item { get; private set; }
        public ExecutionError Error { get; private set; }
        public bool IsSuccess { get { return Error == null; } }
    }

    public class ExecutionResultAvailableEventArgs<T> : EventArgs
    {
        public ExecutionResultAvailableEventArgs(ExecutionResult<T> result) { Result = result; }

        public ExecutionResult<T> Result { get; private set; }
    }

    /// <summary>Receives one result per item of a batch write and raises ExecutionResultAvailable for each.</summary>
    public class BatchExecutionController<T>
    {
        /// <summary>
        /// stopOnError is ignored in this stub, so every item is reported even after a failure; the
        /// framework's controller, when the flag is set, stops the batch at the first error.
        /// </summary>
        public BatchExecutionController(bool stopOnError) { }

        public event EventHandler<ExecutionResultAvailableEventArgs<T>> ExecutionResultAvailable;

        public void Report(T item, string errorMessage)
        {
            ExecutionResultAvailable?.Invoke(this, new ExecutionResultAvailableEventArgs<T>(
                new ExecutionResult<T>(item, errorMessage == null ? null : new ExecutionError(errorMessage))));
        }
    }
}

namespace Bentley.ECSystem.Querying
{
    /// <summary>Names the schemas and classes a query reads; null schema names read every schema.</summary>
    internal class QuerySchemaFilter
    {
        public QuerySchemaFilter(string[] schemaNames) { SchemaNames = schemaNames; }

        public string[] SchemaNames { get; private set; }

        public bool Accepts(string schemaName)
        {
            if (SchemaNames == null) return true;
            foreach (string s in SchemaNames)
                if (s == null || string.Equals(s, schemaName, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }
    }
}

namespace Bentley.ECSystem.Querying.Operations
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class QueryOperationsNamespace { }
}
