/*
 * Holds just an int error code, written and read as a single value; a fresh instance holds 0, the
 * default for an int field.
 */
using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateGenericAttributesFromTaskCommandResult : ICommandResult
    {
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
        }

        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        private int m_errorCode;
    }
}
