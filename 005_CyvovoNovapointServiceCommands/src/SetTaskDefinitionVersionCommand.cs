/*
 * Sends a task GUID and a version for its task definition and carries back an error code. Both
 * values go on the stream as text: the GUID through ToString and the Guid string constructor, the
 * version through Version.ToString and the Version string constructor. The result holds just the
 * error code.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SetTaskDefinitionVersionCommand : NovapointCommandBase
    {
        private SetTaskDefinitionVersionCommandResult m_result = new SetTaskDefinitionVersionCommandResult();

        public SetTaskDefinitionVersionCommand() : base()
        {
            TaskGUID = Guid.Empty;
            // new Version() is 0.0, and its text "0.0" parses back, so an unset version survives a
            // round trip.
            TaskVersion = new Version();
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
            get{return CommandIds.SET_TASKDEFINITION_VERSION;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            // Version 2.1.3 is written as "2.1.3" and Decode rebuilds an equal Version from it.
            // Components that were never defined stay undefined, so 2.1 comes back as 2.1, not
            // 2.1.0.0.
            stream.Write(TaskVersion.ToString());

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string taskTypeGuidStr;
            stream.Read(out taskTypeGuidStr);
            this.TaskGUID = new Guid(taskTypeGuidStr);

            string version;
            stream.Read(out version);
            // Throws on text that Version cannot parse, and the result is then never decoded.
            TaskVersion = new Version(version);

            m_result.Decode(stream);
        }

        public System.Guid TaskGUID { get; set; } = new System.Guid();

        public Version TaskVersion { get; set; } = new Version();
    }

    public class SetTaskDefinitionVersionCommandResult : ICommandResult, IStreaming
    {
        public SetTaskDefinitionVersionCommandResult() : base()
        {
            // Stays 0 until it is decoded or set.
            ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int iErrorCode;
            stream.Read(out iErrorCode);
            ErrorCode = iErrorCode;
        }

        public int ErrorCode { get; set; }
    }
}
