/*
 * Asks for a task, identified by GUID, to be run with an integer verb, and gets back only an error
 * code. Encode writes the base fields, the GUID as text, the verb and then the result. Decode
 * reads the same fields in the same order, so a change to one method must be matched in the other.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class RunTaskDefinitionCommand : NovapointCommandBase
    {
        private Guid m_TaskGUID = Guid.Empty;
        private RunTaskDefinitionCommandResult m_result = new RunTaskDefinitionCommandResult();

        public RunTaskDefinitionCommand()
        {
            TaskPerformerVerb = 0;
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // Guid.ToString() gives the hyphenated 36-character form, which the Guid(string)
            // constructor in Decode parses back.
            stream.Write(m_TaskGUID.ToString());
            stream.Write(TaskPerformerVerb);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string buffer;
            stream.Read(out buffer);
            // Text that cannot be parsed as a GUID makes this constructor throw a FormatException,
            // and the rest of the stream is left unread.
            m_TaskGUID = new Guid(buffer);
            int verb;
            stream.Read(out verb);
            TaskPerformerVerb = verb;
            m_result.Decode(stream);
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
            get { return CommandIds.RUN_TASKDEFINITION; }
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        public int TaskPerformerVerb { get; set; }
    }

    public class RunTaskDefinitionCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// No constructor resets this, unlike most other results here, so a new result reports -1
        /// until it is set or decoded.
        /// </summary>
        private int m_ErrorCode = -1;

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
