using System;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command for marking a task as update
    /// </summary>
    public class MarkTaskAsUpdateCommand : NovapointCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MarkTaskAsUpdateCommand() : base()
        {
        }

        /// <summary>
        /// Encode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public override void Encode(BinaryStream stream)
        {
            // Base header first, then the task GUID string.
            base.Encode(stream);
            // Guid.Empty is sent when no task was set.
            stream.Write(m_TaskGUID.ToString());

            // The reply follows the argument in the same stream.
            m_result.Encode(stream);
        }

        /// <summary>
        /// Decode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string str;
            stream.Read(out str);
            // Throws if the string is not a valid GUID.
            m_TaskGUID = new Guid(str);

            // Read last, mirroring Encode.
            m_result.Decode(stream);
        }

        /// <summary>
        /// Invoke the command
        /// </summary>
        /// <param name="invokerStrategy">The command invokation strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Gets the command result
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Gets the Id of this command
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.MARK_TASK_AS_UPDATE; }
        }

        /// <summary>
        /// The task id of the task to mark as update
        /// </summary>
        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        /// <summary>
        /// Defaults to Guid.Empty until a task is assigned.
        /// </summary>
        private Guid m_TaskGUID = Guid.Empty;
        private MarkTaskAsUpdateCommandResult m_result = new MarkTaskAsUpdateCommandResult();
    }
}
