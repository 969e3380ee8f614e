/*
 * Stores a triangulated surface with an outer boundary, inner boundary rings, vertices and int
 * indexes. The stream order is the boundary as a count and points, then an int ring count with
 * each ring as its own count and points, then the vertices, then the indexes. Decode reads the
 * same order into new lists. It drops rings that have no points, so the ring list it rebuilds can
 * be shorter than the one that was encoded.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class TinSurfaceWithInnerBoundaries : IStreaming
    {
        /// <summary>
        /// Property initializers give every list a non-null empty value, so Encode works on a new
        /// instance.
        /// </summary>
        public List<Point> Boundary { get; set; } = new List<Point>();
        public List<List<Point>> InnerBoundaries { get; set; } = new List<List<Point>>();
        public List<Point> Vertices { get; set; } = new List<Point>();
        public List<int> Indexes { get; set; } = new List<int>();


        public void Encode(BinaryStream stream)
        {
            stream.Write(Boundary.Count);
            foreach (var point in Boundary)
                point.Encode(stream);

            // Every ring is written with its own count, even an empty ring, which becomes a lone
            // 0.
            stream.Write(InnerBoundaries.Count);
            foreach (var boundary in InnerBoundaries)
            {
                stream.Write(boundary.Count);
                foreach (var point in boundary)
                    point.Encode(stream);
            }

            stream.Write(Vertices.Count);
            foreach (var point in Vertices)
                point.Encode(stream);

            stream.Write(Indexes.Count);
            foreach (int i in Indexes)
                stream.Write(i);
        }

        public void Decode(BinaryStream stream)
        {
            // Decode replaces all four lists, so lists obtained earlier keep their old content.
            Boundary = new List<Point>();
            InnerBoundaries = new List<List<Point>>();
            Vertices = new List<Point>();
            Indexes = new List<int>();

            int boundaryCount;
            stream.Read(out boundaryCount);
            for (int i = 0; i < boundaryCount; i++)
            {
                Point point = new Point();
                point.Decode(stream);
                Boundary.Add(point);
            }

            int innerBoundaryCount;
            stream.Read(out innerBoundaryCount);
            for (int i = 0; i < innerBoundaryCount; i++)
            {
                int length;
                stream.Read(out length);
                // A ring with a length of 0 or less is read but not added. Because no points
                // follow its count, the stream stays aligned. For example, rings of lengths 4, 0
                // and 5 decode to two rings of 4 and 5 points.
                if (length > 0)
                {
                    var innerBoundary = new List<Point>();
                    for (int j = 0; j < length; j++)
                    {
                        Point point = new Point();
                        point.Decode(stream);
                        innerBoundary.Add(point);
                    }
                    InnerBoundaries.Add(innerBoundary);
                }
            }


            int vertexCount;
            stream.Read(out vertexCount);
            for (int i = 0; i < vertexCount; i++)
            {
                Point point = new Point();
                point.Decode(stream);
                Vertices.Add(point);
            }

            // Indexes come last, after every ring and vertex has been consumed.
            int indexesCount;
            stream.Read(out indexesCount);
            for (int i = 0; i < indexesCount; i++)
            {
                int id;
                stream.Read(out id);
                Indexes.Add(id);
            }
        }
    }
}
