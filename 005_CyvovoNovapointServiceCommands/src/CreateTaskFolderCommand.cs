/*
 * Asks for a task folder with a given name under a parent folder id, and receives the new folder's
 * id and an error code. Encode writes the base header, the name, the parent id and the result.
 * Decode reads them back in the same order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateTaskFolderCommand : NovapointCommandBase
    {
        /// <summary>
        /// These are public fields rather than properties. The constructor sets them to an empty
        /// name and parent 0.
        /// </summary>
        public string TaskFolderName;
        public int TaskFolderParent;

        public CreateTaskFolderCommand()
            :base()
        {
            this.TaskFolderName = "";
            this.TaskFolderParent = 0;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        private CreateTaskFolderCommandResult m_result = new CreateTaskFolderCommandResult();
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.CREATE_TASKFOLDER; }
        }

        /// <summary>
        /// The name must be written before the parent id, because Decode reads a string first and
        /// then an int.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.TaskFolderName);
            stream.Write(this.TaskFolderParent);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string folderName;
            stream.Read(out folderName);
            this.TaskFolderName = folderName;

            // TaskFolder parent
            int taskFolderParent;
            stream.Read(out taskFolderParent);
            this.TaskFolderParent = taskFolderParent;

            m_result.Decode(stream);
        }
    }

    public class CreateTaskFolderCommandResult : ICommandResult
    {
        private int m_ErrorCode = -1;

        /// <summary>
        /// The -1 initializer is replaced by 0, and the folder id also starts at 0 until a handler
        /// or Decode sets them.
        /// </summary>
        public CreateTaskFolderCommandResult()
            : base()
        {
            m_ErrorCode = 0;
            this.TaskFolderId = 0;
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

        /// <summary>
        /// Writes the error code before the folder id. Decode reads them in that same order.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(this.m_ErrorCode);
            stream.Write(this.TaskFolderId);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out  this.m_ErrorCode);
            int taskFolderId;
            stream.Read(out taskFolderId);
            this.TaskFolderId = taskFolderId;
        }
        // The TaskFolder Id of the created TaskFolder
        public int TaskFolderId
        {
            get;
            set;
        }
    }
}
