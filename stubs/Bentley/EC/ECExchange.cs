// Stand-in for the CAD platform framework's EC persistence and exchange layers (Bentley.EC.Persistence,
// Bentley.ECExchange.*): change sets, instance keys, the property-by-property instance comparer and the
// comparison of two instance lists paired by their sync keys.
using System;
using System.Collections.Generic;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;

namespace Bentley.ECObjects.Instance
{
    public interface IECKey
    {
        bool Compare(IECKey other);
    }

    /// <summary>A key naming one instance across repositories (see Utility.GetSyncKey).</summary>
    public class ECKey : IECKey
    {
        public ECKey(string key) { Key = key; }

        public string Key { get; private set; }

        public bool Compare(IECKey other) { return other is ECKey k && k.Key == Key; }

        public override bool Equals(object obj) { return Compare(obj as IECKey); }

        public override int GetHashCode() { return Key.GetHashCode(); }

        public override string ToString() { return Key; }
    }
}

namespace Bentley.EC.Persistence
{
    public enum ChangeSetElementState
    {
        Created = 0,
        Insert = Created,
        Modified = 1,
        Deleted = 2,
    }

    [Flags]
    public enum WriteModifiers
    {
        None = 0,
    }

    public class ChangeSetEntry
    {
        public ChangeSetEntry(IECInstance instance, ChangeSetElementState state) { Instance = instance; State = state; }

        public IECInstance Instance { get; private set; }
        public ChangeSetElementState State { get; private set; }
    }

    /// <summary>Instances to create, modify (by instance id) or delete, in the order they were added.</summary>
    public class ChangeSet : IDisposable
    {
        private readonly List<ChangeSetEntry> m_entries = new List<ChangeSetEntry>();

        public ChangeSet(bool ownsInstances) { }

        public IList<ChangeSetEntry> Entries { get { return m_entries; } }

        public void Add(IECInstance instance, ChangeSetElementState state)
        {
            m_entries.Add(new ChangeSetEntry(instance, state));
        }

        public void Add(IEnumerable<IECInstance> instances, ChangeSetElementState state)
        {
            foreach (IECInstance i in instances)
                Add(i, state);
        }

        public int Count { get { return m_entries.Count; } }

        public void Dispose() { }
    }
}

namespace Bentley.EC.Persistence.Operations
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class PersistenceOperationsNamespace { }
}

namespace Bentley.ECExchange
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class ExchangeNamespace { }
}

namespace Bentley.ECExchange.Utils
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class ExchangeUtilsNamespace { }
}

namespace Bentley.ECExchange.Differencing
{
    /// <summary>Add, Delete and Modify are other names of Inserted, Deleted and Modified.</summary>
    public enum DiffStatus
    {
        None = 0,
        Inserted = 1,
        Add = Inserted,
        Deleted = 2,
        Delete = Deleted,
        Modified = 3,
        Modify = Modified,
        Ignored = 4,
    }

    public static class Utility
    {
        /// <summary>
        /// The key that pairs an instance with its counterpart in another repository: the class name and the
        /// instance's SyncId property when <paramref name="useSyncId"/> and the class has a non-empty one, else
        /// its instance id. A relationship's key is made of its class and the keys of its two ends.
        /// </summary>
        public static ECKey GetSyncKey(IECInstance instance, bool useSyncId, bool qualifyWithClass)
        {
            string prefix = qualifyWithClass ? instance.ClassDefinition.Name + ":" : "";
            if (instance is IECRelationshipInstance rel && rel.Source != null && rel.Target != null)
                return new ECKey(prefix + "(" + GetSyncKey(rel.Source, useSyncId, qualifyWithClass) + ")->(" + GetSyncKey(rel.Target, useSyncId, qualifyWithClass) + ")");
            string id = instance.InstanceId;
            if (useSyncId && instance.ClassDefinition["SyncId"] != null)
            {
                string syncId;
                if (instance["SyncId"].TryGetStringValue(out syncId) && !string.IsNullOrEmpty(syncId))
                    id = syncId;
            }
            return new ECKey(prefix + id);
        }
    }

