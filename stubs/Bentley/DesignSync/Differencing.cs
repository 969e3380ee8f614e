// Stand-in for the CAD platform framework's DesignSync differencing services (Bentley.DesignSync.Differencing.*):
// the object set built from a comparison (or a change set), the accept state of each of its items, and the
// change set of the accepted items.
using System;
using System.Collections;
using System.Collections.Generic;
using Bentley.DesignSync.Interfaces;
using Bentley.EC.Persistence;
using Bentley.ECExchange.Differencing;
using Bentley.ECObjects.Instance;

namespace Bentley.DesignSync.Differencing
{
    using Bentley.DesignSync.Differencing.ObjectSets;

    public static class DifferencingSourceServiceFactory
    {
        public static ISourceObjectSet CreateInstance(ObjectSetComparer comparer)
        {
            return new SourceObjectSet(comparer, null);
        }

        public static ISourceObjectSet CreateInstance(ObjectSetComparer comparer, IAlwaysRejectedResults alwaysRejected)
        {
            return new SourceObjectSet(comparer, alwaysRejected);
        }

        /// <summary>The object set of a change set: its creations, modifications and deletions.</summary>
        public static ISourceObjectSet CreateInstance(ChangeSet changeSet)
        {
            return new SourceObjectSet(changeSet);
        }
    }
}

namespace Bentley.DesignSync.Differencing.Values
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class ValuesNamespace { }
}

namespace Bentley.DesignSync.Differencing.ObjectSets
{
    public class ObjectStatus : IObjectStatus
    {
        private AcceptState m_state;

        public ObjectStatus(IECKey key, AcceptState state) { ECKey = key; m_state = state; }

        public IECKey ECKey { get; private set; }
        public bool IsReadOnly { get; set; }
        public bool FilterDisplay { get; set; }

        public AcceptState AcceptedState
        {
            get { return m_state; }
            set { m_state = value; }
        }

        internal ObjectStatusCollection Owner { get; set; }

        public void SetAcceptedState(AcceptState state, bool notify)
        {
            if (IsReadOnly)
                return;
            m_state = state;
            if (notify && Owner != null)
                Owner.OnChanged(this);
        }
    }

    /// <summary>The accept states of an object set's items, in the order they were added.</summary>
    public class ObjectStatusCollection : IObjectStatusCollection
    {
        private readonly Dictionary<IECKey, IObjectStatus> m_byKey = new Dictionary<IECKey, IObjectStatus>();
        private readonly List<IObjectStatus> m_items = new List<IObjectStatus>();

        public event EventHandler Changed;

        public bool TryGetValue(IECKey key, out IObjectStatus status)
        {
            status = null;
            return key != null && m_byKey.TryGetValue(key, out status);
        }

        public void Add(IObjectStatus status)
        {
            m_byKey.Add(status.ECKey, status);
            m_items.Add(status);
            if (status is ObjectStatus s)
                s.Owner = this;
        }

        public int Count { get { return m_items.Count; } }

        internal void OnChanged(IObjectStatus status) { Changed?.Invoke(status, EventArgs.Empty); }

