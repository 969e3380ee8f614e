/*
 * Describes a request for the attachments of a task, selected by the task GUID, an attachment list
 * name and a 64-bit flag. Encode writes the base header, the GUID as text, the list name, the flag
 * and the embedded result. Decode reads the same order and overwrites each field.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskAttachmentsCommand : NovapointCommandBase
    {
        private Guid m_taskGuid = Guid.Empty;
        /// <summary>
        /// Unless a caller sets another name, the request asks for the list named
        /// "MiscProjectFiles".
        /// </summary>
        private string m_attachmentListName = "MiscProjectFiles";
        private readonly GetTaskAttachmentsCommandResult m_result = new GetTaskAttachmentsCommandResult();
        /// <summary>
        /// The flag is sent as a raw 64-bit value with no interpretation here, and it defaults to
        /// 0.
        /// </summary>
        private long m_PathAndExtensionFlag;

        public GetTaskAttachmentsCommand()
        {
        }

        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }

        public string AttachmentListName
        {
            get { return m_attachmentListName; }
            set { m_attachmentListName = value; }
        }

        public long PathAndExtensionFlag
        {
            get { return m_PathAndExtensionFlag; }
            set { m_PathAndExtensionFlag = value; }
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
            get { return CommandIds.GET_TASK_ATTACHMENTS; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_taskGuid.ToString());
            stream.Write(m_attachmentListName);
            stream.Write(m_PathAndExtensionFlag);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string v;
            stream.Read(out v);
            m_taskGuid = new Guid(v);
            stream.Read(out v);
            m_attachmentListName = v;
            // The flag is read as Int64, matching the long written by Encode; reading a narrower
            // type would shift every later value.
            Int64 vl;
            stream.Read(out vl);
            m_PathAndExtensionFlag = vl;
            m_result.Decode(stream);
        }
    }
}
