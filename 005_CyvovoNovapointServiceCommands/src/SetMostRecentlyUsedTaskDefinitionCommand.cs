/*
 * Sends a task definition GUID for the set-most-recently-used-task-definition command, carrying a
 * SetMostRecentlyUsedTaskDefinitionCommandResult in the same stream. Encode writes the base data,
 * the GUID as text and the result. Decode reads in that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;

	using Cyvovo.Novapoint.Service.Streaming;

	public class SetMostRecentlyUsedTaskDefinitionCommand : NovapointCommandBase
    {
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        private SetMostRecentlyUsedTaskDefinitionCommandResult m_result = new SetMostRecentlyUsedTaskDefinitionCommandResult();
        public override Service.Commands.ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return Cyvovo.Novapoint.Service.Commands.CommandIds.SET_MOST_RECENTLYUSED_TASKDEFINITION;
            }
        }

        public override void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
			base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
			base.Decode(stream);
			string g;
			stream.Read(out g);
			// new Guid throws if the string is not in a GUID format, which stops Decode before the
			// result.
			m_TaskGUID = new Guid(g);
            m_result.Decode(stream);
        }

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

        /// <summary>
        /// Starts as Guid.Empty, which is encoded through ToString like any other GUID.
        /// </summary>
        private System.Guid m_TaskGUID = System.Guid.Empty;
    }
}
