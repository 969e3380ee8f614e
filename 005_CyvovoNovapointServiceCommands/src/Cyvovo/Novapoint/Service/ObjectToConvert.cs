using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// An object to run through the conversion rules: its object type, the kind of its input
    /// geometry and the points of that geometry; streamed in that order.
    /// </summary>
    public class ObjectToConvert : IStreaming
    {
        public string ObjectType { get; set; } = string.Empty;

        public GeometryType InputGeometryType { get; set; }

        public List<Point> InputGeometry { get; set; } = new List<Point>();

        public void Encode(BinaryStream stream)
        {
            stream.Write(ObjectType);
            stream.Write((uint)InputGeometryType);
            stream.Write(InputGeometry.Count);
            foreach (Point p in InputGeometry)
            {
                p.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out string objectType);
            stream.Read(out uint geometryType);
            ObjectType = objectType;
            InputGeometryType = (GeometryType)geometryType;
            stream.Read(out int count);
            InputGeometry = new List<Point>();
            for (int i = 0; i < count; i++)
            {
                Point p = new Point();
                p.Decode(stream);
                InputGeometry.Add(p);
            }
        }
    }
}
