using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for a MoveTaskToParent command
    /// </summary>
    public class MoveTaskToParentCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MoveTaskToParentCommandResult()
        {
            // Overrides the -1 initializer, so a new result reports 0.
            m_errorCode = 0;
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            // The reply carries only the error code.
            stream.Write(m_errorCode); 
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
        }

        /// <summary>
        /// Gets or sets the result of the task transfer
        /// </summary>
        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        private int m_errorCode = -1;
    }
}
