using System;
using System.Linq;
using System.Text;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Fetches a named attachment of a task, matched according to PathAndExtensionFlag.
    /// </summary>
    public class GetTaskAttachmentCommand : NovapointCommandBase
    {
        #region public properties
        /// <summary>
        /// <see cref="ICommand.Invoker"/>
        /// </summary>
        /// <param name="invokerStrategy"></param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        #endregion

        #region public properties
        /// <summary>
        /// get result of 'GetTaskAttachment'. Read this only after <see cref="Invoke"/> was called.
        /// </summary>
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }
        #endregion

        #region + Command ID
        /// <summary>
        /// <see cref="NovapointCommandBase.CommandId"/>
        /// </summary>
        /// <value>The id of the command</value>
        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_TASK_ATTACHMENT;
            }
        }

        // Encoding whole message into the stream
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // Order after the base header: task GUID string, attachment name, then the long match
            // flag.
            stream.Write(m_TaskGUID.ToString());
            stream.Write(m_attachmentName);
            stream.Write(m_PathAndExtensionFlag);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">the stream to use</param>
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            string buffer;
            
            stream.Read(out buffer);
            // Parsed with new Guid, which throws if the text is malformed.
            m_TaskGUID = new Guid(buffer);
            stream.Read(out m_attachmentName);
            // Read into a long, matching the width Encode writes.
            stream.Read(out m_PathAndExtensionFlag);
        }
        #endregion

        #region TaskGUID

        /// <summary>
        /// Task GUID of the attachment to retrieve
        /// </summary>
        /// <value>The id of the task</value>
        public Guid TaskGUID
        {
            get
            {
                return m_TaskGUID;
            }
            set
            {
                m_TaskGUID = value;
            }
        }

        #endregion

        #region AttachmentName

        /// <summary>
        /// The name of the attachment to retrieve
        /// </summary>
        /// <value>The name of the attachment</value>
        public string AttachmentName
        {
            get
            {
                return m_attachmentName;
            }
            set
            {
                m_attachmentName = value;
            }
        }

        #endregion

        #region PathAndExtensionFlag

        /// <summary>
        /// If the filename has to be case sensitive or without its path/extension
        /// </summary>
        /// <value>
        /// 0 Full checking, 1 Extension checking only , 2 Path checking only, 3 Full checking but CASE INSENSITIVE
        /// <para>4 Extension checking only but CASE INSENSITIVE, 5 Path checking only but CASE INSENSITIVE</para>
        ///</value>
        public long PathAndExtensionFlag
        {
            get
            {
                return m_PathAndExtensionFlag;
            }
            set
            {
                m_PathAndExtensionFlag = value;
            }
        }
        private long m_PathAndExtensionFlag;

        #endregion

        #region private variables
        private Guid m_TaskGUID = Guid.Empty;
        /// <summary>
        /// Starts empty rather than null so that Encode always has a string to write.
        /// </summary>
        private string m_attachmentName = "";
        private GetTaskAttachmentCommandResult m_result = new GetTaskAttachmentCommandResult();
        #endregion
    }

    /// <summary>
    /// Class to get results from server (GetTaskAttachment)
    /// </summary>
    public class GetTaskAttachmentCommandResult : ICommandResult, Streaming.IStreaming
    {
        #region ErrorCode

        /// <summary>
        /// Get or set value indicating whether the command could be executed or not.
        /// </summary>
        /// <value><b><code>0</code></b> if OK, otherwise an error code
        /// </value>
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

        #endregion

        #region AttachmentFile

        /// <summary>
        /// The file name where the attached file is retrieved
        /// </summary>
        /// <value>The full path for the attachment file</value>
        public string AttachmentFile
        {
            get
            {
                return m_AttachmentFile;
            }
            set
            {
                m_AttachmentFile = value;
            }
        }

        #endregion

        #region private fields
        private int m_ErrorCode = -1;
        private string m_AttachmentFile = "";
        #endregion
        #region constructor side
        /// <summary>
        /// Construct a new instance
        /// </summary>
        public GetTaskAttachmentCommandResult()
        {
            // The constructor sets 0, overriding the field initializer of -1.
            m_ErrorCode = 0;
        }
        #endregion

        #region methods for serialization
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Encode(Streaming.BinaryStream stream)
        {
            // The path comes before the error code; Decode reads them in that order.
            stream.Write(m_AttachmentFile);

            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Decode(Streaming.BinaryStream stream)
        {
            stream.Read(out m_AttachmentFile);
            stream.Read(out m_ErrorCode);
        }
        #endregion
    }
}
