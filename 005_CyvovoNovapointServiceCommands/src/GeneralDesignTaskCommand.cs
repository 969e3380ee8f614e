/*
 * Requests a design task, getting or creating it according to the mode. The request is described
 * by an external system tag, a template name, a parent task definition, a task name and a
 * reserved-only flag. Encode writes the base header, then the six fields, then the result. Decode
 * reads them back in that same order, so adding a field means changing both methods at the same
 * position.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GeneralDesignTaskCommand : NovapointCommandBase
    {
        #region methods
        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GENERAL_DESIGN_TASK;
            }
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // The enum goes over the wire as its uint value: 0 for get, 1 for create.
            stream.Write((uint) m_mode);
            stream.Write(m_externalSystemTag);
            stream.Write(m_onlyReserved);
            stream.Write(m_templateName);
            stream.Write(m_TaskDefinitionParent);
            stream.Write(m_taskName);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            uint tempUint = 0;

            stream.Read(out tempUint);
            // The cast does not check the range, so any number other than 0 or 1 is kept as an
            // unnamed CommandMode value.
            m_mode = (CommandMode) tempUint;
            stream.Read(out m_externalSystemTag);
            stream.Read(out m_onlyReserved);
            stream.Read(out m_templateName);
            stream.Read(out m_TaskDefinitionParent);
            stream.Read(out m_taskName);
            // The result follows the task name, matching the last step of Encode.
            m_result.Decode(stream);
        }
        #endregion

        #region properties
        public bool OnlyReserved
        {
            get { return m_onlyReserved; }
            set { m_onlyReserved = value; }
        }

        public CommandMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        public string ExternalSystemTag
        {
            get { return m_externalSystemTag; }
            set { m_externalSystemTag = value; }
        }

        public string TemplateName
        {
            get { return m_templateName; }
            set { m_templateName = value; }
        }

        public string TaskDefinitionParent
        {
            get { return m_TaskDefinitionParent; }
            set { m_TaskDefinitionParent = value; }
        }

        public string TaskName
        {
            get { return m_taskName; }
            set { m_taskName = value; }
        }

        #endregion

        #region Fields
        /// <summary>
        /// The uint backing type matches the uint written and read for the mode.
        /// </summary>
        public enum CommandMode : uint
        {
            MODE_GET_TASK    = 0,
            MODE_CREATE_TASK = 1
        };

        private readonly GeneralDesignTaskCommandResult m_result = new GeneralDesignTaskCommandResult();

        /// <summary>
        /// Defaults to MODE_GET_TASK, the zero value.
        /// </summary>
        private CommandMode m_mode;
        /// <summary>
        /// The strings start empty rather than null, so a freshly built command has text to write
        /// for every field.
        /// </summary>
        private string m_externalSystemTag = string.Empty;
        /// <summary>
        /// Defaults to true, unlike the other fields, which start empty.
        /// </summary>
        private bool   m_onlyReserved      = true;
        private string m_templateName      = string.Empty;
        private string m_TaskDefinitionParent = string.Empty;
        private string m_taskName = string.Empty;
        #endregion
    }
}