    /// <summary>Decides whether two values of the same property are equal; hosts override Compare.</summary>
    public class InstanceComparer
    {
        /// <summary>
        /// Missing and null values are equal to each other; primitives compare by value, arrays element by
        /// element and structs member by member (both through this virtual Compare). Other objects (geometry)
        /// are equal only when they are the same object.
        /// </summary>
        public virtual bool Compare(IECPropertyValue sourceValue, IECPropertyValue targetValue)
        {
            bool sourceNull = sourceValue == null || sourceValue.IsNull;
            bool targetNull = targetValue == null || targetValue.IsNull;
            if (sourceNull || targetNull)
                return sourceNull == targetNull;
            if (sourceValue is IECArrayValue a && targetValue is IECArrayValue b)
            {
                if (a.Count != b.Count) return false;
                for (int i = 0; i < a.Count; i++)
                    if (!Compare(a[i], b[i])) return false;
                return true;
            }
            if (sourceValue is IECStructValue s && targetValue is IECStructValue t)
            {
                foreach (IECProperty p in s.ClassDefinition)
                    if (!Compare(s[p.Name], t[p.Name])) return false;
                return true;
            }
            object x = sourceValue.NativeValue, y = targetValue.NativeValue;
            if (x is string || x is ValueType)
                return Equals(x, y);
            return ReferenceEquals(x, y);
        }
    }

    /// <summary>Gives a hash of an instance's values; none of the stand-in's comparisons needs one.</summary>
    public class InstanceHasher
    {
    }

    /// <summary>One paired (or unpaired) instance: its key, both sides and the properties that differ.</summary>
    public class ObjectComparison
    {
        public ECKey Key;
        public IECInstance Source;
        public IECInstance Target;
        /// <summary>Names of the differing properties, each with whether the source side is null there.</summary>
        public List<KeyValuePair<string, bool>> Differences = new List<KeyValuePair<string, bool>>();
    }

    /// <summary>
    /// The comparison of a source and a target instance list, paired by sync key: instances only in the source
    /// are to be inserted into the target, those only in the target deleted, paired ones modified where a
    /// property differs according to the comparer.
    /// </summary>
    public class ObjectSetComparer
    {
        private readonly List<ObjectComparison> m_items = new List<ObjectComparison>();

        public ObjectSetComparer(IList<IECInstance> source, IList<IECInstance> target, InstanceComparer comparer)
        {
            comparer = comparer ?? new InstanceComparer();
            Dictionary<ECKey, ObjectComparison> byKey = new Dictionary<ECKey, ObjectComparison>();
            foreach (IECInstance s in source)
            {
                ObjectComparison c = new ObjectComparison { Key = Utility.GetSyncKey(s, true, true), Source = s };
                if (byKey.ContainsKey(c.Key)) continue;
                byKey.Add(c.Key, c);
                m_items.Add(c);
            }
            foreach (IECInstance t in target)
            {
                ECKey key = Utility.GetSyncKey(t, true, true);
                ObjectComparison c;
                if (!byKey.TryGetValue(key, out c))
                {
                    c = new ObjectComparison { Key = key };
                    byKey.Add(key, c);
                    m_items.Add(c);
                }
                if (c.Target != null) continue;
                c.Target = t;
                if (c.Source == null) continue;
                foreach (IECProperty p in c.Source.ClassDefinition)
                {
                    IECPropertyValue sv = c.Source[p.Name], tv = t[p.Name];
                    if (!comparer.Compare(sv.IsNull ? null : sv, tv == null || tv.IsNull ? null : tv))
                        c.Differences.Add(new KeyValuePair<string, bool>(p.Name, sv.IsNull));
                }
            }
        }

        public IList<ObjectComparison> Items { get { return m_items; } }
    }
}
