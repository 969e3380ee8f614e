/*
 * Looks up a task definition by its name and tag and carries back the matching GUID with an error
 * code, all in one BinaryStream payload. The command writes its base fields, the name, the tag and
 * then the result. The result writes its error code before the GUID text, so the reader and writer
 * must keep that order.
 */
using System;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskDefinitionIDbyNameCommand : NovapointCommandBase
    {
        private string m_taskDefinitionName = "";

        private string m_taskTag = "";

        /// <summary>
        /// Readonly, so the result object is fixed for the command's lifetime and Decode fills it
        /// in place.
        /// </summary>
        private readonly GetTaskDefinitionIDbyNameCommandResult m_result = new GetTaskDefinitionIDbyNameCommandResult();

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            //Write members to stream.
            stream.Write(m_taskDefinitionName);
            stream.Write(m_taskTag);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            //Read members from stream.
            stream.Read(out m_taskDefinitionName);
            stream.Read(out m_taskTag);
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
            get { return CommandIds.GET_TASKDEFINITION_BY_NAME; }
        }

        public string TaskDefinitionName
        {
            get => m_taskDefinitionName;
            set => m_taskDefinitionName = value;
        }

        public string TaskTag
        {
            get => m_taskTag;
            set => m_taskTag = value;
        }

        #endregion
    }

    public class GetTaskDefinitionIDbyNameCommandResult : ICommandResult
    {
        #region Members

        /// <summary>
        /// Starts at -1, and there is no constructor to change it.
        /// </summary>
        private int m_ErrorCode = -1;
        private Guid m_TaskGUID = Guid.Empty;
        #endregion

        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
            stream.Write(m_TaskGUID.ToString());
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out this.m_ErrorCode);
            string task_guid;
            stream.Read(out task_guid);
            // The GUID travels as text. A string that does not parse throws FormatException and
            // leaves m_TaskGUID unchanged, but the error code has already been overwritten by
            // then.
            m_TaskGUID = new Guid(task_guid);
        }

        #endregion

        #region Properties

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        #endregion
    }
}
