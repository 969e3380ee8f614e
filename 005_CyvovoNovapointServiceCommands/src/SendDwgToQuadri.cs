/*
 * Sends a file name and gets back an error code together with a task GUID. The command writes its
 * base fields, the file name and then the embedded result, and Decode reads them in the same
 * order. The result writes its error code first and its GUID as text second.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SendDwgToQuadriCommand : NovapointCommandBase
    {
        private SendDwgToQuadriCommandResult m_result = new SendDwgToQuadriCommandResult();

        /// <summary>
        /// Empty by default, so a new command writes a non-null file name.
        /// </summary>
        private string m_Filename = "";

        public SendDwgToQuadriCommand()
        {
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.SEND_DWG_TO_QUADRI; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_Filename);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_Filename);

            m_result.Decode(stream);
        }

        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }
    }

    public class SendDwgToQuadriCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// Written as text after the error code and parsed back in Decode. Text that is not a GUID
        /// makes the Guid constructor throw a FormatException.
        /// </summary>
        private Guid m_TaskGUID = Guid.Empty;
        private int m_ErrorCode = -1;

        public SendDwgToQuadriCommandResult()
        {
            // Replaces the -1 initializer with 0.
            m_ErrorCode = 0;
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set
            {
                m_ErrorCode = value;
            }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
            stream.Write(m_TaskGUID.ToString());
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
            string buffer;
            stream.Read(out buffer);
            m_TaskGUID = new Guid(buffer);
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }
    }
}
