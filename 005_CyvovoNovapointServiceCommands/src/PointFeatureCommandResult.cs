using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for a PointFeature command
    /// </summary>
    public class PointFeatureCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PointFeatureCommandResult ()
        {
            // -100 marks a result with nothing decoded yet.
            ErrorCode = -100;
            Attributes = new List<KeyValuePair<string, string>>();
            // Created here because Encode and Decode use the point without null checks.
            InsertionPoint = new Point();
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void  Encode(BinaryStream stream)
        {
            // Layout: error code, object id, type id, version, attributes, insertion point.
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
            // Attribute count precedes the key and value pairs.
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> pair in Attributes)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value);
            }
            InsertionPoint.Encode(stream);
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void  Decode(BinaryStream stream)
        {
            int i;
            stream.Read(out i);
            ErrorCode = i;

            long l;
            // One long local serves the object id, type id and version in turn.
            stream.Read(out l);
            ObjectId = l;
            stream.Read(out l);
            TypeId = l;
            stream.Read(out l);
            Version = l;

            // Clearing keeps a reused result from appending attributes.
            Attributes.Clear();
            int attrCount;
            string key;
            string value;
            stream.Read(out attrCount);
            for (int r = 0; r < attrCount; r++)
            {
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }
            // Decodes into the existing point, so it must not be null.
            InsertionPoint.Decode(stream);
        }

        /// <summary>
        /// Gets or sets the error code of the operation
        /// </summary>
        public int ErrorCode
        {
            get;
            set;
        }

        /// <summary>
        /// List of key value pairs of attribute name/value
        /// on the feature which was created on the server
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the object id of the feature
        /// on the server
        /// </summary>
        public long ObjectId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type id of the feature
        /// on the server
        /// </summary>
        public long TypeId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the version of the feature
        /// on the server
        /// </summary>
        public long Version
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the insertion point of the feature
        /// on the server
        /// </summary>
        public Point InsertionPoint
        {
            get;
            set;
        }
    }
}
