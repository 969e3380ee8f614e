/*
 * Requests legacy matching information for a feature code, group number and geometry type. Two
 * flags say whether a matched feature code and a matched group number are wanted. Encode writes
 * the base fields, the three longs, the two flags, then the result, and Decode reads them in that
 * order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetMatchedLegacyDCMInfoCommand : NovapointCommandBase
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
                return CommandIds.GET_MATCHEDLEGACYDCMINFO;
            }
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(FeatureCode);
            // The wire order is feature code, group number, geometry type, which differs from the
            // order the properties are declared in; Decode reads the same wire order.
            stream.Write(GroupNumber);
            stream.Write(GeometryType);
            stream.Write(RequestMatchedFeatureCode);
            stream.Write(RequestMatchedGroupNumber);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_featureCode);
            stream.Read(out m_groupNumber);
            stream.Read(out m_geometryType);
            stream.Read(out m_requestMatchedFeatureCode);
            stream.Read(out m_requestMatchedGroupNumber);

            // Decoding the result last keeps it aligned with Encode, which writes the result after
            // all request fields.
            m_result.Decode(stream);
        }

        public long FeatureCode
        {
            get { return m_featureCode; }
            set { m_featureCode = value; }
        }
        private long m_featureCode;


        public long GeometryType
        {
            get { return m_geometryType; }
            set { m_geometryType = value; }
        }

        private long m_geometryType;
        public long GroupNumber
        {
            get { return m_groupNumber; }
            set { m_groupNumber = value; }
        }
        private long m_groupNumber;

        public bool RequestMatchedFeatureCode
        {
            get { return m_requestMatchedFeatureCode; }
            set { m_requestMatchedFeatureCode = value; }
        }
        private bool m_requestMatchedFeatureCode;

        public bool RequestMatchedGroupNumber
        {
            get { return m_requestMatchedGroupNumber; }
            set { m_requestMatchedGroupNumber = value; }
        }
        private bool m_requestMatchedGroupNumber;
        /// <summary>
        /// Created together with the command, so Result is never null and Encode always has a
        /// result to write.
        /// </summary>
        private GetMatchedLegacyDCMInfoCommandResult m_result = new GetMatchedLegacyDCMInfoCommandResult();
    }
}
