/*
 * Carries a project-selection request with no fields beyond the base command, and a result that
 * returns a path string and an error code. The command's Encode and Decode stream only the base
 * fields. The result's path and code move only through the result's own Encode and Decode.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SelectProjectCommand : NovapointCommandBase
    {
        private SelectProjectCommandResult m_result = new SelectProjectCommandResult();

        public SelectProjectCommand()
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
            get { return CommandIds.SELECT_PROJECT; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
        }
    }

    public class SelectProjectCommandResult : ICommandResult, IStreaming
    {
        private int m_ErrorCode = -1;
        /// <summary>
        /// Empty by default, so a new result writes a non-null path.
        /// </summary>
        private string m_NcpPath = "";

        public SelectProjectCommandResult()
        {
            // Replaces the -1 initializer with 0.
            m_ErrorCode = 0;
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            // The path goes before the error code, and Decode reads them in the same order.
            stream.Write(m_NcpPath);
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_NcpPath);
            stream.Read(out m_ErrorCode);
        }

        public string NcpPath
        {
            get { return m_NcpPath; }
            set { m_NcpPath = value; }
        }
    }
}
