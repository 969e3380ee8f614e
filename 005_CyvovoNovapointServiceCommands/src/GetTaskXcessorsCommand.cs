/*
 * Requests task ids linked to a task under a tag, with a Predecessor flag, and carries the list
 * back. The command streams the base fields, the GUID text, the tag, the flag and then the result.
 * The result streams an error code, a count and that many strings. Each Decode reads the same
 * order and fills the existing objects.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskXcessorsCommand : NovapointCommandBase
    {
        public System.Guid TaskGUID = System.Guid.Empty;
        public string TAG;
        private GetTaskXcessorsCommandResult m_result = new GetTaskXcessorsCommandResult();

        public GetTaskXcessorsCommand() : base()
        {
            TaskGUID = Guid.Empty;
            TAG = "";
            Predecessor = true;
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            stream.Write(TAG);
            stream.Write(Predecessor);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string siteGuid;
            stream.Read(out siteGuid);
            this.TaskGUID = new System.Guid(siteGuid);
            // The same local that held the GUID text is reused to read the tag string.
            stream.Read(out siteGuid);
            this.TAG = siteGuid;
            bool pred;
            stream.Read(out pred);
            Predecessor = pred;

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
            get { return CommandIds.GET_TASK_XCESSORS; }
        }

        public bool Predecessor { get; set; }
    }

    public class GetTaskXcessorsCommandResult : ICommandResult, IStreaming
    {
        public GetTaskXcessorsCommandResult() : base()
        {
            // Stays -1 until a reply is decoded or a caller sets it.
            ErrorCode = -1;
            TaskXcessors = new List<string>();
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // The count goes first so Decode knows how many strings follow; for ["a", "b"] the
            // stream holds the code, 2, "a", "b".
            stream.Write(TaskXcessors.Count);
            foreach (string str in TaskXcessors)
                stream.Write(str);
        }

        public void Decode(BinaryStream stream)
        {
            Int32 iCode;
            stream.Read(out iCode);
            ErrorCode = iCode;

            // Cleared first so decoding into a reused result does not append to earlier entries.
            TaskXcessors.Clear();
            Int32 numTasks;
            stream.Read(out numTasks);
            for (int i = 0; i < numTasks; ++i)
            {
                string str;
                stream.Read(out str);
                TaskXcessors.Add(str);
            }
        }

        public int ErrorCode { get; set; }
        /// <summary>
        /// Encode reads Count, so the list must not be set to null before encoding.
        /// </summary>
        public List<string> TaskXcessors { get; set; }
    }
}
