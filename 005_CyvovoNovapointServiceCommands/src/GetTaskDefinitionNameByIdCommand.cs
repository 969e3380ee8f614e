/*
 * Resolves a task definition GUID to its name and tag in one BinaryStream payload. The command
 * writes the base fields, the GUID as text and then the result. The result writes the error code,
 * the name and the tag, and Decode reads both parts back in the same sequence.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskDefinitionNameByIdCommand : NovapointCommandBase
    {
        #region Member data

        private Guid m_TaskGUID = Guid.Empty;

        private GetTaskDefinitionNameByIdCommandResult m_result = new GetTaskDefinitionNameByIdCommandResult();

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string task_guid;
            stream.Read(out task_guid);
            // Throws FormatException on text that is not a GUID, before the result is touched.
            m_TaskGUID = new Guid(task_guid);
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
            get { return CommandIds.GET_TASKDEFINITION_BY_ID; }
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        #endregion
    }

    public class GetTaskDefinitionNameByIdCommandResult : ICommandResult
    {
        #region Members

        /// <summary>
        /// Starts at -1, and no constructor resets it.
        /// </summary>
        private int m_ErrorCode = -1;
        /// <summary>
        /// The name and tag default to empty strings, so an unfilled result still writes two
        /// strings.
        /// </summary>
        private string m_TaskDefinitionName = "";
        private string m_TAG = "";

        #endregion
        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            // Writes the error code, then the name, then the tag. Decode depends on this sequence.
            stream.Write(m_ErrorCode);
            stream.Write(m_TaskDefinitionName);
            stream.Write(m_TAG);

        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out this.m_ErrorCode);
            stream.Read(out m_TaskDefinitionName);
            stream.Read(out m_TAG);
        }

        #endregion

        #region Properties

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
        public string TaskDefinitionName
        {
            get { return m_TaskDefinitionName; }
            set { m_TaskDefinitionName = value; }
        }

        public string TAG
        {
            get => m_TAG;
            set => m_TAG = value;
        }

        #endregion
    }
}
