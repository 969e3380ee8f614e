/*
 * Holds the outcome of closing a temporary quadri: a GUID string and an integer error code,
 * written and read in that order.
 */
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;


namespace Cyvovo.Novapoint.Service.Commands
{
    public class CloseTempQuadriCommandResult : ICommandResult, IStreaming
    {

        private string m_GUID = "";
        private int m_ErrorCode = -1;

        /// <summary>
        /// The -1 field initializer is overwritten here, so a newly built result reports error code
        /// 0 until it is decoded or set.
        /// </summary>
        public CloseTempQuadriCommandResult()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_GUID);
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_GUID);
            stream.Read(out m_ErrorCode);
        }

        public string GUID
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

    }
}
