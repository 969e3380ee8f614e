using System;
using System.Linq;
using System.Text;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    ///  Command to retrieve the task attached to a 3D Object
    /// </summary>
    public class GetTaskWithObjectIdAsResultCommand : NovapointCommandBase
    {
        /// <summary>
        /// <see cref="ICommand.Invoker"/>
        /// </summary>
        /// <param name="invokerStrategy"></param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// get result of 'TaskWithObjectId as Result'. Read this only after <see cref="Invoke"/> was called.
        /// </summary>
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        #region + Command ID

        /// <summary>
        /// <see cref="NovapointCommandBase.CommandId"/>
        /// </summary>
        /// <value>
        ///     The id of the command
        /// </value>
        public override CommandIds CommandId
        {
            get { return CommandIds.GET_TASKSWITHOBJECTIDASRESULT; }
        }

        // Encoding whole message into the stream
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // ObjectId is an int property, so it is written and read as an int.
            stream.Write(ObjectId);

            // TAG has no default and may still be null when it is written.
            stream.Write(TAG);

            m_result.Encode(stream);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">the stream to use</param>
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            int buffer;

            stream.Read(out buffer);
            // The int is read back into the int ObjectId property.
            ObjectId = buffer;

            string tag;
            stream.Read(out tag);
            TAG = tag;

            m_result.Decode(stream);
        }

        #endregion

        #region ObjectId

        /// <summary>
        /// The Id of the object
        /// </summary>
        /// <value>The id of the object</value>
        public int ObjectId { get; set; }

        #endregion
        
        #region TAG

        /// <summary>
        /// Optional Tag
        /// </summary>
        /// <value>Tag</value>
        public string TAG { get; set; }

        #endregion

        #region private variables

        /// <summary>
        /// Readonly so that Result always hands out the same instance that Decode fills.
        /// </summary>
        private readonly GetTaskWithObjectIdAsResultCommandResult m_result = new GetTaskWithObjectIdAsResultCommandResult();

        #endregion

    }

    /// <summary>
    /// Class to get results from server
    /// </summary>
    public class GetTaskWithObjectIdAsResultCommandResult : ICommandResult, Streaming.IStreaming
    {
        #region ErrorCode

        /// <summary>
        /// Get or set value indicating whether the command could be executed or not.
        /// </summary>
        /// <value><b><code>0</code></b> if OK, otherwise an error code
        /// </value>
        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        #endregion

        #region TaskTypeFound

        /// <summary>
        /// The TaskBase found with the given Object Id
        /// </summary>
        /// <value>TaskBase
        /// </value>
        public TaskType TaskTypeFound
        {
            get { return m_taskType; }
        }

        #endregion

        #region private fields

        private int m_errorCode;
        /// <summary>
        /// Built once as SINGLE and decoded in place, since the property exposes only a getter.
        /// </summary>
        private readonly TaskType m_taskType = new TaskType(TaskType.TaskType_Type.SINGLE);

        #endregion

        #region methods for serialization

        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Encode(Streaming.BinaryStream stream)
        {
            // The error code comes before the task data; Decode reads it first.
            stream.Write(m_errorCode);
            m_taskType.Encode(stream);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Decode(Streaming.BinaryStream stream)
        {
            stream.Read(out m_errorCode);
            m_taskType.Decode(stream);
        }
        #endregion
    }
}
