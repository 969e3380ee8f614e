/*
 * Carries only an error code, serialised as a single integer.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using Cyvovo.Novapoint.Service.Streaming;
	using Cyvovo.Novapoint.Service.Vision;

	public class SetQueryObjectIdsCommandResult : ICommandResult
	{
		private int m_ErrorCode = -1;
		public SetQueryObjectIdsCommandResult()
		{
			// Overwrites the -1 initializer, so a new result reports 0 until a value is set or
			// decoded.
			m_ErrorCode = 0;
		}

		public void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			stream.Write(m_ErrorCode);
		}

		public void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			stream.Read(out m_ErrorCode);
		}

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
	}
}
