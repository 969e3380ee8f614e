/*
 * Queries the task types for a tool type, optionally limited by a reserved flag, and returns them
 * as a TaskType object with an error code. Encode writes the base fields, the tool type, the flag
 * and then the result, whose error code comes before the TaskType's own encoding. Decode reads the
 * same sequence and decodes into the existing TaskType instance.
 */
using Cyvovo.Novapoint.Common;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskTypesCommand : NovapointCommandBase
    {
        #region Member data

        private string m_toolType = "";
        
        /// <summary>
        /// Readonly, so Decode fills this result and its TaskType in place.
        /// </summary>
        private readonly GetTaskTypesCommandResult m_result = new GetTaskTypesCommandResult();

       
        /// <summary>
        /// Sent right after ToolType, and Decode reads it at the same position.
        /// </summary>
        private bool m_onlyReserved=false;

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
            get { return CommandIds.GET_TASKTYPES; }
        }

        public string ToolType
        {
            get { return m_toolType; }
            set { m_toolType = value; }
        }

        public bool OnlyReserved
        {
            get => m_onlyReserved;
            set => m_onlyReserved = value;
        }

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_toolType);
            stream.Write(m_onlyReserved);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_toolType);
            stream.Read(out m_onlyReserved);
            m_result.Decode(stream);
        }

        #endregion
    }

    public class GetTaskTypesCommandResult : ICommandResult
    {
        #region HelpClass
        /// <summary>
        /// Built as a COMPOSED TaskType so that a fresh result has an object for Decode to fill.
        /// Its own Decode decides what it holds afterwards.
        /// </summary>
        private TaskType m_taskType = new TaskType(TaskType.TaskType_Type.COMPOSED);

        private int m_errorCode = -1;
        #endregion

        #region constructor
        public GetTaskTypesCommandResult()
        {
            // Replaces the -1 initializer, so a new result reports 0.
            m_errorCode = 0;
        }
        #endregion
        #region Streaming Methods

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

        #endregion

        #region properties

        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        public TaskType ResultTaskType
        {
            get { return m_taskType; }
            // Setting null makes the next Encode or Decode throw NullReferenceException when it
            // reaches m_taskType.
            set { m_taskType = value; }
        }

        #endregion
    }
}
