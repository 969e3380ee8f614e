using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// The active model: its name, id and the coordinate system it is in; streamed name, id (as
    /// text), coordinate system.
    /// </summary>
    public class ModelInfo : IStreaming
    {
        public string Name { get; set; } = string.Empty;

        public Guid Id { get; set; }

        public string CoordinateSystem { get; set; } = string.Empty;

        public void Encode(BinaryStream stream)
        {
            stream.Write(Name);
            stream.Write(Id.ToString());
            stream.Write(CoordinateSystem);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out string name);
            stream.Read(out string id);
            stream.Read(out string crs);
            Name = name;
            Id = new Guid(id);
            CoordinateSystem = crs;
        }
    }
}
