/*
 * Defines a request for model information that has no fields of its own, plus a result holding an
 * error code and a ModelInfo. The command does not override Encode or Decode, so it streams
 * whatever NovapointCommandBase writes. The result streams the error code followed by the
 * ModelInfo's own encoding.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetModelInformationCommand : NovapointCommandBase
    {
        public GetModelInformationCommand()
        {
        }

        /// <summary>
        /// Readonly, so Result keeps returning the same result object.
        /// </summary>
        private readonly GetModelInformationCommandResult m_result = new GetModelInformationCommandResult();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_MODEL_INFO;

    }

    public class GetModelInformationCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetModelInformationCommandResult()
        {

        }

        /// <summary>
        /// Starts as a new ModelInfo, so Encode on a fresh result has an object to write.
        /// </summary>
        public ModelInfo Info { get; set; } = new ModelInfo();

        public int ErrorCode { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            Info.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            int result;
            stream.Read(out result);
            ErrorCode = result;

            // Decode builds a fresh ModelInfo and swaps it in rather than decoding into the
            // current Info. Code holding the old Info reference therefore does not see the new
            // values.
            ModelInfo modelInfo = new ModelInfo();
            modelInfo.Decode(stream);
            Info = modelInfo;
        }
    }
}
