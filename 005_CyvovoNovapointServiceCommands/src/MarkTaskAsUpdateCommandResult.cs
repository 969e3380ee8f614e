using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for a MarkTaskAsUpdate command
    /// </summary>
    public class MarkTaskAsUpdateCommandResult : ICommandResult
    {
        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            // The reply is only the error code.
            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        /// <summary>
        /// Gets or sets the result of the command
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode= value; }
        }

        /// <summary>
        /// No constructor overrides this, so a new result reports -1.
        /// </summary>
        private int m_ErrorCode = -1;
    }
}
