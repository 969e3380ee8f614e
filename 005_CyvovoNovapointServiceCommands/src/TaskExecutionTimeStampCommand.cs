using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class to set and retrieve last execution time-stamp of this task
    /// </summary>
    public class TaskExecutionTimeStampCommand : NovapointCommandBase
    {
        /// <summary>
        /// Get or set Task GUID.
        /// </summary>
        public Guid TaskGUID { get; set; }
        /// <summary>
        /// Get or set time stamp.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Set to true only if TimeStamp has to be saved on Novapoint
        /// </summary>
        public bool SetTimeStamp { get; set; }

        #region public methods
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
        /// get result of the command.
        /// </summary>
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }
        #endregion

        /// <summary>
        /// <see cref="NovapointCommandBase.CommandId"/>
        /// </summary>
        public override CommandIds CommandId { get { return CommandIds.DCM_TASK_LASTEXECUTIONTIMESTAMP; } }

        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            // The flag goes before the optional time stamp so that Decode can tell whether to read
            // the long.
            stream.Write(SetTimeStamp);
            if (SetTimeStamp)
                stream.Write(TimeStamp.ToFileTime());
            m_result.Encode(stream);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            long i;
            bool b;
            // Task GUID
            string buffer;
            stream.Read(out buffer);
            TaskGUID = new Guid(buffer);
            // SetTimeStamp
            stream.Read(out b);
            SetTimeStamp = b;
            // Reads the long only when the flag was set, mirroring Encode; otherwise TimeStamp
            // keeps its current value.
            if (SetTimeStamp)
            { 
            //Time stamp
            stream.Read(out i); TimeStamp = DateTime.FromFileTime(i);
            }
            m_result.Decode(stream);
        }

        #region private fields
        private TaskExecutionTimeStampCommandResult m_result;
        #endregion

        #region constructor
        /// <summary>
        /// Construct a new instance.
        /// </summary>
        public TaskExecutionTimeStampCommand()
        {
            m_result = new TaskExecutionTimeStampCommandResult();
            // Defaults to the current local time, so an unset stamp is never earlier than 1601 and
            // ToFileTime does not throw.
            TimeStamp = DateTime.Now;
        }
        #endregion
    }
    /// <summary>
    /// Class to get results from server (Novapoint)
    /// </summary>
    public class TaskExecutionTimeStampCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// Get or set time stamp.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        #region public methods
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            // The time stamp is written before the error code; Decode reads them in the same
            // order.
            stream.Write(TimeStamp.ToFileTime());
            stream.Write(ErrorCode);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int i; long buffer;
            stream.Read(out buffer);
            // FromFileTime gives local time, so the stamp comes back in the local zone of the
            // reader.
            TimeStamp = DateTime.FromFileTime(buffer);
            stream.Read(out i); ErrorCode = i;
        }
        #endregion
        public int ErrorCode { get; set; }

        #region constructor
        /// <summary>
        /// Construct a new instance.
        /// </summary>
        public TaskExecutionTimeStampCommandResult()
        {
            ErrorCode = -100;
            // The default now-time keeps Encode from throwing on a DateTime before 1601.
            TimeStamp = DateTime.Now;
        }
        #endregion
    }
}
