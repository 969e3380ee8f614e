using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// Location conditions of a query: a clipping polygon and a section of a reference link.
    /// Streamed as the polygon (count, points), then reflink id, from and to positions.
    /// </summary>
    public class LocationQuery : IStreaming
    {
        public List<Point> Polygon { get; set; } = new List<Point>();

        public int ReflinkId { get; set; }

        public double FromPosition { get; set; }

        public double ToPosition { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(Polygon.Count);
            foreach (Point p in Polygon)
            {
                p.Encode(stream);
            }
            stream.Write(ReflinkId);
            stream.Write(FromPosition);
            stream.Write(ToPosition);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out int count);
            Polygon = new List<Point>();
            for (int i = 0; i < count; i++)
            {
                Point p = new Point();
                p.Decode(stream);
                Polygon.Add(p);
            }
            stream.Read(out int reflinkId);
            stream.Read(out double from);
            stream.Read(out double to);
            ReflinkId = reflinkId;
            FromPosition = from;
            ToPosition = to;
        }
    }
}
