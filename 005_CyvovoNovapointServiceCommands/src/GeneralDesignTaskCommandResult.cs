/*
 * Reply to the design-task request: an error code followed by a TaskType that encodes and decodes
 * itself after the code. The error code starts at -1 and the task type starts as a COMPOSED
 * instance, so a result that has not been decoded reports that pair.
 */
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service.Commands
{
    public class GeneralDesignTaskCommandResult : ICommandResult
    {
        #region methods
        public int ErrorCode
        {
            get { return m_errorCode; }

            set { m_errorCode = value; }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
            m_taskType.Decode(stream);
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
            m_taskType.Encode(stream);
        }
        public TaskType ResultTaskType
        {
            get { return m_taskType; }
            set { m_taskType = value; }
        }
        #endregion

        #region Fields
        private TaskType m_taskType  = new TaskType(TaskType.TaskType_Type.COMPOSED);
        private int      m_errorCode = -1;
        #endregion
    }
}
