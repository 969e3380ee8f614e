using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result.
    /// </summary>
    public class SetTerrainModelCommandResult : ICommandResult
    {
        /// <summary>
        /// Stays -1 until a decode or the setter changes it. There is no constructor resetting it,
        /// unlike the other result classes here.
        /// </summary>
        int m_ErrorCode = -1;

        /// <summary>
        /// Error code as expected from inner code.
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public void Encode(BinaryStream stream)
        {
            // The whole result is this one int, so both sides must read and write exactly one int.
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
    }
}
