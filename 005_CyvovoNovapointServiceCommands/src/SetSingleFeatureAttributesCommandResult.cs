/*
 * Holds the reply to the single-feature attribute update, which on the stream is one error code
 * that stays -100 until it is decoded or set.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SetSingleFeatureAttributesCommandResult : ICommandResult, IStreaming
    {
        public SetSingleFeatureAttributesCommandResult() : base()
        {
            ErrorCode = -100;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int iVal;
            stream.Read(out iVal);
            ErrorCode = iVal;
        }

        public int ErrorCode { get; set; }
    }
}
