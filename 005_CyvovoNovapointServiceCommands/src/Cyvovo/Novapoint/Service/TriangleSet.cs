/*
 * Holds a triangle set as uint indexes plus NDAPI_Point vertices. It streams an int count with the
 * indexes, then an int count with the vertices.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class TriangleSet : IStreaming
    {
        public List<uint> Indexes { get; set; } = new List<uint>();

        public List<NDAPI_Point> Vertices { get; set; } = new List<NDAPI_Point>();

        public void Encode(BinaryStream stream)
        {
            stream.Write(Indexes.Count);
            foreach (uint index in Indexes)
                stream.Write(index);

            // Indexes are written before vertices here, the reverse of the order used by the TIN
            // surface types.
            stream.Write(Vertices.Count);
            foreach (var point in Vertices)
                point.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            int indexesCount;
            stream.Read(out indexesCount);
            // Decode clears and refills the existing lists in place, so references obtained
            // through the properties see the new content.
            Indexes.Clear();
            for (int i = 0; i < indexesCount; i++)
            {
                uint index;
                stream.Read(out index);
                Indexes.Add(index);
            }

            int vertexCount;
            stream.Read(out vertexCount);
            Vertices.Clear();
            for (int i = 0; i < vertexCount; i++)
            {
                // Each vertex is created by the Geometry factory from the stream rather than by a
                // fresh point's Decode. The as cast yields null when the created object is not an
                // NDAPI_Point, and that value is added as it is.
                NDAPI_Point point = Geometry.Geometry.CreateFromStream(stream) as NDAPI_Point;
                Vertices.Add(point);
            }
        }
    }
}
