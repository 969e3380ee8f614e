// Stand-in for the CAD platform framework's DesignSync host interfaces (Bentley.DesignSync.Interfaces):
// what a host program implements so that the differencing, history and audit-trail parts can call it back,
// and the object-set and accept-state types those parts hand to it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Bentley.DgnNavigator;
using Bentley.EC.Persistence;
using Bentley.ECExchange.Differencing;
using Bentley.ECObjects.Instance;

namespace Bentley.DesignSync.Interfaces
{
    public interface IImageService
    {
        Icon ApplicationIcon { get; }
    }

    public interface IApplicationSettings<TKey, TValue>
    {
        IImageService ImageService { get; set; }
        bool ContainsKey(TKey key);
        TValue this[TKey key] { get; set; }
        void Serialize(Stream stream);
    }

    /// <summary>
    /// The differences between two instance sets, keyed by sync key, with a status for each; it builds the
    /// change set of the accepted ones.
    /// </summary>
    public interface ISourceObjectSet
    {
        ChangeSetPreprocessor ChangeSetPreprocessHandler { get; set; }
        bool IgnoreNullValuesDefault { get; set; }
        bool SetGuidForNewInstanceIds { get; set; }
        IECInstance GetInstance(IECKey key);
        DiffStatus GetStatus(IECKey key);
        IObjectStatus CreateObjectStatusInstance(IECKey key);
        IList<ECKey> GetInstanceKeysWithStatus(DiffStatus status);
        IList<ECKey> GetRelationshipKeysWithStatus(DiffStatus status);
        /// <summary>The properties of that item that differ (the new side's values are written).</summary>
        IList<string> GetDifferingProperties(IECKey key);
        /// <summary>The other side's instance of a modified or deleted item (null for an inserted one).</summary>
        IECInstance GetTargetInstance(IECKey key);
        ChangeSet CreateChangeSet(IObjectStatusCollection accepted);
    }

    /// <summary>Accept and Accepted are the same state.</summary>
    public enum AcceptState
    {
        NotApplicable = 0,
        Accepted = 1,
        Accept = Accepted,
        Rejected = 2,
        Coerced = 3,
    }

    public interface IObjectStatus
    {
        IECKey ECKey { get; }
        bool IsReadOnly { get; set; }
        AcceptState AcceptedState { get; set; }
        bool FilterDisplay { get; set; }
        /// <summary>Sets the state unless read-only; with <paramref name="notify"/> the collection is told.</summary>
        void SetAcceptedState(AcceptState state, bool notify);
    }

    public interface IObjectStatusCollection : IEnumerable<IObjectStatus>
    {
        bool TryGetValue(IECKey key, out IObjectStatus status);
        void Add(IObjectStatus status);
    }

    public enum DifferencingControlDisplayMode
    {
        Modify = 0,
        UpdateRepository = 1,
        ReviewAccepted = 2,
        ReviewOriginal = 3,
    }

    [Flags]
    public enum DifferencingControlDisplayOptions
    {
        None = 0,
        DisplayMergePropertyButton = 1,
        DisplayOnlyDifferentPropertiesCheckBox = 2,
        DisplayOtherPropertiesCheckBox = 4,
    }

    /// <summary>The keys a host chose to reject always.</summary>
    public interface IAlwaysRejectedResults
    {
        bool Contains(IECKey key);
    }

    /// <summary>The host's view of the component (graphics) view of a differencing dialog.</summary>
    public interface IComponentViewHandler
    {
        void ShowInstances(IEnumerable<IECInstance> instances);
    }

    public interface ITransformHandler
    {
    }

    public abstract class IHostAppDifferencingControl
    {
        public abstract IComponentViewHandler GetComponentViewHandler();
        public abstract void SetComponentViewHandler(IComponentViewHandler viewHandler);
        public abstract bool AlwaysRejectOptionEnabled();
        public abstract bool AllowObjectsSelection();
        public abstract bool AllowPropertiesSelection();
        public abstract DifferencingControlDisplayOptions GetDisplayOptions();
        public abstract IApplicationSettings<string, object> Settings { get; }
        public abstract bool ValidateSelections(ISourceObjectSet sourceObjectSet, IObjectStatusCollection objectStatusCollection, out IList<IECInstance> invalidInstancesForDisplay);
        public abstract string GetObjectLabel(IECInstance instance);
        public abstract bool DisplayPropertyObjectInTreeView(IECPropertyValue propValue);
        public abstract XmlDocument GetPropertyObjectTreeViewContent(IECPropertyValue propValue);

