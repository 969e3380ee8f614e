using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// One height found at a position: the height and the object and surface it lies on; streamed
    /// height, object id, surface name.
    /// </summary>
    public class HeightInfo : IStreaming
    {
        public double Height { get; set; }

        public long ObjectId { get; set; }

        public string SurfaceName { get; set; } = string.Empty;

        public void Encode(BinaryStream stream)
        {
            stream.Write(Height);
            stream.Write(ObjectId);
            stream.Write(SurfaceName);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out double height);
            stream.Read(out long objectId);
            stream.Read(out string surfaceName);
            Height = height;
            ObjectId = objectId;
            SurfaceName = surfaceName;
        }
    }
}
