/*
 * Sends a task GUID and carries back a list of net element ids in the embedded result. The GUID is
 * streamed as text after the base header and is followed by the result, which Decode fills in
 * place.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskResultNetElementIdsCommand : NovapointCommandBase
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
                return CommandIds.GET_RESULT_NETELEMENTIDS;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string GUID;
            stream.Read(out GUID);
            // new Guid(string) throws FormatException when the text is not a GUID, which stops the
            // decode before the result is read.
            m_TaskGUID = new Guid(GUID);
            
            m_result.Decode(stream);
        }

        public Guid TaskGUID
        {
            get
            {
                return m_TaskGUID;
            }

            set
            {
                m_TaskGUID = value;
            }
        }

        private Guid m_TaskGUID = Guid.Empty;
        /// <summary>
        /// Readonly and created with the command, so Result is never null.
        /// </summary>
        private readonly GetTaskResultNetElementIdsCommandResult m_result = new GetTaskResultNetElementIdsCommandResult();
    }
}
