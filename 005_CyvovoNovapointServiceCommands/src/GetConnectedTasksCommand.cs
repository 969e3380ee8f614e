/*
 * Requests the tasks connected to a task GUID under a named query, carrying a
 * GetConnectedTasksCommandResult in the same stream. The wire order is base data, the task GUID as
 * a string, the query name, then the result. Decode must read in exactly that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;

	using Cyvovo.Novapoint.Service.Streaming;

    public class GetConnectedTasksCommand : NovapointCommandBase
	{
		private Guid m_TaskGUID = Guid.Empty;
		/// <summary>
		/// Starts as an empty string, so an unset query name is sent as an empty string.
		/// </summary>
		private String m_queryName = "";

		public override void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			base.Encode(stream);
			stream.Write(m_TaskGUID.ToString());
			stream.Write(m_queryName);
			m_result.Encode(stream);
		}

		public override void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			base.Decode(stream);
			string g;
			stream.Read(out g);
			// new Guid throws if the stream holds text that is not a GUID. That stops Decode
			// before the query name and the result are read.
			m_TaskGUID = new Guid(g);
			stream.Read(out m_queryName);
			m_result.Decode(stream);
		}

		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		private GetConnectedTasksCommandResult m_result = new GetConnectedTasksCommandResult();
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
				return Cyvovo.Novapoint.Service.Commands.CommandIds.GET_CONNECTED_TASKS;
			}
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

		public string QueryName
		{
			get
			{
				return m_queryName;
			}
			set
			{
				m_queryName = value;
			}
		}
	}
}
