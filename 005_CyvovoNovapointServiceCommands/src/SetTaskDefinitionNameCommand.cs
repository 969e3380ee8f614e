using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Sets a task definition name.
    /// </summary>
    /// <example language="csharp" title="Code to rename a task">
    /// Session s = new Session();
    /// CommandInvokerStrategy invokerStrategy = new CommandInvokerStrategy(s);
    /// var cmd = new SetTaskDefinitionNameCommand();
    /// cmd.TaskDefinition = new Guid("8D9F239E-779B-439E-85AF-3FD3426EDEDF");
    /// cmd.TaskDefinitionName = "newName";
    /// invokerStrategy.Invoke(cmd)
    /// </example>
    public class SetTaskDefinitionNameCommand : NovapointCommandBase
    {
        #region Streaming

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID is sent as text and parsed back in Decode, which throws on text that is not
            // a GUID.
            stream.Write(m_TaskDefinition.ToString());
            stream.Write(m_TaskDefinitionName);
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string tmp;
            stream.Read(out tmp);
            // The string must be a valid GUID or the Guid constructor throws.
            m_TaskDefinition = new Guid(tmp);
            stream.Read(out m_TaskDefinitionName);
            m_result.Decode(stream);
        }
        #endregion Streaming

        #region Command implementation
        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.SET_TASKDEFINITION_NAME;
        #endregion Command implementation

        #region Properties
        /// <summary>Task definition name.</summary>
        public string TaskDefinitionName
        {
            get => m_TaskDefinitionName;
            set => m_TaskDefinitionName = value;
        }
        /// <summary>GUID of the task definition.</summary>
        /// <returns></returns>
        public Guid TaskDefinition
        {
            get => m_TaskDefinition;
            set => m_TaskDefinition = value;
        }
        #endregion Properties

        #region Fields
        /// <summary>
        /// The default is a new random GUID, not Guid.Empty, so a command sent without setting
        /// TaskDefinition names a task that is unlikely to exist.
        /// </summary>
        private Guid m_TaskDefinition = Guid.NewGuid();
        private string m_TaskDefinitionName = "";
        private SetTaskDefinitionNameCommandResult m_result = new SetTaskDefinitionNameCommandResult();
        #endregion Fields
    }
}
