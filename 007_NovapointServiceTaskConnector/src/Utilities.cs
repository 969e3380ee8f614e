/*
 * Turns native NDAPI feature results into FeatureSet and Feature objects and filters them per
 * task. The query methods call DCM_NDAPI, translate any non-OK native code into an ErrorCode and
 * throw Exception, and otherwise pass the raw results to a ConvertToFeatureSet overload. The
 * overload taking FeatureInfo records decodes each id, copies attributes and geometry, then makes
 * one batched locational-attribute request and attaches the results through an id-keyed
 * dictionary. FeatureComparer defines feature identity as the triple of id, type id and version,
 * and the per-task filters use it to match query features against a task's result ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.LocationalAttributes;

namespace Novapoint.Service.TaskConnector
{
    class Utilities
    {
        /// <summary>
        /// Decodes each key into type id, feature id and version and hands them to
        /// AddToContainerFunc, which is expected to add to featureSet; the same container is
        /// returned. A null features yields the container unchanged, and the int lists in each
        /// value are never read.
        /// </summary>
        public static T ConvertFeatureInfoList<T>(T featureSet, IReadOnlyCollection<KeyValuePair<string, List<int>>> features, Action<int, int, short> AddToContainerFunc)
        {
            if (features == null) return featureSet;
            // These three are passed by ref to every decode call and reused across iterations, so
            // each iteration must consume them before the next decode.
            short version = 0;
            int typeId = 0;
            int featureId = 0;

            foreach (var index in features)
            {
                DCM_NDAPI.DecodeFeatureId(index.Key, ref typeId, ref featureId, ref version);
                AddToContainerFunc(typeId, featureId, version);
            }

            return featureSet;
        }

        public static FeatureSet ConvertToFeatureSet(IReadOnlyCollection<KeyValuePair<string, List<int>>> features)
        {
            var featureSet = new FeatureSet();

            // The lambda captures featureSet, so the set filled by the callback is the one
            // returned.
            return ConvertFeatureInfoList(featureSet, features, (typeId, id, version) => 
            {
                featureSet.Add(new Feature(typeId, id, version));
            });
        }

        public static Dictionary<int, Feature> ConvertToFeatureIdsList(IReadOnlyCollection<KeyValuePair<string, List<int>>> features)
        {
            var ids = new Dictionary<int, Feature>();

            return ConvertFeatureInfoList(ids, features, (typeId, id, version) =>
            {
                // Dictionary.Add throws ArgumentException on a repeated key, and the key is the
                // feature id alone, so two entries with the same id but a different type or
                // version make this conversion fail.
                ids.Add(id, new Feature(typeId, id, version));
            });
        }

        /// <summary>
        /// Unlike the id-only overload, this builds complete features and then calls into NDAPI
        /// again for locational attributes, so it can throw Exception even after the first native
        /// call succeeded.
        /// </summary>
        public static FeatureSet ConvertToFeatureSet(IReadOnlyCollection<GetFeatureCommandResult.FeatureInfo> featureInfos)
        {
            short version = 0;
            int typeId = 0;
            int featureId = 0;
            var featureIdsForLocAttributes = new List<FeatureId>();

            var dico = new Dictionary<int, Feature>();

            var featureSet = new FeatureSet();
            foreach (var featureInfo in featureInfos)
            {
                DCM_NDAPI.DecodeFeatureId(featureInfo.EncodedObjectId, ref typeId, ref featureId, ref version);
                var newFeature = new Feature
                {
                    Id = featureId, TypeId = typeId, VersionId = version
                };

                // Only the first feature with a given id is indexed; a later record with the same
                // id is still added to the set but never receives locational attributes.
                if (!dico.ContainsKey(featureId))
                {
                    dico.Add(featureId, newFeature);
                }

                if (featureInfo.Attributes != null && featureInfo.Attributes.Count > 0)
                {
                    newFeature.Attributes.AddRange(featureInfo.Attributes);
                }

                // Geometry is assigned as given, including when it is null.
                newFeature.Geometry = featureInfo.Geom;

                featureSet.Add(newFeature);

                // Ids are collected for one batched request after the loop rather than one native
                // call per feature.
                featureIdsForLocAttributes.Add(new FeatureId() {Id = featureId, TypeId = typeId, VersionId = version});
            }
            SetLocationalAttributesToFeatures(featureIdsForLocAttributes, dico);

            return featureSet;
        }

        /// <summary>
        /// Matches results to features by Id only. For example, a result for feature 7 with an
        /// empty list is skipped and feature 7 keeps whatever LocationalAttributes it had, and a
        /// result for an id not in featureDico is ignored.
        /// </summary>
        private static void SetLocationalAttributesToFeatures(List<FeatureId> featureIds,
                                                              Dictionary<int, Feature> featureDico)
        {
            var locAttributeDico = GetLocationalAttributes(featureIds);
            foreach (var item in locAttributeDico)
            {
                if (featureDico.ContainsKey(item.Item1.Id))
                {
                    var locs = item.Item2;
                    if (locs != null && locs.Count > 0) //all features does not necessarily have loc attributes
                    {
                        featureDico[item.Item1.Id].LocationalAttributes = locs;
                    }
                }
            }
        }

        internal static List<Tuple<FeatureId, List<LocationalAttributeBase>>> GetLocationalAttributes(List<FeatureId> featureIds)
        {
            var locationalAttributes = new List<Tuple<FeatureId, List<LocationalAttributeBase>>>();

            var errorCode = DCM_NDAPI.Instance.GetLocationalAttributes(featureIds,
                ref locationalAttributes);

            // Any native code other than OK is fatal here; codes without a case, including ones
            // the other query methods map, become UnknownError.
            if (errorCode != NDAPIConstants.NDAPI_OK)
            {
                ErrorCode code;
                switch (errorCode)
                {
                    case NDAPIConstants.NDAPI_ERR_NO_QUADRI:
                        code = ErrorCode.QuadriIsNotRunning;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NO_BINDER:
                        code = ErrorCode.NoCurrentBinder;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NO_TASK_ACTIVE:
                        code = ErrorCode.NoActiveModel;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NOT_FOUND:
                        code = ErrorCode.TaskNotFound;
                        break;
                    case NDAPIConstants.NDAPI_ERR_INVALID_FEATURE_ID:
                        code = ErrorCode.FeatureNotFound;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NVDB:
                        code = ErrorCode.NvdbError;
                        break;
                    default:
                        code = ErrorCode.UnknownError;
                        break;
                }

                throw new Exception(code);
            }

            return locationalAttributes;
        }

        /// <summary>
        /// Asks for full content: no conversion, with attributes and geometry included.
        /// </summary>
        public static FeatureSet GetCompleteFeaturesResultOfQuery(Task task, string queryName)
        {
            return GetFeaturesContent(task, queryName, false, false, false);
        }
         
        /// <summary>
        /// Returns features built only from decoded ids, without attributes, geometry or locational
        /// attributes, via the key-value ConvertToFeatureSet overload.
        /// </summary>
        public static FeatureSet GetFeatureIdsResultOfQuery(Task task, string queryName)
        {
            List<KeyValuePair<string, List<int>>> featureInfos;

            var errorCode =
                DCM_NDAPI.Instance.GetTaskResultFeatureIdsAndGeometryTypes(task.GUID, out featureInfos,
                                                                           queryName);

            // These are native return codes, not ErrorCode values. For example, native -2
            // becomes QuadriIsNotRunning, whose ErrorCode value is -1.
            if (errorCode != NDAPIConstants.NDAPI_OK)
            {
                ErrorCode code;
                switch (errorCode)
                {
                    case NDAPIConstants.NDAPI_ERR_NO_QUADRI:
                        code = ErrorCode.QuadriIsNotRunning;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NO_BINDER:
                        code = ErrorCode.NoCurrentBinder;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NO_TASK_ACTIVE:
                        code = ErrorCode.NoActiveModel;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NOT_FOUND:
                        code = ErrorCode.TaskNotFound;
                        break;
                    case NDAPIConstants.NDAPI_ERR_INVALID_FEATURE_ID:
                        code = ErrorCode.FeatureNotFound;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NVDB:
                        code = ErrorCode.NvdbError;
                        break;
                    default:
                        code = ErrorCode.UnknownError;
                        break;
                }

                throw new Exception(code);
            }

            return ConvertToFeatureSet(featureInfos);
        }

        /// <summary>
        /// Its error mapping differs from the other methods: the waiting-for-Quadri code also
        /// becomes QuadriIsNotRunning and an invalid query name becomes QueryIsNotValid, while
        /// invalid-feature-id and NVDB codes have no case and so become UnknownError.
        /// </summary>
        public static FeatureSet GetFeaturesContent(Task task, string queryName, bool useConversion, bool ignoreAttributes, bool ignoreGeometry)
        {
            List<GetFeatureCommandResult.FeatureInfo> featureInfos = new List<GetFeatureCommandResult.FeatureInfo>();

            var errorCode = DCM_NDAPI.Instance.GetFeaturesContent(task.GUID, queryName,
                                                                  useConversion, ignoreAttributes, ignoreGeometry,
                                                                  ref featureInfos);
            if (errorCode != NDAPIConstants.NDAPI_OK)
            {
                ErrorCode code;
                switch (errorCode)
                {
                    case NDAPIConstants.NDAPI_ERR_NO_QUADRI:
                        code = ErrorCode.QuadriIsNotRunning;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NO_QUADRI_WAITING:
                        code = ErrorCode.QuadriIsNotRunning;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NO_BINDER:
                        code = ErrorCode.NoCurrentBinder;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NO_TASK_ACTIVE:
                        code = ErrorCode.NoActiveModel;
                        break;
                    case NDAPIConstants.NDAPI_ERR_NOT_FOUND:
                        code = ErrorCode.TaskNotFound;
                        break;
                    case NDAPIConstants.NDAPI_ERR_INVALID_QUERY_NAME:
                        code = ErrorCode.QueryIsNotValid;
                        break;
                    default:
                        code = ErrorCode.UnknownError;
                        break;
                }

                throw new Exception(code);
            }

            return ConvertToFeatureSet(featureInfos);
        }

        /// <summary>
        /// Pairs each selected task with the subset of queryResult found in that task's results, in
        /// task order; an empty task list returns an empty list without creating a comparer.
        /// </summary>
        public static List<KeyValuePair<Task, FeatureSet>> GetFeaturesByTasks(List<Task> selectedTasks, FeatureSet queryResult)
        {
            var taskIdsAndFeatures = new List<KeyValuePair<Task, FeatureSet>>();
            if (selectedTasks.Count == 0)
                return taskIdsAndFeatures;

            var comparer = new FeatureComparer();
            foreach (var task in selectedTasks)
            {
                var filteredResult = GetFeaturesInQueryResultForTask(queryResult, task, comparer);
                taskIdsAndFeatures.Add(new KeyValuePair<Task, FeatureSet>(task, filteredResult));
            }

            return taskIdsAndFeatures;
        }

        //Gets features in query that are in the task's result list
        public static FeatureSet GetFeaturesInQueryResultForTask(Task task, FeatureSet queryResult)
        {
            var comparer = new FeatureComparer();
            return GetFeaturesInQueryResultForTask(queryResult, task, comparer);
        }

        /// <summary>
        /// Asks the task for its result ids once, then keeps the queryResult features, in their
        /// original order and with their attributes and geometry, whose id, type id and version all
        /// match an entry; AddRange runs the lazy Where.
        /// </summary>
        private static FeatureSet GetFeaturesInQueryResultForTask(FeatureSet queryResult, Task task, FeatureComparer comparer)
        {
            var taskResult = task.GetResultFeatureIds();
            var filterResult = queryResult.Where((f) => taskResult.Contains(f, comparer));

            var featureSet = new FeatureSet();
            featureSet.AddRange(filterResult);

            return featureSet;
        }

        /// <summary>
        /// Passes the GUID's default string form to DCM_NDAPI's Base64 encoder.
        /// </summary>
        internal static string GuidToString(Guid guid)
        {
            return DCM_NDAPI.EncodeBase64GUID(guid.ToString());
        }

        internal class FeatureComparer : EqualityComparer<Feature>
        {
            public override bool Equals(Feature f1, Feature f2)
            {
                // Two nulls compare equal, which matches GetHashCode returning 0 for null.
                if (f1 == null && f2 == null)
                    return true;

                if (f1 == null || f2 == null)
                    return false;

                return f1.Id == f2.Id && f1.TypeId == f2.TypeId && f1.VersionId == f2.VersionId;
            }

            public override int GetHashCode(Feature f)
            {
                if (f == null)
                    return 0;

                // XOR of the three fields, with VersionId widened from short, so equal features
                // hash alike. Example: Id 5, TypeId 3, version 0 gives 6, as does Id 3, TypeId 5;
                // such pairs collide and are told apart by Equals. Int32.GetHashCode returns the
                // value itself.
                int hash = f.Id ^ f.TypeId ^ f.VersionId;
                return hash.GetHashCode();
            }
        }
    }
}
