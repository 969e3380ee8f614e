using System;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command for transferring a task back to its parent
    /// </summary>
    public class MoveTaskToParentCommand : NovapointCommandBase
    {
        /// <summary>
        /// Encode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public override void Encode(BinaryStream stream)
        {
            // Base header, task GUID, then parent GUID; Decode reads in the same order.
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            stream.Write(ParentGUID.ToString());

            // The reply follows the two ids.
            m_result.Encode(stream);
        }

        /// <summary>
        /// Decode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string tmp;

            stream.Read(out tmp);
            // Task first, then parent; swapping the reads would swap the tasks.
            TaskGUID = new Guid(tmp);

            stream.Read(out tmp);
            ParentGUID = new Guid(tmp);


            m_result.Decode(stream);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MoveTaskToParentCommand() : base()
        {
            // new Guid() equals Guid.Empty, so both ids start empty.
            TaskGUID = new Guid();
            ParentGUID = new Guid();
            // The result is created here because Encode and Decode use it directly.
            m_result = new MoveTaskToParentCommandResult();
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
            get { return CommandIds.MOVE_TASK_TO_PARENT; }
        }

        /// <summary>
        /// The task id of the task to transfer
        /// </summary>
        public Guid TaskGUID
        {
            get;
            set;
        }

        /// <summary>
        /// The id of the parent task to which the task
        /// shall be transfered back
        /// </summary>
        public Guid ParentGUID
        {
            get;
            set;
        }

        public MoveTaskToParentCommandResult m_result;
    }
}
