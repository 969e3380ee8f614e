/*
 * Holds a task folder name and an error code, streamed as the int code followed by the string.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskFolderNameFromIdCommandResult : ICommandResult
    {
        private int m_ErrorCode = -1;

        public GetTaskFolderNameFromIdCommandResult()
        {
            m_ErrorCode = 0;
            // The name starts empty, and m_ErrorCode becomes 0 in place of its -1 initializer.
            this.TaskFolderName = "";
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.m_ErrorCode);
            stream.Write(this.TaskFolderName);
        }

        public void Decode(BinaryStream stream)
        {
            // The code comes first here; reading the name first would misread both fields.
            stream.Read(out m_ErrorCode);

            string taskFolderName;
            stream.Read(out taskFolderName);
            this.TaskFolderName = taskFolderName;
        }
        public string TaskFolderName { get; set; }
    }
}
