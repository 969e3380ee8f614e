/*
 * Holds the error code for a preserve request as one int; with no constructor it starts at 0
 * rather than the -100 used by several other results.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class PreserveDesignShapeFeaturesCommandResult : ICommandResult
    {
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int ec;
            stream.Read(out ec);
            ErrorCode = ec;
        }

        public int ErrorCode
        {
            get;
            set;
        }
    }
}
