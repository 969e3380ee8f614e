using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Geometry
{
    /// <summary>
    /// Base of every streamed geometry. The stream form is a header of two uints (type tag,
    /// spatial attribute type id) followed by the data of the concrete class. A null geometry is
    /// written as the single tag 0 (GeometryType.Unknown).
    /// </summary>
    public abstract class Geometry : IStreaming
    {
        /// <summary>
        /// Marker for a coordinate with no value, assigned as a literal so exact comparison works.
        /// </summary>
        public const double UNDEFINED_COORDINATE = -999999.0;

        protected uint m_type;
        protected uint m_spatialAttributeTypeId;

        protected Geometry(uint type)
        {
            m_type = type;
        }

        public uint Type => m_type;

        public abstract bool HasUndifinedZ { get; }

        public abstract int StreamSize { get; }

        /// <summary>
        /// Writes the header; subclasses write their data after it.
        /// </summary>
        public virtual void Encode(BinaryStream stream)
        {
            stream.Write(m_type);
            stream.Write(m_spatialAttributeTypeId);
        }

        /// <summary>
        /// Reads the header minus the type tag, which CreateFromStream (or a wrapper's factory)
        /// has already consumed to choose the class.
        /// </summary>
        public virtual void Decode(BinaryStream stream)
        {
            stream.Read(out m_spatialAttributeTypeId);
        }

        /// <summary>
        /// Writes a geometry with its header, or the tag 0 for null.
        /// </summary>
        public static void SaveToStream(BinaryStream stream, Geometry geometry)
        {
            if (geometry == null)
            {
                stream.Write((uint)GeometryType.Unknown);
                return;
            }
            geometry.Encode(stream);
        }

        /// <summary>
        /// Reads the type tag, builds the matching class and decodes it; the tag 0 or an unknown
        /// tag gives null.
        /// </summary>
        public static Geometry CreateFromStream(BinaryStream stream)
        {
            stream.Read(out uint type);
            Geometry geometry = Create((GeometryType)type);
            geometry?.Decode(stream);
            return geometry;
        }

        private static Geometry Create(GeometryType type)
        {
            switch (type)
            {
                case GeometryType.Point:
                    return new NDAPI_Point();
                case GeometryType.Polyline:
                    return new NDAPI_Polyline();
                case GeometryType.Circle:
                    return new NDAPI_Circle();
                case GeometryType.LineString:
                    return new NDAPI_LineString();
                case GeometryType.BoundedSurface:
                    return new NDAPI_BoundedSurface();
                case GeometryType.TinSurface:
                    return new NDAPI_TinSurface();
                case GeometryType.GridSurface:
                    return new NDAPI_GridSurface();
                case GeometryType.Annotation:
                    return new NDAPI_Annotation();
                case GeometryType.DesignPoint:
                    return new NDAPI_DesignPoint();
                case GeometryType.DesignCurve:
                    return new NDAPI_DesignCurve();
                case GeometryType.ExtrusionSolid:
                    return new NDAPI_ExtrusionSolid();
                case GeometryType.BoundedSolid:
                    return new NDAPI_BoundedSolid();
                case GeometryType.MultiGeometry:
                    return new NDAPI_MultiGeometry();
                case GeometryType.MultiPoint:
                    return new NDAPI_MultiPoint();
                case GeometryType.MultiCurve:
                    return new NDAPI_MultiCurve();
                case GeometryType.MultiSurface:
                    return new NDAPI_MultiSurface();
                case GeometryType.ParametricExtrusionSolid:
                    return new NDAPI_ParametricExtrusionSolid();
                case GeometryType.ParametricSweepSolid:
                    return new NDAPI_ParametricSweepSolid();
                case GeometryType.AlignmentDesignCurve:
                    return new NDAPI_AlignmentDesignCurve();
                case GeometryType.ExtendedDesignCurve:
                    return new NDAPI_ExtendedDesignCurve();
                case GeometryType.NurbsCurve:
                    return new NDAPI_NurbsCurve();
                case GeometryType.NurbsSurface:
                    return new NDAPI_NurbsSurface();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Base for curves; adds nothing to the stream format.
    /// </summary>
    public abstract class NDAPI_Curve : Geometry
    {
        public NDAPI_Curve(uint type) : base(type)
        {
        }

        public NDAPI_Curve(GeometryType type) : base((uint)type)
        {
        }

        public abstract bool IsClosed { get; set; }
    }
}
