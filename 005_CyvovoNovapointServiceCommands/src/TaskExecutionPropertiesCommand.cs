using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class to access task execution properties
    /// </summary>
    public class TaskExecutionPropertiesCommand : NovapointCommandBase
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
        /// get result of 'TaskExecutionProperties' command. Read this only after <see cref="Invoke"/> was called.
        /// </summary>
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }
        #endregion

        #region public properties
        /// <summary>
        /// <see cref="NovapointCommandBase.CommandId"/>
        /// </summary>
        public override CommandIds CommandId { get { return CommandIds.TASKEXECUTION_PROPERTIES; } }

        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            // Order after the base header: Mode, task GUID string, count-prefixed properties,
            // UpdateMode, result block.
            base.Encode(stream);
            // 0 := read
            // 1 := create/write 
            stream.Write(Mode);
            // Sent as a string; Decode turns it back into a Guid and throws if the text is not a
            // valid GUID.
            stream.Write(TaskGUID.ToString());
            stream.Write(Properties.Count);
            foreach (var p in Properties)
            {
                stream.Write(p.Key);
                stream.Write(p.Value);
            }
            // 0 := Create/Read only the given task,
            // 1 := Create/Read the entire task and the related ones
            stream.Write(UpdateMode);
            // The result is appended so the same layout serves the request and the reply.
            m_result.Encode(stream);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        /// <param name="stream"></param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // Cleared first so that repeated decoding does not accumulate pairs.
            Properties.Clear();
            // Mode
            string buffer;
            int i;
            // One int local is reused for Mode, the pair count and UpdateMode.
            stream.Read(out i); Mode = i;
            // Task GUID
            stream.Read(out buffer);
            TaskGUID = new Guid(buffer);
            // Properties
            stream.Read(out i);
            for (int j = 0; j < i; j++)
            {
                string key, val;
                stream.Read(out key);
                stream.Read(out val);
                Properties.Add(new KeyValuePair<string, string>(key, val));
            }
            // UpdateMode
            stream.Read(out i); UpdateMode = i;

            m_result.Decode(stream);
        }
        #endregion

        /// <summary>
        /// Get or set mode. <code>0</code> for read, <code>1</code> for write.
        /// </summary>
        public int Mode { get; set; }

        /// <summary>
        /// Get or set Task GUID.
        /// </summary>
        public Guid TaskGUID { get; set; }

        /// <summary>
        /// Get or set properties
        /// </summary>
        public List<KeyValuePair<string, string>> Properties { get; set; }

        // 0 := Create/Read only the given task,
        // 1 := Create/Read the entire task and the related ones
        /// <summary>
        /// Get or set update mode:
        /// <list type="bullet">
        ///     <item><code>0</code> -> Create/Read only the given task</item>
        ///     <item><code>~</code> -> Create/Read the entire task and the related ones</item>
        /// </list>
        /// </summary>
        public int UpdateMode { get; set; }

        #region private fields
        private TaskExecutionPropertiesCommandResult m_result;
        #endregion

        #region constructor
        /// <summary>
        /// Construct a new instance
        /// </summary>
        public TaskExecutionPropertiesCommand()
        {
            // Properties must exist before Encode reads its Count.
            Properties = new List<KeyValuePair<string, string>>();
            m_result = new TaskExecutionPropertiesCommandResult();
        }
        #endregion
    }

    /// <summary>
    /// Class to get results from server (Novapoint)
    /// </summary>
    public class TaskExecutionPropertiesCommandResult : ICommandResult, IStreaming
    {
        #region public properties
        /// <summary>
        /// Get or set status of transmission.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Get or set properties.
        /// </summary>
        public List<KeyValuePair<string, string>> Properties { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// Construct a new instance.
        /// </summary>
        public TaskExecutionPropertiesCommandResult()
        {
            // -100 is kept until a decoded reply sets the real code.
            ErrorCode = -100;
            Properties = new List<KeyValuePair<string, string>>();
        }
        #endregion

        #region public methods
        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(Properties.Count);
            foreach (var p in Properties)
            {
                stream.Write(p.Key);
                stream.Write(p.Value);
            }
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int i;
            // ErrorCode is read before the pair count, as Encode writes it.
            stream.Read(out i);
            ErrorCode = i;
            Properties.Clear();
            stream.Read(out i);
            for (int j = 0; j < i; j++)
            {
                string key, val;
                stream.Read(out key);
                stream.Read(out val);
                Properties.Add(new KeyValuePair<string, string>(key, val));
            }
        }
        #endregion
    }
}
