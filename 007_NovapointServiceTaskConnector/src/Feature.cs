/*
 * Represents one feature, identified by type id, id and version id, with geometry and string
 * attributes set by the caller. Locational attributes and quantities are fetched from the native
 * API on first read and cached in fields. ComputeQuantities fetches quantities again for a
 * location query and overwrites that same cache. Native failures are mapped to ErrorCode values
 * and thrown as Exception.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.LocationalAttributes;

namespace Novapoint.Service.TaskConnector
{
    public class Feature
    {
		public int Id { get; internal set; }
		public int TypeId { get; internal set; }

        public short VersionId { get; internal set; }

		public Cyvovo.Novapoint.Service.Geometry.Geometry Geometry { get; set; }

        public List<KeyValuePair<string, string>> Attributes { get; set; } = new List<KeyValuePair<string, string>>();

		public Feature()
		{
            Id = 0;
            TypeId = 0;
            VersionId = 0;
        }

        internal Feature(int typeId, int id, short versionId)
		{
            Id = id;
            TypeId = typeId;
            VersionId = versionId;
        }
        

        private List<LocationalAttributeBase> m_locationalAttributes = null;
        /// <summary>
        /// Loaded lazily: the first read asks Utilities for this one feature's attributes and
        /// caches the list from the first result. If the lookup returns nothing, the field stays
        /// null, null is returned, and the next read queries again. The setter replaces the cache
        /// without any native call.
        /// </summary>
        public List<LocationalAttributeBase> LocationalAttributes
        {
            get
            {
                if (m_locationalAttributes != null)
                {
                    return m_locationalAttributes;
                }

                List<Tuple<FeatureId, List<LocationalAttributeBase>>> locationalAttributes = Utilities.GetLocationalAttributes(new List<FeatureId> { new FeatureId { Id = this.Id, TypeId = this.TypeId, VersionId = VersionId } });

                if (locationalAttributes.Count > 0)
                {
                    m_locationalAttributes = locationalAttributes[0].Item2;
                }

                return m_locationalAttributes;
            }

            set
			{
                m_locationalAttributes = value;
            }
        }

        /// <summary>
        /// Nullable so that null can mean not yet fetched. An empty fetch result is stored as a
        /// default QuantityValue, so it is not fetched again.
        /// </summary>
        private Cyvovo.Novapoint.Service.Commands.QuantityValue? m_quantities = null;
        /// <summary>
        /// The getter sends only this feature's encoded id to GetQuantities and caches the first
        /// result, or a default value if none comes back. Codes -2 to -5 map to specific ErrorCode
        /// values and any other non-zero code to UnknownError. FeatureSet fills this cache through
        /// the internal setter.
        /// </summary>
        public Cyvovo.Novapoint.Service.Commands.QuantityValue Quantities
        {
            get
            {
                if (m_quantities != null) return m_quantities.Value;
                var featureTaskGuids = new List<String>() { DCM_NDAPI.EncodeFeatureIdToString(this.TypeId, this.Id, VersionId) };
                List<Cyvovo.Novapoint.Service.Commands.QuantityValue> result;
                var res = DCM_NDAPI.Instance.GetQuantities(featureTaskGuids, out result);
                if (res == 0)
				{
                    this.m_quantities = (result.Count > 0) ? result[0] : new Cyvovo.Novapoint.Service.Commands.QuantityValue();
                    return m_quantities.Value;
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
            internal set { this.m_quantities = value; }
        }

        /// <summary>
        /// Sends the same request as the Quantities getter, with a location query added. The result
        /// overwrites the cache, so later reads of Quantities return these location-bound values
        /// without fetching again.
        /// </summary>
        public Cyvovo.Novapoint.Service.Commands.QuantityValue ComputeQuantities(Cyvovo.Novapoint.Service.LocationQuery location)
        {
            var featureTaskGuids = new List<String>() { DCM_NDAPI.EncodeFeatureIdToString(this.TypeId, this.Id, VersionId) };
            List<Cyvovo.Novapoint.Service.Commands.QuantityValue> result;
            var res = DCM_NDAPI.Instance.GetQuantities(featureTaskGuids, location, out result);
            if (res == 0)
            {
                this.m_quantities = (result.Count > 0) ? result[0] : new Cyvovo.Novapoint.Service.Commands.QuantityValue();
                return m_quantities.Value;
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

        /// <summary>
        /// Builds a new FeatureId from the current property values on each read.
        /// </summary>
        internal FeatureId FeatureId
        {
            get
            {
                return new FeatureId()
                {
                    Id = this.Id,
                    TypeId = this.TypeId,
                    VersionId = this.VersionId,
                };
            }
        }
    }
}
