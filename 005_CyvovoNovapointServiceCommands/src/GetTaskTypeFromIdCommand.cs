/*
 * Asks for the task type tied to one task GUID, with a flag for whether children are wanted, and
 * returns an error code plus a TaskType. The command hands itself to the invoker strategy. It
 * writes the base header, the GUID as text, the flag and the result, in that order, and Decode
 * reads the same sequence back. The result decodes into its existing TaskType object rather than
 * creating a new one.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System;

    using Cyvovo.Novapoint.Service.Streaming;

    public class GetTaskTypesFromIdCommand : NovapointCommandBase
    {
        private GetTaskTypesFromIdCommandResult m_result = new GetTaskTypesFromIdCommandResult();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_TASKTYPES_FROM_ID;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            // GetChildren sits between the GUID and the result on the wire, so moving it would
            // shift every later field.
            stream.Write(GetChildren);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            bool localvar;
            string localvarString;

            stream.Read(out localvarString);
            TaskGUID = new System.Guid(localvarString);

            stream.Read(out localvar);
            GetChildren = localvar;

            m_result.Decode(stream);
        }

        public Guid TaskGUID { get; set; }
        public bool GetChildren { get; set; }
    }

    public class GetTaskTypesFromIdCommandResult : ICommandResult
    {
        /// <summary>
        /// Starts as a COMPOSED TaskType. Decode fills this same object, so a replacement set
        /// through ResultTaskType is the one that receives the decoded data.
        /// </summary>
        private TaskType m_taskType = new TaskType(TaskType.TaskType_Type.COMPOSED);
        /// <summary>
        /// The constructor overwrites this -1 initializer, so a new result reports 0 until a code
        /// is set or decoded.
        /// </summary>
        private int m_errorCode = -1;

        public GetTaskTypesFromIdCommandResult()
        {
            m_errorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
            m_taskType.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
            m_taskType.Decode(stream);
        }

        public int ErrorCode

        {
            get
            {
                return m_errorCode;
            }
            set
            {
                m_errorCode = value;
            }
        }

        public TaskType ResultTaskType

        {
            get
            {
                return m_taskType;
            }
            set
            {
                m_taskType = value;
            }
        }
    }
}
