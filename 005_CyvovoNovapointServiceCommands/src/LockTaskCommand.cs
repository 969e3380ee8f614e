/*
 * Describes a request to set or clear the lock on a task. It is sent as the base header, the task
 * GUID as text, the Lock flag and the embedded result, and Decode reads them back in the same
 * order.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class LockTaskCommand : NovapointCommandBase
    {
        private LockTaskCommandResult m_result;

        public LockTaskCommand()
        {
            // The result exists from construction, so Encode can write it before any reply
            // arrives.
            m_result = new LockTaskCommandResult();
        }

        public Guid TaskGUID { get; set; }
        public bool Lock { get; set; }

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
            get { return CommandIds.LOCK_TASK; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            stream.Write(Lock);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string guid;
            stream.Read(out guid);
            // Throws if the received text is not a valid GUID, before the flag or the result is
            // read.
            TaskGUID = new Guid(guid);
            bool b;
            stream.Read(out b);
            Lock = b;
            m_result.Decode(stream);
        }
    }
}
