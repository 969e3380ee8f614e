/*
 * Defines a request with no fields beyond the base header, plus a result carrying a model GUID as
 * a string and an error code. The command's Encode and Decode only call the base class, so the
 * result is not streamed with the request. The result writes the GUID string first and the error
 * code second.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetQuadriModelGuidCommand : NovapointCommandBase
    {
        public GetQuadriModelGuidCommand()
        {
        }

        /// <summary>
        /// This instance backs Result. Unlike most commands here, it is not part of the command's
        /// stream.
        /// </summary>
        GetQuadriModelGuidCommandResult m_result = new GetQuadriModelGuidCommandResult();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_QUADRIMODEL_GUID;

        /// <summary>
        /// Nothing beyond the base header is written, so the base class alone sets this command's
        /// stream layout.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
        }
    }

    public class GetQuadriModelGuidCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetQuadriModelGuidCommandResult()
        {
            // QuadriModelGuid has no initial value here and stays null until it is assigned or
            // decoded.
            ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            // The string comes first and ErrorCode second, and Decode reads a string and then an
            // int.
            stream.Write(QuadriModelGuid);
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            string g;
            stream.Read(out g);
            QuadriModelGuid = g;
            int e;
            stream.Read(out e);
            ErrorCode = e;
        }

        public int ErrorCode
        {
            get; set;
        }
        public string QuadriModelGuid
        {
            get; set;
        }

    }
}
