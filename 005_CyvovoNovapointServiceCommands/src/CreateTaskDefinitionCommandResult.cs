/*
 * Holds the reply to a task-definition request: an error code, then the GUID of the task sent as
 * text.
 */
using System;

using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateTaskDefinitionCommandResult : ICommandResult, IStreaming
    {


        /// <summary>
        /// The defaults are -1 and the empty GUID; no constructor changes them.
        /// </summary>
        private int m_ErrorCode = -1;
        private Guid m_TaskGUID = Guid.Empty;

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
            stream.Write(m_TaskGUID.ToString());
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);

            string sGuid;
            stream.Read(out sGuid);
            // Parsing throws if the received text is not a valid GUID.
            m_TaskGUID = new Guid(sGuid);

        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

    }
}
