/*
 * Wraps an error code that Encode writes as a single int.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Result of the command <see cref="SetTaskDefinitionNameCommand"/>.
    /// </summary>
    public class SetTaskDefinitionNameCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// 0 = nominal. 1 = NotNovapointTask.
        /// </summary>
        public int ErrorCode
        {
            get => m_ErrorCode;
            set => m_ErrorCode = value;
        }

        #region Streaming
        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            // Reads the code directly into the backing field.
            stream.Read(out m_ErrorCode);
            string tmp;
            stream.Read(out tmp);
        }
        #endregion Streaming

        #region Fields
        /// <summary>
        /// There is no constructor, so this -1 is the value until Decode sets it.
        /// </summary>
        private int m_ErrorCode = -1;
        #endregion Fields
    }
}
