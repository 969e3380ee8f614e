using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <inheritdoc/>
    public class DeleteAlignmentCommandResult : ICommandResult
    {
        private int m_ErrorCode = -1;

        /// <summary>
        /// Opretter instans.
        /// </summary>
        public DeleteAlignmentCommandResult()
        {
            // A fresh result reports 0, replacing the -1 initializer.
            m_ErrorCode = 0;
        }

        /// <summary>
        /// Encode result.
        /// </summary>
        /// <param name="stream"></param>
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// Decode result.
        /// </summary>
        /// <param name="stream"></param>
        public void Decode(BinaryStream stream)
        {
            // Reads directly into the backing field the ErrorCode property exposes.
            stream.Read(out m_ErrorCode);
        }
        #region Properties

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }
        #endregion
    }
   
}
