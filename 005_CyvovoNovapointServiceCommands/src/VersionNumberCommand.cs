/*
 * Asks for version information and has no fields of its own: Encode writes only the base header
 * followed by the result, and Decode reads the result back, so the result's four version parts and
 * its error code make up the whole payload.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class VersionNumberCommand : NovapointCommandBase
	{
		private VersionNumberCommandResult m_result;

		public VersionNumberCommand()
		{
			m_result = new VersionNumberCommandResult();
		}

		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		public override ICommandResult Result
		{
			get
			{
				return m_result;
			}
		}

		public override CommandIds CommandId
		{
			get { return CommandIds.VERSION_NUMBER; }
		}

		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);

			m_result.Encode(stream);
		}

		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);

			m_result.Decode(stream);
		}
	}
}
