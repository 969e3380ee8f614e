/*
 * Turns a type code read from the stream into a geometry-with-attributes wrapper and decodes it.
 * CreateFromStream reads a uint and passes it to Create, which returns an
 * NDAPI_GeometryWithAttributesT over the matching geometry class. That wrapper's Decode then reads
 * the rest of the record, so the stream must be positioned at the uint code when this is called.
 */
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.Reader;
using Cyvovo.Novapoint.Service.Streaming;
 
 namespace Cyvovo.Novapoint.Service.Geometry 
{
    public static class NDAPI_GeometryWithAttributesTFactory
    {
        /// <summary>
        /// For an unmapped code, Create returns null and the null-conditional call skips Decode.
        /// Null is returned with the stream left just after the code.
        /// </summary>
        internal static GeometryWithAttributesBase CreateFromStream(BinaryStream stream)
        {
            stream.Read(out uint type);
            var geometry = Create((GeometryType)type);
            geometry?.Decode(stream);
            return geometry;
        }
        /// <summary>
        /// Each listed GeometryType maps to one wrapper over the class of the same kind. A geometry
        /// class without a case here falls to the default branch and reads back as null.
        /// </summary>
        private static GeometryWithAttributesBase Create(GeometryType type)
        {
            switch (type)
            {
                case GeometryType.Point:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_Point>();
                case GeometryType.Polyline:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_Polyline>();
                case GeometryType.Circle:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_Circle>();
                case GeometryType.BoundedSurface:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_BoundedSurface>();
                case GeometryType.TinSurface:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_TinSurface>();
                case GeometryType.GridSurface:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_GridSurface>();
                case GeometryType.MultiGeometry:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_MultiGeometry>();
                case GeometryType.Annotation:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_Annotation>();
                case GeometryType.DesignPoint:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_DesignPoint>();
                case GeometryType.DesignCurve:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_DesignCurve>();
                case GeometryType.ExtendedDesignCurve:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_ExtendedDesignCurve>();
                case GeometryType.ExtrusionSolid:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_ExtrusionSolid>();
                case GeometryType.BoundedSolid:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_BoundedSolid>();
                case GeometryType.LineString:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_LineString>();
                case GeometryType.MultiPoint:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_MultiPoint>();
                case GeometryType.MultiCurve:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_MultiCurve>();
                case GeometryType.MultiSurface:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_MultiSurface>();
                case GeometryType.ParametricExtrusionSolid:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_ParametricExtrusionSolid>();
                case GeometryType.ParametricSweepSolid:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_ParametricSweepSolid>();
                case GeometryType.NurbsCurve:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_NurbsCurve>();
                case GeometryType.NurbsSurface:
                    return new NDAPI_GeometryWithAttributesT<NDAPI_NurbsSurface>();
                // Unknown codes give null instead of throwing, so callers must check the result.
                default:
                    return null;
            }
        }
    }
}
