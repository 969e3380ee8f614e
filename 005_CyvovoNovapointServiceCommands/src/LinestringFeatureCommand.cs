using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command for creating a new linestring feature
    /// </summary>
    public class LinestringFeatureCommand : NovapointCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LinestringFeatureCommand() : base()
        {
            // The lists start empty so Encode can write their counts without null checks.
            Attributes = new List<KeyValuePair<string, string>>();
            Vertexes = new List<Point>();
            m_result = new LinestringFeatureCommandResult();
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
            get { return CommandIds.LINESTRING_FEATURE; }
        }

        /// <summary>
        /// Encodes the command into the stream
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public override void  Encode(BinaryStream stream)
        {
	        // Field order on the wire: base header, mode, task, database, object id, attributes,
	        // update mode, vertexes, result.
	        base.Encode(stream);
            // Mode and UpdateMode are plain ints passed through without any range checks.
            stream.Write(Mode);
            // Both GUIDs travel as strings and are parsed back in Decode.
            stream.Write(TaskGUID.ToString());
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            // Attribute count precedes the pairs, each written as a key then a value; duplicate
            // keys are kept.
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> pair in Attributes)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value);
            }
            // UpdateMode sits between the attributes and the vertexes, so moving it shifts both
            // blocks.
            stream.Write(UpdateMode);

            // Vertex count precedes the points so the reader knows how many to decode.
            stream.Write(Vertexes.Count);
            foreach (Point p in Vertexes)
            {
                p.Encode(stream);
            }

            // The reply is carried after the arguments in the same message.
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
            // Throws on a malformed GUID string; the rest of the message is then not read.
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
            for (int i = 0; i < attrCount; i++)
            {
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }

            int updateMode;
            stream.Read(out updateMode);
            UpdateMode = updateMode;

            // Clearing makes a reused command take only the decoded vertexes.
            Vertexes.Clear();
            int vertexCount;
            stream.Read(out vertexCount);
            for (int i = 0; i < vertexCount; i++)
            {
                Point p = new Point();
                p.Decode(stream);
                Vertexes.Add(p);
            }

            // Read last to match Encode.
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
        /// Gets or sets the task GUID to which the linestring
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
        /// linestring feature
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the list of vertexes for the new
        /// linestring feature
        /// </summary>
        public List<Point> Vertexes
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

        private LinestringFeatureCommandResult m_result;
    }
}
