/*
 * Carries only the error code for an alignment update, as one int that starts at -100 until Decode
 * or the handler sets it.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class UpdateReferencedAlignmentCommandResult : ICommandResult
	{
		public UpdateReferencedAlignmentCommandResult()
		{
			ErrorCode = -100;
		}

		public void Decode(BinaryStream stream)
		{
			int error;
			stream.Read(out error);
			ErrorCode = error;
		}

		public void Encode(BinaryStream stream)
		{
			stream.Write(ErrorCode);
		}

		public int ErrorCode
		{
			get;
			set;
		}
	}
}
