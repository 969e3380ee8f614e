using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result.
    /// </summary>
    public class UpdateQueryObjectIdsCommandResult : ICommandResult
    {

        int m_ErrorCode = -1;

        /// <summary>
        /// Resets the error code from -1 to 0.
        /// </summary>
        public UpdateQueryObjectIdsCommandResult()
        {
            m_ErrorCode = 0;
        }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public void Encode(BinaryStream stream)
        {
            // This is the whole result, one int.
            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        /// <summary>
        /// Error code as expected from inner code.
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
