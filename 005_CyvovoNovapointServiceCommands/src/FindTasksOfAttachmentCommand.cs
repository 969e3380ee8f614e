using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Finds the tasks holding an attachment whose name matches File, using the rule selected by
    /// PathAndExtensionFlag.
    /// </summary>
    public class FindTasksOfAttachmentCommand : NovapointCommandBase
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
        /// get result of 'FindTasksOfAttachment'. Read this only after <see cref="Invoke"/> was called.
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
                return CommandIds.FIND_TASKS_OF_ATTACHMENT;
            }
        }

        // Encoding whole message into the stream
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // The file name is written before the match flag, and then the result block follows.
            stream.Write(m_File);
            // The flag is a long on the wire, so it must be read back into a long.
            stream.Write(m_PathAndExtensionFlag);

            m_result.Encode(stream);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">the stream to use</param>
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);

            stream.Read(out m_File);
            stream.Read(out m_PathAndExtensionFlag);

            m_result.Decode(stream);
        }
        #endregion

        #region File

        /// <summary>
        /// Name of the attached file
        /// </summary>
        /// <value>The name of the file</value>
        public string File
        {
            get
            {
                return m_File;
            }
            set
            {
                m_File = value;
            }
        }

        #endregion

        #region PathAndExtensionFlag

        /// <summary>
        /// If the filename has to be case sensitive or without its path/extension
        /// </summary>
        /// <value>
        /// 0 Full checking, 1 Extension checking only, 2 Path checking only, 3 Full checking but CASE INSENSITIVE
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
        /// <summary>
        /// Starts empty rather than null so that Encode always has a string to write.
        /// </summary>
        private string m_File = "";
        private FindTasksOfAttachmentCommandResult m_result = new FindTasksOfAttachmentCommandResult();
        #endregion
    }

    /// <summary>
    /// Class to get results from server (FindTasksOfAttachment)
    /// </summary>
    public class FindTasksOfAttachmentCommandResult : ICommandResult, Streaming.IStreaming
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
        #region private fields
        /// <summary>
        /// Left null until first use; the TaskGUIDList getter creates it lazily.
        /// </summary>
        private List<string> m_TaskGUIDs;
        private int m_ErrorCode = -1;
        #endregion
        #region constructor side
        /// <summary>
        /// Construct a new instance
        /// </summary>
        public FindTasksOfAttachmentCommandResult()
        {
            // The constructor sets 0, overriding the field initializer of -1.
            m_ErrorCode = 0;
        }
        #endregion

        #region TaskGUIDList

        /// <summary>
        /// List of Found task
        /// </summary>
        public List<string> TaskGUIDList
        {
            get
            {
                // Lazy creation means Encode and Decode never see a null list, even after a null
                // has been assigned through the setter.
                if (m_TaskGUIDs == null)
                {
                    m_TaskGUIDs = new List<string>();
                }
                return m_TaskGUIDs;
            }
            set
            {
                m_TaskGUIDs = value;
            }
        }

        #endregion

        #region methods for serialization
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Encode(Streaming.BinaryStream stream)
        {
            // The list comes before the error code, which is the reverse of most other replies
            // here; Decode follows the same order.
            stream.Write(TaskGUIDList.Count);
            foreach (string number in TaskGUIDList)
            {
                // GUIDs are kept and sent as plain strings and are never parsed here.
                stream.Write(number);
            }

            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Decode(Streaming.BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // Cleared before filling so that a reused result holds only the decoded GUIDs.
            TaskGUIDList.Clear();
            for (int i = 0; i < count; ++i)
            {
                string num;
                stream.Read(out num);
                TaskGUIDList.Add(num);
            }
            stream.Read(out m_ErrorCode);
        }
        #endregion
    }

}
