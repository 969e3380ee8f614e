// Stand-in for the CAD platform framework's DesignSync layer (Bentley.DesignSync): opening repositories,
// querying and writing instances, importing schemas, the design history (revisions) of a repository, the
// comparison of two instance sets, and the application settings store of the DesignSync dialogs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Bentley.DesignSync.Interfaces;
using Bentley.EC.Persistence;
using Bentley.ECExchange.Differencing;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.ECSystem.Operations;
using Bentley.ECSystem.Querying;
using Bentley.ECSystem.Repository;
using Bentley.ECSystem.Session;

namespace Bentley.DesignSync
{
    /// <summary>Called with a change set before it is written, to put its entries in an order the repository can take.</summary>
    public delegate void ChangeSetPreprocessor(ChangeSet changeSet);

    public static class DesignSyncHelper
    {
        public static RepositoryConnection Open(ECSession session, string pluginId, string fileName, ConnectionInfo info, bool openForDesignSync)
        {
            return RepositoryConnection.Open(session, pluginId, fileName, info);
        }

        public static void Close(RepositoryConnection connection)
        {
            if (connection != null)
                connection.Close();
        }

        /// <summary>Imports the schema unless the repository holds one of that name; true when imported.</summary>
        public static bool TryImport(IECSchema schema, RepositoryConnection connection)
        {
            connection.CheckWritable();
            RepositoryFile file = connection.File;
            if (file.Schemas.Exists(s => s.Name == schema.Name))
                return false;
            StringBuilder xml = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                schema.WriteXml(w);
            file.Schemas.Add(new Bentley.ECObjects.XML.ECSchemaXmlStreamReader(new MemoryStream(Encoding.UTF8.GetBytes(xml.ToString()))).Deserialize());
            file.Save();
            return true;
        }

        /// <summary>Copies of the repository's instances of the named schemas (a null name takes every schema).</summary>
        public static IList<IECInstance> QueryAll(RepositoryConnection connection, string[] schemaNames, object queryOptions)
        {
            if (!connection.IsOpen)
                throw new InvalidOperationException("The connection to " + connection.DisplayLabel + " is closed");
            return Copy(connection.File.Instances, new QuerySchemaFilter(schemaNames));
        }

        internal static IList<IECInstance> Copy(IEnumerable<ECInstance> instances, QuerySchemaFilter filter)
        {
            List<IECInstance> result = new List<IECInstance>();
            Dictionary<ECInstance, ECInstance> copies = new Dictionary<ECInstance, ECInstance>();
            List<ECRelationshipInstance> relationships = new List<ECRelationshipInstance>();
            foreach (ECInstance i in instances)
            {
                if (!filter.Accepts(i.ClassDefinition.Schema.Name) && !filter.Accepts(i.ClassDefinition.Schema.FullName))
                    continue;
                ECInstance copy = i.Clone();
                copies[i] = copy;
                result.Add(copy);
                if (i is ECRelationshipInstance) relationships.Add((ECRelationshipInstance)i);
            }
            foreach (ECRelationshipInstance r in relationships)
            {
                ECRelationshipInstance copy = (ECRelationshipInstance)copies[r];
                copy.Source = CopyOf(copies, (ECInstance)r.Source);
                copy.Target = CopyOf(copies, (ECInstance)r.Target);
            }
            return result;
        }

        private static ECInstance CopyOf(Dictionary<ECInstance, ECInstance> copies, ECInstance i)
        {
            ECInstance c;
            return copies.TryGetValue(i, out c) ? c : i.Clone();
        }

        /// <summary>Writes the change set into the repository without recording a revision.</summary>
        public static void UpdateRepository(RepositoryConnection connection, ChangeSet changeSet, string message, WriteModifiers modifiers,
            object a, object b, BatchExecutionController<IECInstance> batchController, object c, object d)
        {
            connection.CheckWritable();
            Apply(connection.File, changeSet, batchController);
            connection.File.Save();
        }

        /// <summary>
        /// Applies a change set, instances before relationships (and relationships before instances for deletion),
        /// reporting one result per entry. Returns the revision element listing what was written.
        /// </summary>
        internal static XmlElement Apply(RepositoryFile file, ChangeSet changeSet, BatchExecutionController<IECInstance> batch)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement revision = doc.CreateElement("Revision");
            doc.AppendChild(revision);
            foreach (ChangeSetEntry e in changeSet.Entries.OrderBy(Rank))
            {
                string error = null;
                try
                {
                    ApplyEntry(file, e, revision);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                if (batch != null)
                    batch.Report(e.Instance, error);
            }
            return revision;
        }

