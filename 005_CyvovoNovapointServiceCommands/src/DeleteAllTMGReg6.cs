/*
 * Sends only a task GUID, after the base header, and gets back a single error code. Encode appends
 * the result's error code after the GUID text. Decode reads the GUID and then lets the result read
 * its error code.
 */
using System;
using System.Text;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    ///////////////////////////////////////////////
    /// \brief Call Novapoint Command
    ///////////////////////////////////////////////
    public class DeleteAllTMGReg6Command : NovapointCommandBase
    {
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
            get { return CommandIds.DELETE_ALL_TMGREG6; }
        }

        /// <summary>
        /// The result is created with the command, returned by Result and serialized at the end of
        /// both Encode and Decode.
        /// </summary>
        private DeleteAllTMGReg6CommandResult m_result = new DeleteAllTMGReg6CommandResult();

        // The registration task guid
        public Guid TaskGUID { get; set; }


        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            m_result.Encode(stream);
        }

        /// <summary>
        /// The GUID is read as text, and new Guid(string) throws on a null or malformed value
        /// before the result is read.
        /// </summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string taskguidString;
            stream.Read(out taskguidString);
            this.TaskGUID = new Guid(taskguidString);
            m_result.Decode(stream);
        }
    }

    /////////////// COMMAND RESULT ///////////////
    public class DeleteAllTMGReg6CommandResult : ICommandResult
    {
        private int m_ErrorCode = -1;

        /// <summary>
        /// The constructor replaces the -1 initializer, so a new result reports 0.
        /// </summary>
        public DeleteAllTMGReg6CommandResult()
            : base()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        // Printing
        public String print()
        {
            StringBuilder sb = new StringBuilder();
            return sb.ToString();
        }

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
    }
}
