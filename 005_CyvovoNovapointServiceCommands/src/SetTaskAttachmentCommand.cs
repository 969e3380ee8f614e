using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command to set a task attachment.
    /// </summary>
    /// <example language="csharp" title="Code to create a task attachment in EDMSPC.">
    /// Session s = new Session();
    /// CommandInvokerStrategy invokerStrategy = new CommandInvokerStrategy(s);
    /// var guid = result.TaskGuid;
    /// var cmd = new SetTaskAttachmentCommand();
    /// cmd.TaskGuid = guid;
    /// cmd.AttachmentFile = Path.Combine(Environment.CurrentDirectory, SrcDir, PngSrc);
    /// cmd.AttachmentName = "fondDePlanImage";
    /// invokerStrategy.Invoke(cmd);
    /// </example>
    public class SetTaskAttachmentCommand : NovapointCommandBase
    {
        /// <summary>
        /// The GUID starts empty and the strings start as "", so a command streamed without setting
        /// them sends these values.
        /// </summary>
        private Guid m_taskGuid = Guid.Empty;
        private string m_AttachmentFile = "";
        private string m_attachmentName = "";
        private readonly SetTaskAttachmentCommandResult m_result = new SetTaskAttachmentCommandResult();

        #region Command implementation
        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.SET_TASK_ATTACHMENT;
        #endregion  Command implementation

        #region Streaming
        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The task GUID is sent as text; Decode parses it with the Guid string constructor,
            // which throws on text that is not a GUID.
            stream.Write(m_taskGuid.ToString());
            // Only the file path string is sent, not the file contents.
            stream.Write(m_AttachmentFile);
            stream.Write(m_attachmentName);
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string tmp;
            stream.Read(out tmp);
            m_taskGuid = new Guid(tmp);
            // The strings are read directly into the backing fields, in the same order Encode
            // wrote them.
            stream.Read(out m_AttachmentFile);
            stream.Read(out m_attachmentName);
            m_result.Decode(stream);
        }
        #endregion Streaming

        #region Properties

        /// <summary>Task GUID.</summary>
        /// <returns></returns>
        public Guid TaskGuid
        {
            get => m_taskGuid;
            set => m_taskGuid = value;
        }

        /// <summary>
        /// File to attach.
        /// </summary>
        public string AttachmentFile
        {
            get => m_AttachmentFile;
            set => m_AttachmentFile = value;
        }

        /// <summary>
        ///  Name of the attachment.
        /// </summary>
        public string AttachmentName
        {
            get => m_attachmentName;
            set => m_attachmentName = value;
        }
        #endregion Properties
    }
}
