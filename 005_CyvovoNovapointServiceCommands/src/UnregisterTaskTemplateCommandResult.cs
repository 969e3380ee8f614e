using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result.
    /// </summary>
    public class UnregisterTaskTemplateCommandResult : ICommandResult
    {
        /// <summary>
        /// The default is 0, because no constructor sets a different value.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public void Encode(BinaryStream stream)
        {
            // The result holds this one int only.
            stream.Write(ErrorCode);
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);
            this.ErrorCode = errorCode;
        }
    }
}
