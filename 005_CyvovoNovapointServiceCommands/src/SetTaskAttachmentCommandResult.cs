/*
 * Holds only an error code, which streams as a single int.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result for the command <see cref="SetTaskAttachmentCommand"/>.
    /// </summary>
    public class SetTaskAttachmentCommandResult : ICommandResult, IStreaming
    {
        
        /// <inheritdoc />
        public SetTaskAttachmentCommandResult()
        {
            // Runs after the field initializer's -1, so a new result reports 0 until Decode
            // replaces it.
            m_ErrorCode = 0;
        }

        /// <summary>
        /// nominal = 0.
        /// </summary>
        public int ErrorCode
        {
            get => m_ErrorCode;
            set => m_ErrorCode = value;
        }

        #region Streaming
        /// <inheritdoc/>
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            // Reads directly into the backing field instead of going through the property.
            stream.Read(out m_ErrorCode);
        }
        #endregion Streaming

        #region Fields
        int m_ErrorCode = -1;
        #endregion Fields
    }
}
