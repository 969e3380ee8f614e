using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Result af commando <see cref="UseModuleLoginCommand"/>
    /// </summary>
    public class UseModuleLoginCommandResult : ICommandResult
    {
        /// <summary>
        /// The -1 initializer is always replaced by 0 in the constructor, so a fresh result reports
        /// 0.
        /// </summary>
        private int m_ErrorCode = -1;

        /// <summary>
        /// Opretter instans.
        /// </summary>
        public UseModuleLoginCommandResult()
        {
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
            // Reads straight into the backing field, so ErrorCode reflects whatever the other side
            // wrote.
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