        public IEnumerator<IObjectStatus> GetEnumerator() { return m_items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// The items of a comparison of a new (source) side against an old (target) side, each with its status.
    /// The change set of accepted items turns the target into the source: inserted items are created
    /// (under new instance ids when SetGuidForNewInstanceIds), modified items get the source's values of
    /// their differing properties under the target's instance id, deleted items are deleted.
    /// </summary>
    public class SourceObjectSet : ISourceObjectSet
    {
        private readonly List<ObjectComparison> m_items = new List<ObjectComparison>();
        private readonly Dictionary<IECKey, ObjectComparison> m_byKey = new Dictionary<IECKey, ObjectComparison>();
        private readonly IAlwaysRejectedResults m_alwaysRejected;
        private readonly Dictionary<IECKey, DiffStatus> m_fixedStatus;

        public SourceObjectSet(ObjectSetComparer comparer, IAlwaysRejectedResults alwaysRejected)
        {
            m_alwaysRejected = alwaysRejected;
            foreach (ObjectComparison c in comparer.Items)
                AddItem(c);
        }

        public SourceObjectSet(ChangeSet changeSet)
        {
            m_fixedStatus = new Dictionary<IECKey, DiffStatus>();
            foreach (ChangeSetEntry e in changeSet.Entries)
            {
                ObjectComparison c = new ObjectComparison { Key = Utility.GetSyncKey(e.Instance, true, true) };
                if (e.State == ChangeSetElementState.Deleted) c.Target = e.Instance;
                else c.Source = e.Instance;
                if (m_byKey.ContainsKey(c.Key)) continue;
                AddItem(c);
                m_fixedStatus[c.Key] = e.State == ChangeSetElementState.Created ? DiffStatus.Inserted
                    : e.State == ChangeSetElementState.Deleted ? DiffStatus.Deleted : DiffStatus.Modified;
            }
        }

        private void AddItem(ObjectComparison c)
        {
            m_items.Add(c);
            m_byKey[c.Key] = c;
        }

        public ChangeSetPreprocessor ChangeSetPreprocessHandler { get; set; }
        public bool IgnoreNullValuesDefault { get; set; }
        public bool SetGuidForNewInstanceIds { get; set; }

        private ObjectComparison Item(IECKey key)
        {
            ObjectComparison c;
            return key != null && m_byKey.TryGetValue(key, out c) ? c : null;
        }

        public IECInstance GetInstance(IECKey key)
        {
            ObjectComparison c = Item(key);
            return c == null ? null : c.Source ?? c.Target;
        }

        public IECInstance GetTargetInstance(IECKey key)
        {
            ObjectComparison c = Item(key);
            return c == null ? null : c.Target;
        }

        public IList<string> GetDifferingProperties(IECKey key)
        {
            List<string> names = new List<string>();
            ObjectComparison c = Item(key);
            if (c != null)
                foreach (KeyValuePair<string, bool> d in c.Differences)
                    if (!(IgnoreNullValuesDefault && d.Value))
                        names.Add(d.Key);
            return names;
        }

        public DiffStatus GetStatus(IECKey key)
        {
            ObjectComparison c = Item(key);
            if (c == null)
                return DiffStatus.None;
            if (m_fixedStatus != null)
                return m_fixedStatus[c.Key];
            DiffStatus status = c.Target == null ? DiffStatus.Inserted
                : c.Source == null ? DiffStatus.Deleted
                : GetDifferingProperties(key).Count > 0 ? DiffStatus.Modified : DiffStatus.None;
            if (status != DiffStatus.None && m_alwaysRejected != null && m_alwaysRejected.Contains(c.Key))
                status = DiffStatus.Ignored;
            return status;
        }

        public IObjectStatus CreateObjectStatusInstance(IECKey key)
        {
            ObjectComparison c = Item(key);
            if (c == null)
                return null;
            return new ObjectStatus(c.Key, GetStatus(key) == DiffStatus.Ignored ? AcceptState.Rejected : AcceptState.Accepted);
        }

        public IList<ECKey> GetInstanceKeysWithStatus(DiffStatus status) { return Keys(status, false); }

        public IList<ECKey> GetRelationshipKeysWithStatus(DiffStatus status) { return Keys(status, true); }

        private IList<ECKey> Keys(DiffStatus status, bool relationships)
        {
            List<ECKey> keys = new List<ECKey>();
            foreach (ObjectComparison c in m_items)
                if ((GetInstance(c.Key) is IECRelationshipInstance) == relationships && GetStatus(c.Key) == status)
                    keys.Add(c.Key);
            return keys;
        }

        private static bool IsAccepted(IObjectStatusCollection statuses, IECKey key, DiffStatus status)
        {
            IObjectStatus s;
            if (statuses == null || !statuses.TryGetValue(key, out s))
                return status != DiffStatus.Ignored;
            return s.AcceptedState == AcceptState.Accepted || s.AcceptedState == AcceptState.Coerced;
        }

        /// <summary>The change set of the accepted items (items without a status count as accepted unless ignored).</summary>
        public ChangeSet CreateChangeSet(IObjectStatusCollection statuses)
        {
            ChangeSet changeSet = new ChangeSet(true);
            // Ids in the target of every item that is or will be there: relationships are written between them.
            Dictionary<IECKey, string> targetIds = new Dictionary<IECKey, string>();
            List<KeyValuePair<ObjectComparison, DiffStatus>> accepted = new List<KeyValuePair<ObjectComparison, DiffStatus>>();
            foreach (ObjectComparison c in m_items)
            {
                DiffStatus status = GetStatus(c.Key);
                if (c.Target != null)
                    targetIds[c.Key] = c.Target.InstanceId;
                if (status == DiffStatus.None || !IsAccepted(statuses, c.Key, status))
                    continue;
                accepted.Add(new KeyValuePair<ObjectComparison, DiffStatus>(c, status));
                if (status == DiffStatus.Inserted && m_fixedStatus == null)
                    targetIds[c.Key] = SetGuidForNewInstanceIds ? Guid.NewGuid().ToString() : c.Source.InstanceId;
            }
            foreach (KeyValuePair<ObjectComparison, DiffStatus> a in accepted)
            {
                ObjectComparison c = a.Key;
                if (m_fixedStatus != null)
                {
                    changeSet.Add(c.Source ?? c.Target, a.Value == DiffStatus.Inserted ? ChangeSetElementState.Created
                        : a.Value == DiffStatus.Deleted ? ChangeSetElementState.Deleted : ChangeSetElementState.Modified);
                    continue;
                }
                if (a.Value == DiffStatus.Deleted)
                {
                    changeSet.Add(c.Target, ChangeSetElementState.Deleted);
                    continue;
                }
                IECRelationshipInstance from = (c.Source ?? c.Target) as IECRelationshipInstance;
                // An inserted relationship is left out when an end is neither in the target nor accepted.
                if (from != null && a.Value == DiffStatus.Inserted && (LeftOut(targetIds, from.Source) || LeftOut(targetIds, from.Target)))
                    continue;
                ECInstance written;
                if (a.Value == DiffStatus.Modified)
                {
                    written = ((ECInstance)c.Target).Clone();
                    foreach (string name in GetDifferingProperties(c.Key))
                        written.CopyValueFrom(c.Source, name);
                }
                else
                    written = ((ECInstance)c.Source).Clone();
                written.InstanceId = targetIds[c.Key];
                if (written is ECRelationshipInstance rel)
                {
                    rel.Source = EndIn(targetIds, from.Source);
                    rel.Target = EndIn(targetIds, from.Target);
                }
                changeSet.Add(written, a.Value == DiffStatus.Inserted ? ChangeSetElementState.Created : ChangeSetElementState.Modified);
            }
            ChangeSetPreprocessHandler?.Invoke(changeSet);
            return changeSet;
        }

        private bool LeftOut(Dictionary<IECKey, string> targetIds, IECInstance end)
        {
            IECKey key = Utility.GetSyncKey(end, true, true);
            return Item(key) != null && !targetIds.ContainsKey(key);
        }

        private static IECInstance EndIn(Dictionary<IECKey, string> targetIds, IECInstance end)
        {
            ECInstance copy = ((ECInstance)end).Clone();
            string id;
            if (targetIds.TryGetValue(Utility.GetSyncKey(end, true, true), out id))
                copy.InstanceId = id;
            return copy;
        }
    }
}
