/*
 * Requests the object ids a named query holds for a task GUID, carrying a
 * GetQueryObjectIdsCommandResult in the same stream. The wire order is base data, the task GUID as
 * text, the query name, then the result.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;

	using Cyvovo.Novapoint.Service.Streaming;

    public class GetQueryObjectIdsCommand : NovapointCommandBase
	{
		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		private GetQueryObjectIdsCommandResult m_result = new GetQueryObjectIdsCommandResult();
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
				return Cyvovo.Novapoint.Service.Commands.CommandIds.GET_QUERY_OBJECTIDS;
			}
		}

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
			// new Guid throws if the text read is not a GUID, ending Decode before the query name
			// and the result.
			m_TaskGUID = new Guid(g);
			stream.Read(out m_queryName);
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

		private Guid m_TaskGUID = Guid.Empty;
		/// <summary>
		/// Starts empty, so an unset query name is sent as an empty string.
		/// </summary>
		private String m_queryName = "";
	}
}
