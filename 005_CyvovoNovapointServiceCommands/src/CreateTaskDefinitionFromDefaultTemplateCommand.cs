using System;
using System.Linq;
using System.Text;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class to create a new Task definition based on the default template
    /// </summary>
    public class CreateTaskDefinitionFromDefaultTemplateCommand : NovapointCommandBase
    {
        #region public properties
        /// <summary>
        /// <see cref="ICommand.Invoker"/>
        /// </summary>
        /// <param name="invokerStrategy"></param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        #endregion

        #region public properties
        /// <summary>
        /// get result of 'Creating a TaskDefinition'. Read this only after <see cref="Invoke"/> was called.
        /// </summary>
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }
        #endregion

        #region + Command ID
        /// <summary>
        /// <see cref="NovapointCommandBase.CommandId"/>
        /// </summary>
        /// <value>The id of the command</value>
        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.CREATE_TASKDEFINITION_FROM_DEFAULT_TEMPLATE;
            }
        }

        // Encoding whole message into the stream
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // Order after the base header: TAG, name, parent, then the result block; Decode reads
            // the same sequence.
            stream.Write(m_TAG);
            stream.Write(m_TaskDefinitionName);
            // An empty parent string asks for the definition to be created at root level.
            stream.Write(m_TaskDefinitionParent);

            m_result.Encode(stream);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">the stream to use</param>
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);

            stream.Read(out m_TAG);
            stream.Read(out m_TaskDefinitionName);
            string buffer;

            stream.Read(out buffer);
            m_TaskDefinitionParent = buffer;

            m_result.Decode(stream);
        }
        #endregion

        #region TAG

        /// <summary>
        /// Free string TAG, needed for some purpose
        /// </summary>
        /// <value>The TAG string</value>
        public string TAG
        {
            get
            {
                return m_TAG;
            }
            set
            {
                m_TAG = value;
            }
        }

        #endregion

        #region TaskDefinitionName

        /// <summary>
        /// Name to use for the creation of the Task Definition
        /// </summary>
        /// <value>The name of the task defintion</value>
        public string TaskDefinitionName
        {
            get
            {
                return m_TaskDefinitionName;
            }
            set
            {
                m_TaskDefinitionName = value;
            }
        }

        #endregion

        #region TaskDefinitionParent

        /// <summary>
        /// Name of the parent where it has to be created
        /// </summary>
        /// <value>The name of the Task parent or Empty String to create the TaskDefinition at root level</value>
        public string TaskDefinitionParent
        {
            get
            {
                return m_TaskDefinitionParent;
            }
            set
            {
                m_TaskDefinitionParent = value;
            }
        }

        #endregion

        #region private variables
        /// <summary>
        /// All strings start empty rather than null so that Encode always has a value to write.
        /// </summary>
        private string m_TAG = "";
        private string m_TaskDefinitionName = "";
        private string m_TaskDefinitionParent = "";
        private CreateTaskDefinitionFromDefaultTemplateCommandResult m_result = new CreateTaskDefinitionFromDefaultTemplateCommandResult();
        #endregion

    }

    /// <summary>
    /// Class to get results from server (CreationOfTaskDefinition)
    /// </summary>
    public class CreateTaskDefinitionFromDefaultTemplateCommandResult : ICommandResult, Streaming.IStreaming
    {
        #region ErrorCode

        /// <summary>
        /// Get or set value indicating whether the command could be executed or not.
        /// </summary>
        /// <value><b><code>0</code></b> if OK, otherwise an error code
        /// </value>
        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }

        #endregion
        #region TaskGUID

        /// <summary>
        /// Gets the GUID of the created Task
        /// </summary>
        /// <value>The GUID of the new created Task</value>
        public Guid TaskGUID
        {
            get
            {
                return m_TaskGUID;
            }
            set
            {
                m_TaskGUID = value;
            }
        }

        #endregion
        #region private fields
        private int m_ErrorCode = -1;
        private Guid m_TaskGUID = Guid.Empty;
        #endregion
        #region constructor side
        /// <summary>
        /// Construct a new instance
        /// </summary>
        public CreateTaskDefinitionFromDefaultTemplateCommandResult()
        {
            // The constructor sets 0, overriding the field initializer of -1.
            m_ErrorCode = 0;
        }
        #endregion

        #region methods for serialization
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Encode(Streaming.BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
            // The GUID is sent as its string form; an unset Guid.Empty still writes a value that
            // parses back.
            stream.Write(m_TaskGUID.ToString());
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Decode(Streaming.BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
            string buffer;
            // Parsed with new Guid, which throws if the string is not a valid GUID.
            stream.Read(out buffer);
            m_TaskGUID = new Guid(buffer);
        }
        #endregion
    }

}
