using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result.
    /// </summary>
    public class SetTaskAttachmentsCommandResult : ICommandResult
    {

        /// <summary>
        /// Starts at -1, but the constructor sets it to 0, so a fresh result reports 0 until a
        /// decode or the setter changes it.
        /// </summary>
        int m_ErrorCode = -1;

        public SetTaskAttachmentsCommandResult()
        {
            m_ErrorCode = 0;
        }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public void Encode(BinaryStream stream)
        {
            // The result holds only this integer, so Encode and Decode must stay one int each to
            // keep the stream aligned.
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
