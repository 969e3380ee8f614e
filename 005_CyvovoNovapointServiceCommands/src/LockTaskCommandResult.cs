using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for an LockTask command
    /// </summary>
    public class LockTaskCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LockTaskCommandResult ()
        {
            // -100 stays the code until a reply is decoded or the code is set.
            ErrorCode = -100;
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void  Encode(BinaryStream stream)
        {
            // The reply carries only the error code.
            stream.Write(ErrorCode);
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void  Decode(BinaryStream stream)
        {
            int i;
            stream.Read(out i);
            ErrorCode = i;
        }

        /// <summary>
        /// Gets or sets the error code of the operation
        /// </summary>
        public int ErrorCode
        {
            get;
            set;
        }

    }
}
