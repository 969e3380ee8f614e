namespace Cyvovo.Novapoint.Service.Geometry
{
    /// <summary>
    /// Identifies the type of geometry
    /// </summary>
    public enum GeometryType : uint
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Point
        /// </summary>
        Point,
        /// <summary>
        /// Polyline
        /// </summary>
        Polyline,
        /// <summary>
        /// Arc through 3 points
        /// </summary>
        Arc3P,
        /// <summary>
        /// Circle
        /// </summary>
        Circle,
        /// <summary>
        /// LineString
        /// </summary>
        LineString,
        /// <summary>
        /// CompositeCurve
        /// </summary>
        CompositeCurve,
        /// <summary>
        /// BoundedSurface
        /// </summary>
        BoundedSurface,
        /// <summary>
        /// TinSurface
        /// </summary>
        TinSurface,
        /// <summary>
        /// GridSurface
        /// </summary>
        GridSurface,
        /// <summary>
        /// Annotation
        /// </summary>
        Annotation,
        /// <summary>
        /// DesignPoint
        /// </summary>
        DesignPoint,
        /// <summary>
        /// DesignCurve
        /// </summary>
        DesignCurve,
        /// <summary>
        /// ExtrusionSolid
        /// </summary>
        ExtrusionSolid,
        /// <summary>
        /// BoundedSolid
        /// </summary>
        BoundedSolid,
        /// <summary>
        /// MultiGeometry
        /// </summary>
        MultiGeometry = 0x10000,
        /// <summary>
        /// MultiPoint
        /// </summary>
        MultiPoint = 0x10001,
        /// <summary>
        /// MultiCurve
        /// </summary>
        MultiCurve = 0x10002,
        /// <summary>
        /// MultiSurface
        /// </summary>
        MultiSurface = 0x10003,
        /// <summary>
        /// ParametricExtrusionSolid
        /// </summary>
        ParametricExtrusionSolid = 0x10004,
        /// <summary>
        /// ParametricSweepSolid
        /// </summary>
        ParametricSweepSolid = 0x10005,
        /// <summary>
        /// AlignmentDesignCurve
        /// </summary>
        AlignmentDesignCurve = 0x10006,
        /// <summary>
        /// ExtendedDesignCurve
        /// </summary>
        ExtendedDesignCurve = 0x10007,
        /// <summary>
        /// NurbsCurve
        /// </summary>
        NurbsCurve = 0x10008,
        /// <summary>
        /// NurbsSurface
        /// </summary>
        NurbsSurface = 0x10009
    }
}
