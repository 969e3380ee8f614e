using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// The outcome of converting one object: the feature type it became, its attributes and its
    /// geometry (with header, or tag 0 for none); streamed in that order.
    /// </summary>
    public class ObjectConverted : IStreaming
    {
        public string FeatureTypeName { get; set; } = string.Empty;

        public List<KeyValuePair<string, string>> Attributes { get; set; } = new List<KeyValuePair<string, string>>();

        public Geometry.Geometry OutputGeometry { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(FeatureTypeName);
            stream.Write(Attributes);
            Geometry.Geometry.SaveToStream(stream, OutputGeometry);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out string name);
            FeatureTypeName = name;
            var attributes = new List<KeyValuePair<string, string>>();
            stream.Read(ref attributes);
            Attributes = attributes;
            OutputGeometry = Geometry.Geometry.CreateFromStream(stream);
        }
    }
}