        /// <summary>The text shown for a property value: its string value, or empty for a null one.</summary>
        public virtual string GetPropertyObjectValue(IECPropertyValue propValue)
        {
            string s;
            return propValue != null && propValue.TryGetStringValue(out s) ? s : string.Empty;
        }
    }

    public abstract class IHostAppDesignSyncConnection
    {
        public abstract InstanceComparer GetInstanceComparer();
        public abstract InstanceHasher GetInstanceHasher();
        public abstract string GetWorkingDirectory();
        public abstract string GetApplicationNameForAlwaysRejected();
        public abstract bool CreateTransactionLogEntries { get; }
        public abstract bool MandateCommitMessages { get; }
    }

    public abstract class IHostAppAuditTrail
    {
        public abstract ITransformHandler GetSchemaTransformHandler();
        public abstract string[] GetPrimarySchemasName();

        /// <summary>
        /// The changes from revision <paramref name="pastRevision"/> to <paramref name="recentRevision"/> of the
        /// connection's history, over the host's primary schemas, compared with the connection's comparer.
        /// </summary>
        public virtual ISourceObjectSet GetSourceObjectSet(string recentRevision, string pastRevision, DesignSyncConnection designSyncConnection, IHostAppDifferencingControl hostAppDifferencingControl)
        {
            IList<IECInstance> recent = designSyncConnection.QueryRevision(int.Parse(recentRevision), GetPrimarySchemasName());
            IList<IECInstance> past = designSyncConnection.QueryRevision(int.Parse(pastRevision), GetPrimarySchemasName());
            return Bentley.DesignSync.Differencing.DifferencingSourceServiceFactory.CreateInstance(designSyncConnection.CompareModels(recent, past));
        }
    }

    public class InstancesSelectedEventArgs : EventArgs
    {
        public InstancesSelectedEventArgs(IEnumerable<IECInstance> instances) { Instances = instances; }

        public IEnumerable<IECInstance> Instances { get; private set; }
    }

    public interface IDgnNavigatorControlInteraction
    {
        event EventHandler<InstancesSelectedEventArgs> InstancesSelected;
        void OpenDesignFile(string filePath);
    }

    public interface IDgnNavigatorControlAdapter
    {
        DgnNavigatorControl GetDgnNavigatorControl();
    }
}

namespace Bentley.DesignSync.Interfaces.DifferencingControlInterfaces
{
    public delegate void DifferencingAcceptClickedEventHandler(ChangeSet changeSet, EventArgs e);

    public delegate void DifferencingRejectClickedEventHandler();

    public delegate void DifferencingPreviewClickedEventHandler(ChangeSet changeSet);

    public delegate void DifferencingDisplayModelClickedEventHandler(bool isNewModel);

    public class PropertyAcceptedStateValidatingEventArgs : EventArgs
    {
        public PropertyAcceptedStateValidatingEventArgs(IECKey key, string propertyName, AcceptState newValue) { ECKey = key; PropertyName = propertyName; NewValue = newValue; }

        public IECKey ECKey { get; private set; }
        public string PropertyName { get; private set; }
        public AcceptState NewValue { get; private set; }
    }

    public class ObjectAcceptedStateValidatingEventArgs : EventArgs
    {
        public ObjectAcceptedStateValidatingEventArgs(IECKey key, AcceptState newValue) { ECKey = key; NewValue = newValue; }

        public IECKey ECKey { get; private set; }
        public AcceptState NewValue { get; private set; }
    }

    public class PropertyRowAddingEventArgs : EventArgs
    {
        public PropertyRowAddingEventArgs(string propertyName) { PropertyName = propertyName; }

        public string PropertyName { get; private set; }
        public bool SetReadOnly { get; set; }
    }

    /// <summary>A row for an item related to the shown one (relationships are shown as such rows).</summary>
    public class RelatedItemsAsPropertyRowAddingEventArgs : PropertyRowAddingEventArgs
    {
        public RelatedItemsAsPropertyRowAddingEventArgs(string propertyName) : base(propertyName) { }
    }
}
