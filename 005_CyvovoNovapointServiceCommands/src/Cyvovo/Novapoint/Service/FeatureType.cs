using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// One feature type of a feature type group: id, version and name; streamed in that order.
    /// </summary>
    public class FeatureType : IStreaming
    {
        public int Id { get; set; }

        public short Version { get; set; }

        public string Name { get; set; } = string.Empty;

        public void Encode(BinaryStream stream)
        {
            stream.Write(Id);
            stream.Write(Version);
            stream.Write(Name);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out int id);
            stream.Read(out short version);
            stream.Read(out string name);
            Id = id;
            Version = version;
            Name = name;
        }
    }
}
