/*
 * Defines a request carrying a task GUID, plus a result holding an error code and a long reflink
 * id. The command streams the base header, the GUID as text and then the result. The result writes
 * its int error code followed by the long id.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetReflinkFromAlignmentCommand : NovapointCommandBase
    {

        /// <summary>
        /// This instance backs Result and is streamed after the GUID.
        /// </summary>
        GetReflinkFromAlignmentCommandResult m_result = new GetReflinkFromAlignmentCommandResult();

        public GetReflinkFromAlignmentCommand()
        {
            TaskGUID = System.Guid.Empty;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_REFLINK_FROM_ALIGNMENT;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string s;
            stream.Read(out s);
            // new System.Guid(s) throws FormatException if the decoded text isn't a GUID.
            TaskGUID = new System.Guid(s);
            m_result.Decode(stream);
        }

        public Guid TaskGUID
        {
            get; set;
        }
    }

    public class GetReflinkFromAlignmentCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetReflinkFromAlignmentCommandResult()
        {
            ErrorCode = 0;
            ReflinkId = 0;
        }

        /// <summary>
        /// The int ErrorCode comes before the long ReflinkId, and Decode reads an int and then a
        /// long in that order.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ReflinkId);
        }

        public void Decode(BinaryStream stream)
        {
            int result;
            stream.Read(out result);
            ErrorCode = result;
            long id;
            stream.Read(out id);
            ReflinkId = id;
        }

        public long ReflinkId
        {
            get; set;
        }

        public int ErrorCode
        {
            get; set;
        }
    }
}
