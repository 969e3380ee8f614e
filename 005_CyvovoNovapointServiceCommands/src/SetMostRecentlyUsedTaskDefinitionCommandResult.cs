/*
 * Carries only an error code, serialised as a single integer.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using Cyvovo.Novapoint.Service.Streaming;
	using Cyvovo.Novapoint.Service.Vision;

	public class SetMostRecentlyUsedTaskDefinitionCommandResult : ICommandResult
    {		
		public SetMostRecentlyUsedTaskDefinitionCommandResult()
		{
			// Runs after the field initializer, so the -1 below is overwritten and a new result
			// reports 0.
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

		private int m_ErrorCode = -1;
    }
}
