/*
 * Stores a triangulated surface as three lists: boundary points, vertices and int indexes. Each
 * list is written as an int count followed by its items, in the order boundary, vertices, indexes.
 * Decode reads them back in the same order into newly allocated lists.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class TinSurface : IStreaming
    {
        /// <summary>
        /// All three lists start empty so Encode can run on a new instance and write three 0
        /// counts.
        /// </summary>
        public TinSurface()
        {
            Boundary = new List<Point>();
            Vertices = new List<Point>();
            Indexes = new List<int>();
        }

        public List<Point> Boundary { get; set; }
        public List<Point> Vertices { get; set; }
        public List<int> Indexes { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(Boundary.Count);
            foreach (var point in Boundary)
                point.Encode(stream);
            stream.Write(Vertices.Count);
            foreach (var point in Vertices)
                point.Encode(stream);
            stream.Write(Indexes.Count);
            // Each index is written as a single int, with no check against the vertex count.
            foreach (int i in Indexes)
                stream.Write(i);
        }

        public void Decode(BinaryStream stream)
        {
            // New lists are allocated rather than the old ones cleared, so lists held by callers
            // keep their old content. A count of 0 or less leaves that list empty.
            Boundary = new List<Point>();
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

            int vertexCount;
            stream.Read(out vertexCount);
            for (int i = 0; i < vertexCount; i++)
            {
                Point point = new Point();
                point.Decode(stream);
                Vertices.Add(point);
            }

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
