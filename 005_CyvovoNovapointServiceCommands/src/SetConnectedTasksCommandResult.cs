/*
 * Carries only an error code, written and read as one integer. There is no constructor, so a fresh
 * instance reports -1.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using Cyvovo.Novapoint.Service.Streaming;
	using Cyvovo.Novapoint.Service.Vision;

	public class SetConnectedTasksCommandResult : ICommandResult
	{
		private int m_ErrorCode = -1;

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
