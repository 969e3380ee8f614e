/*
 * Carries only an error code for a presentation task, written and read as one int; it starts at
 * -100 until Decode or the handler sets it.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class PresentationTaskCommandResult : ICommandResult
    {
        public PresentationTaskCommandResult()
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
