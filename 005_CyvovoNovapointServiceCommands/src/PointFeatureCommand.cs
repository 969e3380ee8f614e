using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command for creating a new point feature
    /// </summary>
    public class PointFeatureCommand : NovapointCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PointFeatureCommand() : base()
        {
            // Created here so Encode can use the list and the point without null checks.
            Attributes = new List<KeyValuePair<string, string>>();
            InsertionPoint = new Point();
            m_result = new PointFeatureCommandResult();
        }

        /// <summary>
        /// Invoke the command
        /// </summary>
        /// <param name="invokerStrategy">Command invokation strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Gets the result of this command
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Gets the Id of this command
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.POINT_FEATURE; }
        }

        /// <summary>
        /// Encodes the command into the stream
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public override void  Encode(BinaryStream stream)
        {
            // Layout: base header, mode, task, database, object id, attributes, update mode,
            // insertion point, result.
            base.Encode(stream);
            stream.Write(Mode);
            // Both GUIDs are sent as strings and parsed back in Decode.
            stream.Write(TaskGUID.ToString());
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            // Attribute count precedes the key and value pairs; duplicate keys are kept.
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> pair in Attributes)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value);
            }
            // UpdateMode sits before the point, so the point's position depends on it.
            stream.Write(UpdateMode);
            // A single point replaces the vertex list used by the linestring command.
            InsertionPoint.Encode(stream);
            // The reply is carried after the arguments.
            m_result.Encode(stream);
        }

        /// <summary>
        /// Decodes the command from the stream
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public override void  Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string tmpGuid;

            int mode;
            stream.Read(out mode);
            Mode = mode;
            stream.Read(out tmpGuid);
            // Throws on a malformed GUID string.
            TaskGUID = new Guid(tmpGuid);
            stream.Read(out tmpGuid);
            DBGUID = new Guid(tmpGuid);

            long oid;
            stream.Read(out oid);
            ObjectId = oid;

            // Clearing makes a reused command take only the decoded attributes.
            Attributes.Clear();
            int attrCount;
            string key;
            string value;
            stream.Read(out attrCount);
            for(int i = 0; i < attrCount; i++)
            {
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }

            int updateMode;
            stream.Read(out updateMode);
            UpdateMode = updateMode;
            // Decodes into the existing point, which must not be null.
            InsertionPoint.Decode(stream);
            m_result.Decode(stream);  
        }

        /// <summary>
        /// Gets or sets the mode of this command
        /// </summary>
        public int Mode
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the task GUID to which the point
        /// shall be added
        /// </summary>
        public Guid TaskGUID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the DB GUID to which the task will belong
        /// </summary>
        public Guid DBGUID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the object id (if)
        /// </summary>
        public long ObjectId
        {
            get;
            set;
        }
    
        /// <summary>
        /// Gets the list of attributes for the new
        /// point feature
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the insertion point of the new point
        /// feature
        /// </summary>
        public Point InsertionPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the update mode for this command
        /// </summary>
        public int UpdateMode
        {
            get;
            set;
        }

        private PointFeatureCommandResult m_result;
    }
}
