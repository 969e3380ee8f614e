using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for a LinestringFeature command
    /// </summary>
    public class LinestringFeatureCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LinestringFeatureCommandResult ()
        {
            // -100 marks a result with nothing decoded yet.
            ErrorCode = -100;
            Attributes = new List<KeyValuePair<string, string>>();
            Vertexes = new List<Point>();
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void  Encode(BinaryStream stream)
        {
            // Layout: error code, object id, type id, version, attributes, vertexes; Decode reads
            // in this order.
            stream.Write(ErrorCode);
            // The three ids are 64-bit and read back through one long local.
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
            // Vertex count precedes the points.
            stream.Write(Vertexes.Count);
            foreach (Point p in Vertexes)
            {
                p.Encode(stream);
            }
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
            // The same long local is reused for object id, type id and version.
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

            // Clearing keeps a reused result from appending vertexes.
            Vertexes.Clear();
            int vertexCount;
            stream.Read(out vertexCount);
            for (int r = 0; r < vertexCount; r++)
            {
                Point p = new Point();
                p.Decode(stream);
                Vertexes.Add(p);
            }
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
        /// List of points in the feature which was created on
        /// the server
        /// </summary>
        public List<Point> Vertexes
        {
            get;
            set;
        }
    }
}
