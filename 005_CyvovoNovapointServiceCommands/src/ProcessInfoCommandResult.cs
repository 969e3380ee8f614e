/*
 * Carries only the error code answering a process message, as one int that starts at -100 until
 * Decode or the handler sets it.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class ProcessInfoCommandResult : ICommandResult
	{
		public ProcessInfoCommandResult()
		{
			ErrorCode = -100;
		}

		public void Encode(BinaryStream stream)
		{
			stream.Write(ErrorCode);
		}

		public void Decode(BinaryStream stream)
		{
			int error;
			stream.Read(out error);
			ErrorCode = error;
		}

		public int ErrorCode
		{
			get;
			set;
		}
	}
}
