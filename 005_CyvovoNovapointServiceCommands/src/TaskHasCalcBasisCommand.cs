using System;
using System.Linq;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Asks whether a task has a calculation basis; the request carries only the task GUID after
    /// the base header.
    /// </summary>
    public class TaskHasCalcBasisCommand : NovapointCommandBase
    {
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        /// <summary>
        /// Command Id
        /// </summary>
        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.TASKHASCALCBASIS;
            }
        }

        #region public methods
        /// <summary>
        /// Encode into the stream the object
        /// </summary>
        /// <param name="stream">The stream to use</param>
        /// <seealso cref="Decode"/>
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // The GUID is sent as text; Decode parses it with new Guid, which throws on a bad
            // string.
            stream.Write(m_TaskGUID.ToString());
        }

        /// <summary>
        /// Decode the object from the stream
        /// </summary>
        /// <param name="stream">The stream to use</param>
        /// <seealso cref="Encode"/>
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);

            string buffer;
            stream.Read(out buffer);
            m_TaskGUID = new Guid(buffer);
        }
        #endregion

        #region public fields
        /// <summary>
        /// Task GUID
        /// </summary>
        /// <value>The task GUID</value>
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

        #region private fields
        private Guid m_TaskGUID = Guid.Empty;
        private TaskHasCalcBasisCommandResult m_result = new TaskHasCalcBasisCommandResult();
        #endregion
    }

    /// <summary>
    /// Reply whose wire layout is the HasCalcBasis flag followed by the error code.
    /// </summary>
    public class TaskHasCalcBasisCommandResult : ICommandResult, Streaming.IStreaming
    {
        public int ErrorCode { get { return m_ErrorCode; } set { m_ErrorCode = value; } }
        #region private fields
        private bool m_HasCalcBasis;
        private int m_ErrorCode = -1;
        #endregion
        #region constructor side
        /// <summary>
        /// Construct a new instance
        /// </summary>
        public TaskHasCalcBasisCommandResult()
        {
            // The constructor sets 0, overriding the field initializer of -1.
            m_ErrorCode = 0;
        }
        #endregion
        #region public methods
        /// <summary>
        /// Encode into the stream the object
        /// </summary>
        /// <param name="stream">The stream to use</param>
        /// <seealso cref="Decode"/>
        public void Encode(Streaming.BinaryStream stream)
        {
            // The flag comes before the error code; Decode must read them in the same order.
            stream.Write(m_HasCalcBasis);
            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// Decode the object from the stream
        /// </summary>
        /// <param name="stream">The stream to use</param>
        /// <seealso cref="Encode"/>
        public void Decode(Streaming.BinaryStream stream)
        {
            stream.Read(out m_HasCalcBasis);
            stream.Read(out m_ErrorCode);
        }
        #endregion
        #region public fields
        /// <summary>
        /// Gets a value indicating if the task has a calculation basis
        /// </summary>
        public bool HasCalcBasis
        {
            get
            {
                return m_HasCalcBasis;
            }
            set
            {
                m_HasCalcBasis = value;
            }
        }

        #endregion
    }

}
