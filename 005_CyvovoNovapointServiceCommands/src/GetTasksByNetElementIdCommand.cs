/*
 * Sends an int net element id and a tag string, and carries the tasks found back in the embedded
 * result that Result returns.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{    
    public class GetTasksByNetElementIdCommand : NovapointCommandBase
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
            get
            {
                return CommandIds.GET_TASKSWITHOBJECTIDASRESULT_COMMAND;
            }
        }

        /// <summary>
        /// The result follows the tag, as Decode reads it.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.NetElementId);
            stream.Write(this.TAG);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // Read as an int to match NetElementId's type; Encode writes the id before the tag, so
            // it is read first.
            int netElementId;
            stream.Read(out netElementId);
            this.NetElementId = netElementId;

            string tag;
            stream.Read(out tag);
            this.TAG = tag;
            m_result.Decode(stream);
        }

        public int NetElementId { get; set; }
        public string TAG { get; set; }
        /// <summary>
        /// Readonly and created with the command, so Decode always fills the same result instance
        /// that Result returns.
        /// </summary>
        private readonly GetTasksByNetElementIdCommandResult m_result = new GetTasksByNetElementIdCommandResult();
    }
}
