/*
 * Asks for the version of a task definition identified by a GUID; the GUID is streamed as text and
 * followed by the embedded result.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskDefinitionVersionCommand : NovapointCommandBase
    {
        private GetTaskDefinitionVersionCommandResult m_result = new GetTaskDefinitionVersionCommandResult();

        public GetTaskDefinitionVersionCommand()
        {
            this.TaskGUID = Guid.Empty;
        }

        #region ICommand Members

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
            get 
            {
                return CommandIds.GET_TASKDEFINITION_VERSION;
            }
        }
        #endregion

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(this.TaskGUID.ToString());
            // The result is written even in a request, so Encode and Decode always agree on the
            // layout.
            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string taskGUID;
            stream.Read(out taskGUID);
            // new Guid(string) throws FormatException on malformed text, so a bad stream fails
            // here before the result is read.
            this.TaskGUID = new Guid(taskGUID);

            this.m_result.Decode(stream);
        }

        public Guid TaskGUID { get; set; }
    }
}
