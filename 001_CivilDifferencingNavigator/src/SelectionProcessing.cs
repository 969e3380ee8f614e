using System.Collections.Generic;
using Bentley.DesignSync.Interfaces;
using Bentley.ECExchange.Differencing;
using Bentley.ECObjects.Instance;
#pragma warning disable 1591

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// In this class, got the missing instances from objectstatuscollections
    /// Process the missing instances so that the corresponding relationship instance can be accepted automatically without confliction
    /// </summary>
    class SelectionProcessing
    {
        #region Private fields
        /// <summary> ISourceObjectSet object </summary>
        private ISourceObjectSet m_sourceObjectSet = null;
        #endregion

        #region Constructors
        public SelectionProcessing(ISourceObjectSet sourceObjectSet)
        {
            m_sourceObjectSet = sourceObjectSet;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Update the object's AcceptedState according to the missing instance calculating by 
        /// just select a part of instances relationship pair will commit fail.
        /// </summary>
        /// <param name="objectStatusCollection">Current sync object result</param>
        public void ProcessObjectSelectionStatus(IObjectStatusCollection objectStatusCollection)
        {
            //Get the missing Instance source instances from sync objects
            Dictionary<IECKey, IECInstance> missingInstances = GetMissingInstances(objectStatusCollection);
            // Only relationship instances are changed here; other items keep the state the user
            // chose, which the rejection check below reads.
            foreach(IObjectStatus item in objectStatusCollection)
            {
                var sourceInstance = m_sourceObjectSet.GetInstance(item.ECKey);
                var relationshipInstance = sourceInstance as IECRelationshipInstance;
                //Processing the relationship instance: m_sourceObjectSet.GetStatus() with DiffStatus.Modify 
                if (relationshipInstance != null)
                {
                    // Every relationship item is first made editable and reset to Rejected, so any
                    // state it had before is discarded; it becomes Accepted only by one of the two
                    // rules below.
                    item.IsReadOnly = false;
                    item.AcceptedState = AcceptState.Rejected;
                    DiffStatus relationShipStatus = m_sourceObjectSet.GetStatus(item.ECKey);
                    bool isRelationModified = relationShipStatus == DiffStatus.Modify;
                    IECKey sourceSyncKey = GetSyncKey(relationshipInstance.Source);
                    IECKey targetSyncKey = GetSyncKey(relationshipInstance.Target); 
                    // A null end gives a null sync key, which is not looked up: Dictionary.ContainsKey
                    // throws ArgumentNullException on a null key.
                    bool isMissingPair = (sourceSyncKey != null && missingInstances.ContainsKey(sourceSyncKey)) || (targetSyncKey != null && missingInstances.ContainsKey(targetSyncKey));
                    // A modified relationship touching a missing end is accepted outright,
                    // skipping the end-rejection check.
                    if (isMissingPair && isRelationModified == true)
                    {
                        item.AcceptedState = AcceptState.Accepted;
                        continue;
                    }
                    //Processing the related instance for the relationship instance
                    bool isSourceIntanceRejected = isRejected(sourceSyncKey, objectStatusCollection, m_sourceObjectSet);
                    bool isTargetIntanceRejected = isRejected(targetSyncKey, objectStatusCollection, m_sourceObjectSet);

                    // Ends that are absent from the collection or are additions never count as
                    // rejected, so such a relationship can still be accepted.
                    if (!isSourceIntanceRejected && !isTargetIntanceRejected)
                    {
                        item.AcceptedState = AcceptState.Accepted;
                    }
                }
            }
            
        }

        /// <summary>
        /// An end counts as rejected only if it is in the collection, is not an addition, and is
        /// neither Accepted nor Coerced.
        /// </summary>
        private static bool isRejected(IECKey syncKey, IObjectStatusCollection objectStatusCollection, ISourceObjectSet sourceObjectSet)
        {
            bool isRejected = false;
            IObjectStatus objectStatus;
            if (objectStatusCollection.TryGetValue(syncKey, out objectStatus))
            {
                DiffStatus currentStatus = sourceObjectSet.GetStatus(syncKey);
                //only when isRejected = true and is not DiffStatus.Add, will return true
                if (currentStatus == DiffStatus.Add) return isRejected;

                isRejected = true;
                if (objectStatus.AcceptedState == AcceptState.Accepted || objectStatus.AcceptedState == AcceptState.Coerced)
                    isRejected = false;
            }

            return isRejected;
        }

        /// <summary>
        /// Get the instance indentifier with source iden name
        /// </summary>
        /// <returns>The ECKey indicate the instance</returns>
        public static ECKey GetSyncKey(IECInstance instance)
        {
            // A null instance gives a null key, which the lookups in the caller must be able to
            // take.
            if (instance == null) return null;
            return Bentley.ECExchange.Differencing.Utility.GetSyncKey(instance, true, true);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Get Missing instance from objectStatusCollections.
        /// </summary>
        /// <param name="objectStatusCollection"></param>
        /// <returns>Diction for missing instances</returns>
        private Dictionary<IECKey, IECInstance> GetMissingInstances(IObjectStatusCollection objectStatusCollection)
        {
            // Keyed by the item's ECKey, while ProcessObjectSelectionStatus looks up sync keys
            // built from relationship ends; a match needs the two to be equal keys.
            Dictionary<IECKey, IECInstance> missingInstances = new Dictionary<IECKey, IECInstance>();
            foreach(IObjectStatus objectStatus in objectStatusCollection)
            {
                var instance = m_sourceObjectSet.GetInstance(objectStatus.ECKey);              
                // Relationships are left out so that only object instances can count as missing.
                if (instance != null && !(instance is IECRelationshipInstance))
                {
                    var diffStatus = m_sourceObjectSet.GetStatus(objectStatus.ECKey);
                    // A modified object counts as missing when its change is accepted.
                    if (diffStatus == DiffStatus.Modify && IsAccepted(objectStatus) && missingInstances.ContainsKey(objectStatus.ECKey) == false)
                    {
                        missingInstances.Add(objectStatus.ECKey, instance);
                    }
                    // A deleted object counts as missing when its deletion is not accepted; the
                    // ContainsKey checks stop a duplicate ECKey from throwing in Add.
                    if (diffStatus == DiffStatus.Delete && !IsAccepted(objectStatus) && missingInstances.ContainsKey(objectStatus.ECKey) == false)
                    {
                        missingInstances.Add(objectStatus.ECKey, instance);
                    }
                }
            }
            return missingInstances;
        }

        /// <summary>
        /// Check if objectStatus.AcceptedState is Accept
        /// </summary>
        /// <param name="objectStatus">objectStatus to check</param>
        /// <returns>If the objectStatus.AcceptedState is Accpeted(Accepted, Coerced) return true, false for others...</returns>
        private static bool IsAccepted(IObjectStatus objectStatus)
        {
            // Coerced counts as accepted, matching isRejected.
            if (objectStatus.AcceptedState == AcceptState.Accepted || objectStatus.AcceptedState == AcceptState.Coerced)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
