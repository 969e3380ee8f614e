/*
 * Requests a task folder's name from its integer id; the id is streamed, then the embedded result.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskFolderNameFromIdCommand : NovapointCommandBase
    {
        /// <summary>
        /// A public field that defaults to 0 and is written and read as an int.
        /// </summary>
        public int TaskFolderId;

        /// <summary>
        /// Result returns this instance, so the folder name is read from it after Decode.
        /// </summary>
        private GetTaskFolderNameFromIdCommandResult m_result = new GetTaskFolderNameFromIdCommandResult();

        public GetTaskFolderNameFromIdCommand()
        {
            this.TaskFolderId = 0;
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
                return CommandIds.GET_TASKFOLDER_NAME_FROM_ID;
            }
        }
        #endregion

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.TaskFolderId);
            // Writing the result after the id lets the same layout carry the reply, and Decode
            // reads it from that position.
            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int taskFolderId;
            stream.Read(out taskFolderId);
            this.TaskFolderId = taskFolderId;

            this.m_result.Decode(stream);
        }
    }
}
