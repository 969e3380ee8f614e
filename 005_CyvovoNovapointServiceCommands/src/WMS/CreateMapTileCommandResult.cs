/*
 * Holds a single error code, streamed as one int; it is 0 until set or decoded.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands.WMS
{
    public class CreateMapTileCommandResult : ICommandResult
    {
        int m_errorCode;

        public int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
            set
            {
                m_errorCode = value;
            }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
        }
    }
}
