using System;
using System.Linq;
using System.Text;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class to embed a query from one task to another
    /// </summary>
    public class CopyQueryCommand : NovapointCommandBase
    {
        #region public properties
        /// <summary>
        /// <see cref="ICommand.Invoker"/>
        /// </summary>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        #endregion
        #region public properties
        /// <summary>
        /// get result of 'Copying a query'. Read this only after <see cref="Invoke"/> was called.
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
                return CommandIds.COPY_QUERY;
            }
        }

        // Encoding whole message into the stream
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public override void Encode(Streaming.BinaryStream stream)
        {
            // After the base header: the source GUID and query name, then the target GUID and
            // query name, then the result block.
            base.Encode(stream);

            // GUIDs travel as strings and are parsed back with new Guid, which throws on malformed
            // text.
            stream.Write(m_SourceTaskGUID.ToString());
            stream.Write(m_SourceQueryName);

            stream.Write(m_TargetTaskGUID.ToString());
            stream.Write(m_TargetQueryName);
            // The result is appended to the request so both directions share one layout.
            m_result.Encode(stream);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">the stream to use</param>
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            string buffer;

            // Source fields are read before target fields, matching Encode.
            stream.Read(out buffer);
            m_SourceTaskGUID = new Guid(buffer);
            stream.Read(out m_SourceQueryName);

            stream.Read(out buffer);
            m_TargetTaskGUID = new Guid(buffer);
            stream.Read(out m_TargetQueryName);
            m_result.Decode(stream);
        }
        #endregion

        #region public properties
        #region SourceTaskGUID

        /// <summary>
        /// Task GUID of the Task with the query to copy
        /// </summary>
        /// <value>The source task GUID</value>
        public Guid SourceTaskGUID
        {
            get
            {
                return m_SourceTaskGUID;
            }
            set
            {
                m_SourceTaskGUID = value;
            }
        }

        #endregion

        #region SourceQueryName

        /// <summary>
        /// Name of the query to copy
        /// </summary>
        /// <value>The name of the source query</value>
        public string SourceQueryName
        {
            get
            {
                return m_SourceQueryName;
            }
            set
            {
                m_SourceQueryName = value;
            }
        }

        #endregion

        #region TargetTaskGUID

        /// <summary>
        ///  Task GUID of the Task with (or without) query named the same to be updated
        /// </summary>
        /// <value>The target task GUID</value>
        public Guid TargetTaskGUID
        {
            get
            {
                return m_TargetTaskGUID;
            }
            set
            {
                m_TargetTaskGUID = value;
            }
        }

        #endregion

        #region TargetQueryName

        /// <summary>
        /// Name of the updated (created) query
        /// </summary>
        /// <value>The name of the target query</value>
        public string TargetQueryName
        {
            get
            {
                return m_TargetQueryName;
            }
            set
            {
                m_TargetQueryName = value;
            }
        }

        #endregion

        #endregion

        #region private variables
        private Guid m_SourceTaskGUID = Guid.Empty;
        /// <summary>
        /// Names start empty rather than null so that Encode always has a string to write.
        /// </summary>
        private string m_SourceQueryName = "";
        private Guid m_TargetTaskGUID = Guid.Empty;
        private string m_TargetQueryName = "";
        private CopyQueryCommandResult m_result = new CopyQueryCommandResult();
        #endregion
    }

    /// <summary>
    /// Class to get results from server (Novapoint)
    /// </summary>
    public class CopyQueryCommandResult : ICommandResult, Streaming.IStreaming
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
        private int m_ErrorCode = -1;
        #endregion
        #region constructor side
        /// <summary>
        /// Construct a new instance
        /// </summary>
        public CopyQueryCommandResult()
        {
            // The constructor sets 0, overriding the field initializer of -1, so an unused result
            // reads as OK.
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
            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream">The stream to use</param>
        public void Decode(Streaming.BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }
        #endregion
    }

}