        private static void ApplyEntry(RepositoryFile file, ChangeSetEntry entry, XmlElement revision)
        {
            IECInstance source = entry.Instance;
            ECInstance existing = file.Find(source.InstanceId);
            if (entry.State == ChangeSetElementState.Deleted)
            {
                if (existing == null)
                    throw new InvalidOperationException("Instance " + source.InstanceId + " is not in the repository");
                foreach (ECInstance r in file.Instances.ToArray())
                    if (r is IECRelationshipInstance rel && (rel.Source == existing || rel.Target == existing))
                    {
                        file.Instances.Remove(r);
                        Record(revision, r, "Deleted");
                    }
                file.Instances.Remove(existing);
                Record(revision, existing, "Deleted");
                return;
            }
            IECClass ecClass = file.FindClass(source.ClassDefinition.Schema.Name, source.ClassDefinition.Name);
            if (ecClass == null)
                throw new InvalidOperationException("Class " + source.ClassDefinition.Name + " is not in the repository's schemas");
            if (entry.State == ChangeSetElementState.Created && existing != null)
                throw new InvalidOperationException("Instance " + source.InstanceId + " is already in the repository");
            if (entry.State == ChangeSetElementState.Modified && existing == null)
                throw new InvalidOperationException("Instance " + source.InstanceId + " is not in the repository");
            ECInstance stored = (ECInstance)ecClass.CreateInstance();
            stored.InstanceId = source.InstanceId;
            stored.CopyValuesFrom(source);
            if (stored is ECRelationshipInstance storedRel)
            {
                IECRelationshipInstance rel = (IECRelationshipInstance)source;
                storedRel.Source = file.Find(rel.Source.InstanceId);
                storedRel.Target = file.Find(rel.Target.InstanceId);
                if (storedRel.Source == null || storedRel.Target == null)
                    throw new InvalidOperationException("An end of relationship " + source.InstanceId + " is not in the repository");
            }
            if (existing == null)
                file.Instances.Add(stored);
            else
            {
                file.Instances[file.Instances.IndexOf(existing)] = stored;
                foreach (ECInstance r in file.Instances)
                    if (r is ECRelationshipInstance rr)
                    {
                        if (rr.Source == existing) rr.Source = stored;
                        if (rr.Target == existing) rr.Target = stored;
                    }
            }
            Record(revision, stored, entry.State == ChangeSetElementState.Created ? "Created" : "Modified");
        }

        /// <summary>Write order: instances, then relationships; deleted relationships, then deleted instances.</summary>
        internal static int Rank(ChangeSetEntry e)
        {
            bool rel = e.Instance is IECRelationshipInstance;
            if (e.State == ChangeSetElementState.Deleted) return rel ? 2 : 3;
            return rel ? 1 : 0;
        }

