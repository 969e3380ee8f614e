/*
 * Treats a list of features as one batch for quantity requests. Both members encode every
 * feature's id and send all ids in one GetQuantities call, one of them with a location query. Each
 * returned value is then pushed into the matching feature's cached Quantities. Both return the
 * service's list as it is, and throw an Exception with a mapped ErrorCode when the call fails.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service.LocationalAttributes;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service;

namespace Novapoint.Service.TaskConnector
{
    public class FeatureSet : List<Feature>
	{
        /// <summary>
        /// Queries the native API on every read. It never reads the per-feature caches; it only
        /// writes them.
        /// </summary>
        public List<QuantityValue> Quantities
        {
            get
            {
                Dictionary<String, Feature> selectedFeatures = new Dictionary<string, Feature>();
                List<String> featureTaskGuids = new List<String>();

                // Every id goes into the request, duplicates included, but the dictionary keeps
                // only the first feature for each encoded id. If two Feature objects share type
                // id, id and version id, that id is sent twice and only the first object gets its
                // Quantities cache set.
                foreach (Feature feat in this)
                {
                    String guid = DCM_NDAPI.EncodeFeatureIdToString(feat.TypeId, feat.Id, feat.VersionId);
                    featureTaskGuids.Add(guid);
                    if (!selectedFeatures.ContainsKey(guid)) selectedFeatures.Add(guid, feat);
                }

                List<QuantityValue> result;
                var res = DCM_NDAPI.Instance.GetQuantities(featureTaskGuids, out result);
                if (res == 0)
				{
                    // Results are matched by their featureId string. A value whose id equals none
                    // of the encoded ids is still returned but is written to no feature.
                    foreach (var quantityValue in result)
                    {
                        if (selectedFeatures.ContainsKey(quantityValue.featureId))
                        {
                            selectedFeatures[quantityValue.featureId].Quantities = quantityValue;
                        }
                    }
                    return result;
                }
                else
                {
                    ErrorCode err = ErrorCode.UnknownError;
                    const int DCM_E_QuadriNotRunning = -2;
                    const int DCM_E_NoCurrentBinder = -3;
                    const int DCM_E_NoActiveModel = -4;
                    const int DCM_E_NoProject = -5;
                    switch (res)
                    {
                        case DCM_E_QuadriNotRunning: err = ErrorCode.QuadriIsNotRunning; break;
                        case DCM_E_NoCurrentBinder: err = ErrorCode.NoCurrentBinder; break;
                        case DCM_E_NoActiveModel: err = ErrorCode.NoActiveModel; break;
                        case DCM_E_NoProject: err = ErrorCode.TaskNotFound; break;
                        default: err = ErrorCode.UnknownError; break;
                    }
                    throw new Exception(err);
                }
            }
        }

        /// <summary>
        /// Sends the same batch as Quantities, with the location query passed through. The values
        /// written into the features replace any cached whole-feature quantities.
        /// </summary>
        public List<QuantityValue> ComputeQuantities(Cyvovo.Novapoint.Service.LocationQuery location)
        {
            Dictionary<String, Feature> selectedFeatures = new Dictionary<string, Feature>();
            List<String> featureTaskGuids = new List<String>();

            foreach (Feature feat in this)
            {
                String guid = DCM_NDAPI.EncodeFeatureIdToString(feat.TypeId, feat.Id, feat.VersionId);
                featureTaskGuids.Add(guid);
                if (!selectedFeatures.ContainsKey(guid)) selectedFeatures.Add(guid, feat);
            }

            List<QuantityValue> result;
            var res = DCM_NDAPI.Instance.GetQuantities(featureTaskGuids, location, out result);
            if (res == 0)
            {
                foreach (var quantityValue in result)
                {
                    if (selectedFeatures.ContainsKey(quantityValue.featureId))
                    {
                        selectedFeatures[quantityValue.featureId].Quantities = quantityValue;
                    }
                }
                return result;
            }
            else
            {
                ErrorCode err = ErrorCode.UnknownError;
                const int DCM_E_QuadriNotRunning = -2;
                const int DCM_E_NoCurrentBinder = -3;
                const int DCM_E_NoActiveModel = -4;
                const int DCM_E_NoProject = -5;
                switch (res)
                {
                    case DCM_E_QuadriNotRunning: err = ErrorCode.QuadriIsNotRunning; break;
                    case DCM_E_NoCurrentBinder: err = ErrorCode.NoCurrentBinder; break;
                    case DCM_E_NoActiveModel: err = ErrorCode.NoActiveModel; break;
                    case DCM_E_NoProject: err = ErrorCode.TaskNotFound; break;
                    default: err = ErrorCode.UnknownError; break;
                }
                throw new Exception(err);
            }
        }
    }
}
