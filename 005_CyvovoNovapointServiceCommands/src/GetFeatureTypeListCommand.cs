/*
 * Requests the feature types for one group id and carries back a list of FeatureType objects with
 * an error code. The command writes the base fields, the group id as a long, then the result. The
 * result writes the list count, each feature type, then the error code, and both Decode methods
 * read the same order.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeatureTypeListCommand : NovapointCommandBase
    {
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result
        {
            get { return m_result; }
        }
        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_FEATURETYPE;
            }
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_featuretypeGroupId);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // Reads into the long field, matching the width that Encode wrote.
            stream.Read(out m_featuretypeGroupId);
            m_result.Decode(stream);
        }

        public long FeaturetypeGroupId
        {
            get { return m_featuretypeGroupId; }
            set { m_featuretypeGroupId = value; }
        }
        private long m_featuretypeGroupId;

        private GetFeatureTypeListCommandResult m_result = new GetFeatureTypeListCommandResult();
    }

    public class GetFeatureTypeListCommandResult : ICommandResult
    {
        private List<FeatureType> m_featuretypes = new List<FeatureType>();
        private int m_ErrorCode = -1;
        public GetFeatureTypeListCommandResult()
		{
            m_ErrorCode = 0;
		}
        public void Encode(BinaryStream stream)
        {
            stream.Write(FeatureTypes.Count);

            foreach (FeatureType ft in FeatureTypes)
            {
                ft.Encode(stream);
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int featureTypeCount;
            stream.Read(out featureTypeCount);
            // Decode replaces the list with a new one rather than clearing it, so a list handed
            // out earlier through FeatureTypes keeps its old contents.
            m_featuretypes = new List<FeatureType>();
            for (int j = 0; j < featureTypeCount; j++)
            {
                FeatureType featureType = new FeatureType();
                // The item is added before its own Decode runs, so if that Decode throws, the list
                // already holds the partly read item.
                m_featuretypes.Add(featureType);
                featureType.Decode(stream);
            }
            stream.Read(out m_ErrorCode);
        }
        public List<FeatureType> FeatureTypes
        {
            get { return m_featuretypes; }
            set { m_featuretypes = value; }
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
