using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for a OpenTempQuadriCommand command
    /// </summary>
    public class OpenTempQuadriCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OpenTempQuadriCommandResult()
        {
            // Overrides the -1 initializer, so a new result reports 0.
            m_ErrorCode = 0;
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            // The GUID comes first so the error code can stay in the last position.
            stream.Write(m_GUID);
            stream.Write(m_ErrorCode); // MUST be last !!
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_GUID);
            // Read last to match Encode.
            stream.Read(out m_ErrorCode);

        }

        /// <summary>
        /// Gets or sets the GUID of the opened quadri
        /// </summary>
        public string GUID
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        /// <summary>
        /// Gets or sets the error code of the operation
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }


        private string m_GUID = "";
        private int m_ErrorCode = -1;
    }
}
