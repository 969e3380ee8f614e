/*
 * Requests information about a task by numeric id and returns the task's id, name, description and
 * error code. The command's Encode writes the base fields and its own task id. It then writes the
 * four result values one by one, in the same order the result's public Encode uses. Decode reads
 * the task id and hands the rest to the result's public Decode, which reads those values back in
 * that order. The result also implements IStreaming explicitly with methods that throw, so
 * streaming it must go through the concrete type, as this command does.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskInfoCommand : NovapointCommandBase
    {
        #region Member data

        /// <summary>
        /// Stays -1 until a caller sets an id, and is written as a long.
        /// </summary>
        private long m_taskId = -1;

        private GetTaskInfoCommandResult m_result = new GetTaskInfoCommandResult();

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskId);
            // Written field by field, in the order TaskId, TaskName, Description, ErrorCode, which
            // is the order GetTaskInfoCommandResult.Decode reads.
            stream.Write(m_result.TaskId);
            stream.Write(m_result.TaskName);
            stream.Write(m_result.Description);
            stream.Write(m_result.ErrorCode);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_taskId);
            // m_result is typed as the concrete class, so this binds to the public Decode, not the
            // explicit IStreaming one.
            m_result.Decode(stream);
        }

        #endregion

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        #region Properties

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_TASKINFO; }
        }

        public long TaskId
        {
            get { return m_taskId; }
            set { m_taskId = value; }
        }

        #endregion
    }

    public class GetTaskInfoCommandResult : ICommandResult
    {
        #region Member data

        private int m_ErrorCode = -1;
        private string m_TaskName = "";
        private string m_Description = "";
        /// <summary>
        /// Defaults to 0, while the command's own TaskId starts at -1, so the two differ until the
        /// result is decoded or set.
        /// </summary>
        private long m_TaskId = 0;
        #endregion

        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_TaskId);
            stream.Write(m_TaskName);
            stream.Write(m_Description);
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out this.m_TaskId);
            stream.Read(out this.m_TaskName);
            stream.Read(out this.m_Description);
            stream.Read(out this.m_ErrorCode);
        }

        #endregion

        #region properties

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public string TaskName
        {
            get { return m_TaskName; }
            set { m_TaskName = value; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public long TaskId
        {
            get { return m_TaskId; }
            set { m_TaskId = value; }
        }

        /// <summary>
        /// These methods are reached only through an IStreaming or ICommandResult reference, such
        /// as the value of Result, and they throw. Calls on the concrete type use the public Encode
        /// and Decode above.
        /// </summary>
        void IStreaming.Encode(BinaryStream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IStreaming.Decode(BinaryStream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }
}
