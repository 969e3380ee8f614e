/*
 * Looks up tasks by an integer object id and a tag string and returns an error code with a list of
 * TaskType entries. The command passes itself to the invoker strategy and writes its fields ahead
 * of the embedded result. The result then writes its error code, the list count and each task's
 * own encoding.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using Cyvovo.Novapoint.Service.Streaming;

    /// <summary>
    /// Request for the tasks tied to one object id and tag. The wire order is base header,
    /// ObjectId, TAG, result; Decode must read in exactly that order.
    /// </summary>
    public class GetTasksWithObjectIdAsResultCommand : NovapointCommandBase
    {
        /// <summary>
        /// Because the field is readonly, the same result object is reused for every Decode and is
        /// the one Result returns.
        /// </summary>
        private readonly GetTasksWithObjectIdAsResultCommandResult m_result = new GetTasksWithObjectIdAsResultCommandResult();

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
                return CommandIds.GET_TASKSWITHOBJECTIDASRESULT_COMMAND;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(ObjectId);
            stream.Write(TAG);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int localvar;
            stream.Read(out localvar);
            ObjectId = localvar;

            string localvar2;
            stream.Read(out localvar2);
            TAG = localvar2;

            m_result.Decode(stream);
        }

        public int ObjectId { get; set; }
        public string TAG { get; set; }
    }

    public class GetTasksWithObjectIdAsResultCommandResult : ICommandResult
    {
        /// <summary>
        /// This class has no constructor to reset it, so the value stays -1 until it is set or
        /// decoded.
        /// </summary>
        private int m_errorCode = -1;
        private System.Collections.Generic.List<TaskType> m_tasksFound = new System.Collections.Generic.List<TaskType>();

        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        public int TasksFoundCount
        {
            // The count is read from the list itself, so it matches TasksFound after each Decode.
            get { return m_tasksFound.Count; }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
            stream.Write(m_tasksFound.Count);
            foreach (var task in m_tasksFound)
            {
                task.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
            int localvar;
            stream.Read(out localvar);
            // Clearing after reading the count and before the loop keeps repeated decodes from
            // piling up tasks. With a count of 0 the list ends up empty.
            m_tasksFound.Clear();
            for (int i = 0; i < localvar; i++)
            {
                // Each entry starts with the SINGLE kind, and then its own Decode reads the rest
                // of its data from the stream.
                TaskType newTask = new TaskType(TaskType.TaskType_Type.SINGLE);
                newTask.Decode(stream);
                m_tasksFound.Add(newTask);
            }
        }

        /// <summary>
        /// There is only a getter, so callers change the contents of this list but cannot swap the
        /// list itself.
        /// </summary>
        public System.Collections.Generic.List<TaskType> TasksFound
        {
            get { return m_tasksFound; }
        }
    }
}
