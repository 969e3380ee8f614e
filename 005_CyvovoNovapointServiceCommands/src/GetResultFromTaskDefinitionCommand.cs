/*
 * Requests the result of a task definition, identified by a GUID, and carries a
 * GetResultFromTaskDefinitionCommandResult in the same stream. Encode writes the base data, the
 * GUID as text and the result. Decode reads in the same order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;

	using Cyvovo.Novapoint.Service.Streaming;

	public class GetResultFromTaskDefinitionCommand : NovapointCommandBase
	{
		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		private GetResultFromTaskDefinitionCommandResult m_result = new GetResultFromTaskDefinitionCommandResult();
		public override Service.Commands.ICommandResult Result
		{
			get
			{
				return m_result;
			}
		}

		public override Service.Commands.CommandIds CommandId
		{
			get
			{
				return Cyvovo.Novapoint.Service.Commands.CommandIds.GET_RESULT_FROM_TASKDEFINITION;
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
			// new Guid throws if the text is not a GUID, stopping Decode before the result is
			// read.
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

		private System.Guid m_TaskGUID = System.Guid.Empty;
	}
}
