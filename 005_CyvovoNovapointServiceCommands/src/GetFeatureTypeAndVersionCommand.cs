/*
 * Defines a request that carries one integer feature id, plus a result that holds an error code, a
 * feature type and a feature version, all as integers. Encode writes the base header, then the id,
 * then the embedded result. Decode reads them back in that same order, so the request and its
 * answer travel together in one stream. Both Result and the streaming code use the same result
 * instance.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeatureTypeAndVersionCommand : NovapointCommandBase
    {

        /// <summary>
        /// The result is built with the command, so Result is never null. Encode and Decode stream
        /// it after FeatureId, which means a decoded command arrives already holding its answer.
        /// </summary>
        private GetFeatureTypeAndVersionCommandResult m_result = new GetFeatureTypeAndVersionCommandResult();

        public GetFeatureTypeAndVersionCommand()
        {
            FeatureId = 0;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_FEATURE_TYPE_AND_VERSION;

        public override void Encode(BinaryStream stream)
        {
            // The base header comes first, then FeatureId, then the result. Decode depends on
            // exactly this order.
            base.Encode(stream);
            stream.Write(FeatureId);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // A local is needed because an auto-property can't be passed as an out argument.
            int featureId;
            stream.Read(out featureId);
            FeatureId = featureId;
            m_result.Decode(stream);
        }

        public int FeatureId
        {
            get; set;
        }



    }

    public class GetFeatureTypeAndVersionCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetFeatureTypeAndVersionCommandResult()
        {
            ErrorCode = 0;
            FeatureType = 0;
            FeatureVersion = 0;
        }

        /// <summary>
        /// The wire order is ErrorCode, FeatureType, FeatureVersion, and Decode reads three ints in
        /// the same order. Swapping two writes would silently swap the values on the other side,
        /// since all three are ints.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(FeatureType);
            stream.Write(FeatureVersion);
        }

        public void Decode(BinaryStream stream)
        {
            // One local is reused for all three reads, and each value is copied out before the
            // next read overwrites it.
            int result;
            stream.Read(out result);
            ErrorCode = result;
            stream.Read(out result);
            FeatureType = result;
            stream.Read(out result);
            FeatureVersion = result;
        }

        public int ErrorCode
        {
            get; set;
        }
        public int FeatureType
        {
            get; set;
        }
        public int FeatureVersion
        {
            get;set;
        }
    }


}