        internal static void Record(XmlElement revision, IECInstance instance, string state)
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                RepositoryFile.WriteInstance(w, instance, state);
            XmlDocument d = new XmlDocument();
            d.LoadXml(xml.ToString());
            revision.AppendChild(revision.OwnerDocument.ImportNode(d.DocumentElement, true));
        }
    }

    /// <summary>One revision of a repository's design history.</summary>
    public class TransactionLogEntry
    {
        public int Revision { get; internal set; }
        public string Message { get; internal set; }
        public bool IsMajorChange { get; internal set; }
        public DateTime Time { get; internal set; }
        public string User { get; internal set; }
        public int ChangeCount { get; internal set; }
    }

    public class PolicyItem
    {
        public PolicyItem(bool supported) { Supported = supported; }

        public bool Supported { get; private set; }
    }

    public class DesignSyncPolicy
    {
        public PolicyItem SupportsViewRevisionData { get; internal set; }
    }

    /// <summary>The keys a host rejected always, kept in the repository under the host's application name.</summary>
    public class AlwaysRejectedResults : IAlwaysRejectedResults
    {
        private readonly HashSet<string> m_keys;

        internal AlwaysRejectedResults(HashSet<string> keys) { m_keys = keys; }

        public bool Contains(IECKey key) { return key != null && m_keys.Contains(key.ToString()); }
    }

    /// <summary>A repository connection with design history and differencing, calling back its host.</summary>
    public class DesignSyncConnection
    {
        internal DesignSyncConnection(IHostAppDesignSyncConnection host, RepositoryConnection connection)
        {
            HostManager = host;
            Connection = connection;
        }

        public RepositoryConnection Connection { get; private set; }

        public IHostAppDesignSyncConnection HostManager { get; private set; }

        /// <summary>Starts the design history; the instances already there make revision 0.</summary>
        public void Initialize(string message)
        {
            Connection.CheckWritable();
            RepositoryFile file = Connection.File;
            if (file.HistoryStarted)
                throw new InvalidOperationException("The design history of " + Connection.DisplayLabel + " is already started");
            XmlDocument doc = new XmlDocument();
            XmlElement revision = doc.CreateElement("Revision");
            doc.AppendChild(revision);
            foreach (ECInstance i in file.Instances)
                DesignSyncHelper.Record(revision, i, "Created");
            file.HistoryStarted = true;
            AddRevision(revision, message, false);
            file.Save();
        }

        public IList<IECInstance> QueryAll(string[] schemaNames, object queryOptions)
        {
            return DesignSyncHelper.QueryAll(Connection, schemaNames, queryOptions);
        }

        /// <summary>Writes the change set and records it as a new revision (when the history is started and the host keeps a transaction log).</summary>
        public void UpdateRepository(ChangeSet changeSet, string message, WriteModifiers modifiers, object a = null, object b = null,
            BatchExecutionController<IECInstance> batchController = null, object c = null, object d = null, bool isMajorChange = false)
        {
            Connection.CheckWritable();
            RepositoryFile file = Connection.File;
            if (HostManager.MandateCommitMessages && string.IsNullOrEmpty(message))
                throw new ArgumentException("A commit message is required");
            XmlElement revision = DesignSyncHelper.Apply(file, changeSet, batchController);
            Bentley.DgnECPlugin.DgnECPluginHelper.OnInserted(Connection, changeSet);
            if (file.HistoryStarted && HostManager.CreateTransactionLogEntries)
                AddRevision(revision, message, isMajorChange);
            file.Save();
        }

        private void AddRevision(XmlElement revision, string message, bool isMajor)
        {
            RepositoryFile file = Connection.File;
            int number = file.Revisions.Count;
            DateTime time = DateTime.UtcNow;
            revision.SetAttribute("number", number.ToString(CultureInfo.InvariantCulture));
            revision.SetAttribute("message", message ?? "");
            revision.SetAttribute("major", isMajor ? "true" : "false");
            revision.SetAttribute("time", time.ToString("o", CultureInfo.InvariantCulture));
            revision.SetAttribute("user", Environment.UserName);
            file.Revisions.Add(new RepositoryRevision { Number = number, Message = message, IsMajor = isMajor, Time = time, User = Environment.UserName, Changes = revision });
        }

        public IList<TransactionLogEntry> GetAllTransactionLogInstances()
        {
            List<TransactionLogEntry> log = new List<TransactionLogEntry>();
            foreach (RepositoryRevision r in Connection.File.Revisions)
                log.Add(new TransactionLogEntry
                {
                    Revision = r.Number, Message = r.Message, IsMajorChange = r.IsMajor, Time = r.Time, User = r.User,
                    ChangeCount = r.Changes.ChildNodes.Count,
                });
            return log;
        }

        /// <summary>The instances of the named schemas as they were after revision <paramref name="revision"/>.</summary>
        public IList<IECInstance> QueryRevision(int revision, string[] schemaNames)
        {
            RepositoryFile file = Connection.File;
            List<ECInstance> state = new List<ECInstance>();
            foreach (RepositoryRevision r in file.Revisions)
            {
                if (r.Number > revision) break;
                foreach (XmlNode n in r.Changes.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e == null) continue;
                    string id = e.GetAttribute("id");
                    int at = state.FindIndex(i => i.InstanceId == id);
                    string change = e.GetAttribute("state");
                    if (change == "Deleted")
                    {
                        if (at >= 0) state.RemoveAt(at);
                        continue;
                    }
                    XmlDocument single = new XmlDocument();
                    XmlElement holder = single.CreateElement("Changes");
                    single.AppendChild(holder);
                    holder.AppendChild(single.ImportNode(e, true));
                    ECInstance read = file.ReadInstances(holder, x => state.Find(i => i.InstanceId == x))[0];
                    if (at >= 0) state[at] = read;
                    else state.Add(read);
                    foreach (ECInstance i in state)
                        if (i is ECRelationshipInstance rr && at >= 0)
                        {
                            if (rr.Source.InstanceId == id) rr.Source = read;
                            if (rr.Target.InstanceId == id) rr.Target = read;
                        }
                }
            }
            return DesignSyncHelper.Copy(state, new QuerySchemaFilter(schemaNames));
        }

        public IAlwaysRejectedResults GetAlwaysRejectedResults()
        {
            HashSet<string> keys;
            if (!Connection.File.AlwaysRejected.TryGetValue(HostManager.GetApplicationNameForAlwaysRejected() ?? "", out keys))
                keys = new HashSet<string>();
            return new AlwaysRejectedResults(keys);
        }

        /// <summary>Pairs the two lists by sync key and compares paired instances with the host's comparer.</summary>
        public ObjectSetComparer CompareModels(IList<IECInstance> source, IList<IECInstance> target)
        {
            return new ObjectSetComparer(source, target, HostManager.GetInstanceComparer());
        }

        /// <summary>A preprocessor that puts creations of instances before their relationships and deletions after.</summary>
        public object GetChangeSetPreprocessorCallback()
        {
            return new ChangeSetPreprocessor(OrderChangeSet);
        }

        private static void OrderChangeSet(ChangeSet changeSet)
        {
            List<ChangeSetEntry> entries = new List<ChangeSetEntry>(changeSet.Entries);
            entries.Sort((x, y) => DesignSyncHelper.Rank(x).CompareTo(DesignSyncHelper.Rank(y)));
            changeSet.Entries.Clear();
            foreach (ChangeSetEntry e in entries)
                changeSet.Entries.Add(e);
        }

        public DesignSyncPolicy GetPolicy()
        {
            return new DesignSyncPolicy { SupportsViewRevisionData = new PolicyItem(true) };
        }
    }

    public static class DesignSyncConnectionServiceFactory
    {
        public static DesignSyncConnection CreateInstance(IHostAppDesignSyncConnection host, RepositoryConnection connection)
        {
            if (connection == null)
                return null;
            return new DesignSyncConnection(host, connection);
        }
    }

    /// <summary>A host manager built from its parts, for connections the framework itself opens.</summary>
    public class HostManagerDesignSync : IHostAppDesignSyncConnection
    {
        private readonly InstanceComparer m_comparer;
        private readonly InstanceHasher m_hasher;
        private readonly string m_workingDirectory;
        private readonly bool m_createLog, m_mandateMessages;

        public HostManagerDesignSync(InstanceComparer comparer, InstanceHasher hasher, string workingDirectory, bool createTransactionLogEntries, bool mandateCommitMessages)
        {
            m_comparer = comparer;
            m_hasher = hasher;
            m_workingDirectory = workingDirectory;
            m_createLog = createTransactionLogEntries;
            m_mandateMessages = mandateCommitMessages;
        }

        public override InstanceComparer GetInstanceComparer() { return m_comparer; }
        public override InstanceHasher GetInstanceHasher() { return m_hasher; }
        public override string GetWorkingDirectory() { return m_workingDirectory; }
        public override string GetApplicationNameForAlwaysRejected() { return null; }
        public override bool CreateTransactionLogEntries { get { return m_createLog; } }
        public override bool MandateCommitMessages { get { return m_mandateMessages; } }
    }

    /// <summary>The file behind a DesignSync connection; changes written since it was made can be rolled back.</summary>
    public class DgnAdapter
    {
        private readonly DesignSyncConnection m_connection;
        private readonly byte[] m_original;

        public DgnAdapter(DesignSyncConnection connection)
        {
            m_connection = connection;
            m_original = File.ReadAllBytes(GetFileName());
        }

        public string GetFileName() { return m_connection.Connection.RepositoryIdentifier.Location; }

        public void RollbackUncommittedChanges()
        {
            File.WriteAllBytes(GetFileName(), m_original);
            m_connection.Connection.Reload();
        }
    }

    /// <summary>Named settings of the DesignSync dialogs (sizes, positions, options), kept as XML.</summary>
    public class ApplicationSettings : IApplicationSettings<string, object>
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public ApplicationSettings() { }

        public IImageService ImageService { get; set; }

        public bool ContainsKey(string key) { return m_values.ContainsKey(key); }

        public object this[string key]
        {
            get { return m_values[key]; }
            set { m_values[key] = value; }
        }

        /// <summary>Replaces every setting by those in the stream (as written by Serialize).</summary>
        public void ReplaceAll(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            Dictionary<string, object> read = new Dictionary<string, object>();
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null) continue;
                Type type = Type.GetType(e.GetAttribute("type"));
                if (type == null)
                    throw new XmlException("Unknown setting type " + e.GetAttribute("type"));
                read[e.GetAttribute("key")] = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(e.InnerText);
            }
            m_values.Clear();
            foreach (KeyValuePair<string, object> p in read)
                m_values.Add(p.Key, p.Value);
        }

        public void Serialize(Stream stream)
        {
            using (XmlWriter w = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
            {
                w.WriteStartElement("ApplicationSettings");
                foreach (KeyValuePair<string, object> p in m_values)
                {
                    if (p.Value == null) continue;
                    w.WriteStartElement("Setting");
                    w.WriteAttributeString("key", p.Key);
                    w.WriteAttributeString("type", p.Value.GetType().AssemblyQualifiedName);
                    w.WriteString(TypeDescriptor.GetConverter(p.Value.GetType()).ConvertToInvariantString(p.Value));
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }
    }
}

namespace Bentley.DesignSync.Support
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class SupportNamespace { }
}
