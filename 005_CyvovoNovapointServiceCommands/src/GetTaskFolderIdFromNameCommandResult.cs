/*
 * Holds a task folder id and an error code, both ints, streamed as the code and then the id.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskFolderIdFromNameCommandResult : ICommandResult
    {
        private int m_ErrorCode = -1;

        public GetTaskFolderIdFromNameCommandResult()
        {
            // Sets 0 after the -1 field initializer has run, so a new instance reports 0.
            m_ErrorCode = 0;
            this.TaskFolderId = 0;
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.m_ErrorCode);
            stream.Write(this.TaskFolderId);
        }

        public void Decode(BinaryStream stream)
        {
            // Reading straight into the field replaces any error code set earlier.
            stream.Read(out m_ErrorCode);

            int taskFolderId;
            stream.Read(out taskFolderId);
            this.TaskFolderId = taskFolderId;
        }

        public int TaskFolderId { get; set; }
    }
}
