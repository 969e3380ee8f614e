/*
 * Streams a polyline as a vertex count followed by each PolylineVertex encoding itself. Decode
 * reads that count and rebuilds the list in place.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// Sequence of vertices with bulge values, streamed as a count followed by the vertices.
    /// </summary>
    public class Polyline : IStreaming
    {
        public List<PolylineVertex> Vertices { get; } = new List<PolylineVertex>();

        public void Encode(BinaryStream stream)
        {
            stream.Write(Vertices.Count);
            foreach (PolylineVertex v in Vertices)
            {
                v.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out int count);
            // Vertices has no setter, so the existing list is cleared and refilled; without this,
            // decoding twice would append.
            Vertices.Clear();
            for (int i = 0; i < count; i++)
            {
                PolylineVertex v = new PolylineVertex();
                v.Decode(stream);
                Vertices.Add(v);
            }
        }
    }
}
