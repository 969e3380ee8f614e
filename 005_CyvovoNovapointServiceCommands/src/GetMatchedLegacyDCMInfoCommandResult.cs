/*
 * Holds the answer to a legacy matching request: feature type and attribute type ids with a
 * validity flag, a task id with its own validity flag, and an error code. Encode writes the
 * feature type flag, the two type ids, the task id, the task flag and the error code. Decode reads
 * them in exactly that order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetMatchedLegacyDCMInfoCommandResult : ICommandResult
    {
        private long m_featureTypeID;
        private long m_attributeTypeID;
        private long m_taskID;
        private bool m_featureTypeValid;
        private bool m_taskValid;
        private int m_ErrorCode = -1;

        public GetMatchedLegacyDCMInfoCommandResult()
		{
            // Field initializers run before this body, so the -1 above is replaced and a new
            // result reports 0.
            m_ErrorCode = 0;
		}

		public void Encode(BinaryStream stream)
		{
            // The feature type flag comes before the ids while the task flag follows its id, and
            // both Encode and Decode depend on this order.
            stream.Write(m_featureTypeValid);
			stream.Write(m_featureTypeID);
            stream.Write(m_attributeTypeID);
            stream.Write(m_taskID);
            stream.Write(m_taskValid);
            stream.Write(m_ErrorCode);
		}

		public void Decode(BinaryStream stream)
		{
            stream.Read(out m_featureTypeValid);
            stream.Read(out m_featureTypeID);
            stream.Read(out m_attributeTypeID);
            stream.Read(out m_taskID);
            stream.Read(out m_taskValid);
            stream.Read(out m_ErrorCode);
        }
        public long FeatureTypeID
        {
            get { return m_featureTypeID; }
            set { m_featureTypeID = value; }
        }
        public long AttributeTypeID
        {
            get { return m_attributeTypeID; }
            set { m_attributeTypeID = value; }
        }

        public long TaskID
        {
            get { return m_taskID; }
            set { m_taskID = value; }
        }

        public bool FeatureTypeValid
        {
            get { return m_featureTypeValid; }
            set { m_featureTypeValid = value; }
        }

        public bool TaskValid
        {
            get { return m_taskValid; }
            set { m_taskValid = value; }
        }
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
