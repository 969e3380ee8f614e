/*
 * Wraps a geometry with a list of string key/value attributes and streams both as one record. The
 * record holds the geometry's own encoding, then a 32-bit geometry type tag, an attribute count,
 * and each key and value as a length-prefixed UTF-16 string. The generic class owns the geometry
 * and fills GeometryType from its Type. The base class owns the attribute list and the tag, and
 * decoding reads the same fields in the same order.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Geometry
{
    public class NDAPI_GeometryWithAttributesT<T> : GeometryWithAttributesBase where T : Geometry, new()
    {
        public NDAPI_GeometryWithAttributesT()
        {
            Geometry = new T();
            GeometryType = (GeometryType)Geometry.Type;
        }

        public NDAPI_GeometryWithAttributesT(T geometry, 
            List<KeyValuePair<String, String>> attributes) : base(attributes)
        {
            // A null geometry is replaced by a default T, so Geometry and GeometryType are set
            // after construction.
            Geometry = (geometry == null) ? new T() : geometry;
            GeometryType = (GeometryType)Geometry.Type;
        }

        public override void Encode(BinaryStream stream)
        {
            Geometry.Encode(stream);    // Inlined to avoid sending as a geometry with redundant heading.
            base.Encode(stream);
        }
	
        public override void Decode(BinaryStream stream)
        {
            Geometry.Decode(stream);
            base.Decode(stream);
        }

        public T Geometry { get; set; }
    }

    public class GeometryWithAttributesBase : IStreaming
    {
        protected GeometryWithAttributesBase()
        {
            Attributes = new List<KeyValuePair<String, String>>();
        }

        protected GeometryWithAttributesBase(List<KeyValuePair<String, String>> attributes)
        {
            // A null list becomes an empty one, so Encode can read Attributes.Count.
            Attributes = (attributes == null) ? new List<KeyValuePair<String, String>>() : attributes;
        }

        public virtual void Encode(BinaryStream stream)
        {
            stream.Write((UInt32)GeometryType);
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<String, String> pair in Attributes)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value);
            }
        }

        public virtual void Decode(BinaryStream stream)
        {
            UInt32 geometryType;
            // Decoding overwrites GeometryType with the streamed tag, which can differ from the
            // value the constructor took from the geometry.
            stream.Read(out geometryType);
            GeometryType = (GeometryType)geometryType;

            // Existing attributes are dropped first so that decoding again does not append to old
            // ones.
            Attributes.Clear();
            int count;
            stream.Read(out count);
            for (int i = 0; i < count; ++i)
            {
                String key, value;
                stream.Read(out key);
                stream.Read(out value); 
                Attributes.Add(new KeyValuePair<String, String>(key, value));
            }
        }

        public List<KeyValuePair<String, String>> Attributes { get; set; }

        public GeometryType GeometryType { get; internal set; }
    }
}
