/*
 * Holds an error code and a System.Version, streamed as the int followed by the version's text.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskDefinitionVersionCommandResult : ICommandResult
    {
        public GetTaskDefinitionVersionCommandResult()
        {
            this.ErrorCode = 0;
            // new Version() prints as "0.0", which Decode can parse back with new Version(string).
            this.TaskVersion = new Version();
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.ErrorCode);

            stream.Write(this.TaskVersion.ToString());
        }

        public void Decode(BinaryStream stream)
        {
            int sizeofResult;
            stream.Read(out sizeofResult);
            this.ErrorCode = sizeofResult;

            string taskVersion;
            stream.Read(out taskVersion);
            // Text without at least a major and a minor part makes new Version(string) throw.
            this.TaskVersion = new Version(taskVersion);
        }

        public int ErrorCode { get; set; }
        public Version TaskVersion { get; set; }
    }
}
