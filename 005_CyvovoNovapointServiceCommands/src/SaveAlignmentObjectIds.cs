/*
 * Sends a task GUID, a list of alignment task identifiers stored as plain strings, and a
 * center-line task identifier string, and gets back an error code. Encode writes the GUID as text,
 * then a count and each string, then the center-line string, then the result. Decode reads them in
 * that order. Only the first GUID is parsed into a Guid. The listed strings and the center-line
 * value travel as they are and are not checked as GUIDs here.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SaveAlignmentObjectIdsCommand : NovapointCommandBase
    {
        private Guid m_taskGuid = Guid.Empty;
        private List<string> m_alignmentTaskGuidList;

        private string m_centerLineTaskGuid = "";

        /// <summary>
        /// Readonly, so Result and Decode always work on the same result object.
        /// </summary>
        private readonly SaveAlignmentObjectIdsCommandResult m_result = new SaveAlignmentObjectIdsCommandResult();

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
            get { return CommandIds.SAVE_ALIGNMENTOBJECTIDS; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(m_taskGuid.ToString());

            stream.Write(AlignmentTaskGUIDList.Count);
            foreach (string id in AlignmentTaskGUIDList)
            {
                stream.Write(id);
            }
            stream.Write(CenterLineTaskGuid);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string guid;
            stream.Read(out guid);
            // Text that is not a valid GUID makes this throw a FormatException before the list is
            // read.
            m_taskGuid = new Guid(guid);

            int count;
            stream.Read(out count);
            // The list is cleared in place, so a list set by a caller is emptied and refilled with
            // the decoded strings.
            AlignmentTaskGUIDList.Clear();
            for (int i = 0; i < count; i++)
            {
                string aliId;
                stream.Read(out aliId);
                AlignmentTaskGUIDList.Add(aliId);
            }

            stream.Read(out m_centerLineTaskGuid);
            m_result.Decode(stream);
        }

        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }

        public List<string> AlignmentTaskGUIDList
        {
            // The ??= pattern creates the list on first access, so Count and foreach in Encode
            // work on a new command.
            get { return m_alignmentTaskGuidList ?? (m_alignmentTaskGuidList = new List<string>()); }
            set { m_alignmentTaskGuidList = value; }
        }

        public string CenterLineTaskGuid
        {
            get { return m_centerLineTaskGuid; }
            set { m_centerLineTaskGuid = value; }
        }
    }

    public class SaveAlignmentObjectIdsCommandResult : ICommandResult, IStreaming
    {
        private int m_ErrorCode = -1;

        /// <summary>
        /// Replaces the -1 initializer with 0, so a new result starts at zero.
        /// </summary>
        public SaveAlignmentObjectIdsCommandResult()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
