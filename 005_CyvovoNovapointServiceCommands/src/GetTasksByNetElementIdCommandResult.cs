/*
 * Holds an error code and a list of TaskType entries, streamed as the code, the count, then each
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTasksByNetElementIdCommandResult : ICommandResult
    {
        #region public members

        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        /// <summary>
        /// Computed from the list on each call, so it always matches TasksFound.
        /// </summary>
        public int TasksFoundCount => this.m_tasksFound.Count;

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.m_errorCode);
            stream.Write(this.m_tasksFound.Count);
            foreach(TaskType type in m_tasksFound)
            {
                type.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
            int count;
            stream.Read(out count);
            m_tasksFound.Clear();
            for (int i = 0; i < count; ++i)
            {
                // Each entry starts as a SINGLE TaskType and is then filled by its own Decode.
                TaskType type = new TaskType(TaskType.TaskType_Type.SINGLE);
                type.Decode(stream);
                m_tasksFound.Add(type);
            }
        }

        /// <summary>
        /// Getter only: callers can change the list's contents but not replace it, so it is never
        /// null.
        /// </summary>
        public List<TaskType> TasksFound
        {
            get { return m_tasksFound; }
        }

        #endregion

        #region private members
        private int m_errorCode = -1;
        private List<TaskType> m_tasksFound = new List<TaskType>();
        #endregion
    }
}
