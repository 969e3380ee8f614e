/*
 * Requests the numeric id of a task folder from its name; the name is streamed as a string, then
 * the embedded result.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskFolderIdFromNameCommand : NovapointCommandBase
    {
        /// <summary>
        /// A public field, not a property, set to an empty string by the constructor.
        /// </summary>
        public string TaskFolderName;

        /// <summary>
        /// Result returns this instance, so callers read the folder id from it after Decode.
        /// </summary>
        private GetTaskFolderIdFromNameCommandResult m_result = new GetTaskFolderIdFromNameCommandResult();

        public GetTaskFolderIdFromNameCommand()
        {
            this.TaskFolderName = "";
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
                return CommandIds.GET_TASKFOLDER_ID_FROM_NAME;
            }
        }
        #endregion

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(this.TaskFolderName);
            // The result follows the name in both directions, so a decoded command also carries
            // the returned folder id.
            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string taskFolderName;
            stream.Read(out taskFolderName);
            this.TaskFolderName = taskFolderName;

            this.m_result.Decode(stream);
        }
    }
}
