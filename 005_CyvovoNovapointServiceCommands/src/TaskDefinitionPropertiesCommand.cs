using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class to access task definition properties
    /// </summary>
    public class TaskDefinitionPropertiesCommand : NovapointCommandBase
    {
        #region public fields
        /// <summary>
        /// Task description name
        /// </summary>
        public const string TaskDescriptionName = "TaskDescription";

        /// <summary>
        /// Task name
        /// </summary>
        public const string TaskNameName = "TaskName";
        #endregion

        #region public properties
        /// <summary>
        /// <see cref="ICommand.Invoker"/>
        /// </summary>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // Dispatch is delegated to the strategy, which chooses the overload for this concrete
            // type.
            invokerStrategy.Invoke(this);
        }
        #endregion

        #region public properties
        /// <summary>
        /// get result of 'TaskdefinitionProperties' command. Read this only after <see cref="Invoke"/> was called.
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
        public override CommandIds CommandId { get { return CommandIds.TASKDEFINITION_PROPERTIES; } }

        /// <summary>
        /// <see cref="NovapointCommandBase.Encode"/>
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            // The base header is written first; Mode, the task GUID, the properties, UpdateMode
            // and the result block follow it.
            base.Encode(stream);
            // 0 := read
            // 1 := create/write 
            stream.Write(Mode);
            // The GUID is sent as a string; Decode parses it back with new Guid, which fails on a
            // malformed value.
            stream.Write(TaskGUID.ToString());
            // The count prefix lets the reader size the loop; no properties writes a single 0.
            stream.Write(Properties.Count);
            foreach (var p in Properties)
            {
                stream.Write(p.Key);
                stream.Write(p.Value);
            }
            // 0 := Create/Read only the given task,
            // 1 := Create/Read the entire task and the related ones
            stream.Write(UpdateMode);
            // The result block goes into the request too, so both directions share one layout.
            m_result.Encode(stream);
        }

        /// <summary>
        /// <see cref="NovapointCommandBase.Decode"/>
        /// </summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // Cleared before reading so that a reused command holds only the decoded pairs.
            Properties.Clear();
            // Mode
            string buffer;
            int i;
            // The same int local is reused for Mode, the property count and UpdateMode.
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

        // 0 := read properties, 1 := write them
        /// <summary>
        /// Get or set mode (0 for read, 1 for write).
        /// </summary>
        public Int32 Mode { get; set; }

        // Task GUID
        /// <summary>
        /// Get or set task GUID.
        /// </summary>
        public Guid TaskGUID { get; set; }

        // TaskDefinition properties 
        /// <summary>
        /// Get set properties for this task definition.
        /// </summary>
        public List<KeyValuePair<string, string>> Properties { get; set; }

        // 0 := Create/Read only the given task,
        // 1 := Create/Read the entire task and the related ones
        /// <summary>
        /// Get or set update mode: 
        /// <list type="bullet">
        ///     <item>0 -> Create/Read only the given task</item>
        ///     <item>~ -> Create/Read the entire task and the related ones</item>
        /// </list>
        /// </summary>
        public int UpdateMode {get; set;}
        
        #region private fields
        /// <summary>
        /// Created in the constructor and filled in place by Decode; Result returns this same
        /// instance.
        /// </summary>
        private TaskDefinitionPropertiesCommandResult m_result;
        #endregion

        #region constructor
        /// <summary>
        /// Construct a new instance
        /// </summary>
        public TaskDefinitionPropertiesCommand()
        {
            // Properties must be non-null because Encode writes its Count.
            Properties = new List<KeyValuePair<string, string>>();
            m_result = new TaskDefinitionPropertiesCommandResult();
        }
        #endregion
    }

    /// <summary>
    /// Class to get results from server (Novapoint)
    /// </summary>
    public class TaskDefinitionPropertiesCommandResult : ICommandResult, IStreaming
    {
        #region public properties
        /// <summary>
        /// Get or set status of transmission.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Get or set properties for this task definition.
        /// </summary>
        public List<KeyValuePair<string, string>> Properties { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// Construct a new instance.
        /// </summary>
        public TaskDefinitionPropertiesCommandResult()
        {
            // -100 stays the error code until a decoded reply replaces it.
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
            // ErrorCode comes before the property count, matching Encode.
            stream.Read(out i);
            ErrorCode = i;
            // The same local is reused as the number of key/value pairs that follow.
            stream.Read(out i);
            Properties.Clear();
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
