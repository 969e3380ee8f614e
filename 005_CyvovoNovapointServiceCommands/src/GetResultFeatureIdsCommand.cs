/*
 * Requests the result feature ids for one task GUID, carrying a GetResultFeatureIdsCommandResult
 * in the same stream. Encode writes the base data, the GUID as text and the result. Decode reads
 * them back in that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;

	using Cyvovo.Novapoint.Service.Streaming;

    public class GetResultFeatureIdsCommand : NovapointCommandBase
	{
		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		private GetResultFeatureIdsCommandResult m_result = new GetResultFeatureIdsCommandResult();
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
				return Cyvovo.Novapoint.Service.Commands.CommandIds.GET_RESULT_FEATUREIDS;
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
			// new Guid throws if the string read is not in a GUID format, so the result is then
			// not decoded.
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
