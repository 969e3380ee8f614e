/*
 * Requests the alignment object ids for one task, identified by a GUID, and carries a
 * GetAlignmentObjectIdsCommandResult in the same stream. Encode writes the base data, the task
 * GUID as a string, and then the result. Decode reads them back in that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;

	using Cyvovo.Novapoint.Service.Streaming;

	public class GetAlignmentObjectIdsCommand : NovapointCommandBase
    {
		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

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
				return Cyvovo.Novapoint.Service.Commands.CommandIds.GET_ALIGNMENTOBJECTIDS;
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
			// The GUID travels as text. new Guid throws a FormatException if the string read is
			// not in a GUID format, which stops Decode before the result is read.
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

		private Guid m_TaskGUID = Guid.Empty;

		private GetAlignmentObjectIdsCommandResult m_result = new GetAlignmentObjectIdsCommandResult();
    }
}
