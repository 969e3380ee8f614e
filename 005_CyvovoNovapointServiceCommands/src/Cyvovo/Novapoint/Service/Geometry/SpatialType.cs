namespace Cyvovo.Novapoint.Service.Geometry
{
    /// <summary>
    /// spatial type: 2D or 3D
    /// </summary>
    public enum SpatialType : uint
    {
        /// <summary>
        /// 2d point
        /// </summary>
        POINT2D_T = 0,
        /// <summary>
        /// 3D point
        /// </summary>
        POINT3D_T = 1,
        /// <summary>
        /// 2D curve
        /// </summary>
        CURVE2D_T = 2,
        /// <summary>
        /// 3D curve
        /// </summary>
        CURVE3D_T = 3,
        /// <summary>
        /// 2D surface
        /// </summary>
        SURFACE2D_T = 4,
        /// <summary>
        /// 3D surface
        /// </summary>
        SURFACE3D_T = 5,
        /// <summary>
        /// 2D MultiPoint
        /// </summary>
        MULTIPOINT2D_T = 6,
        /// <summary>
        /// 3D MultiPoint
        /// </summary>
        MULTIPOINT3D_T = 7,
        /// <summary>
        /// 2D DesignPoint
        /// </summary>
        DESIGNPOINT2D_T = 8,
        /// <summary>
        /// 3D DesignPoint
        /// </summary>
        DESIGNPOINT3D_T = 9,
        /// <summary>
        /// 2D DesignCurve
        /// </summary>
        DESIGNCURVE2D_T = 10,
        /// <summary>
        /// 3D DesignCurve
        /// </summary>
        DESIGNCURVE3D_T = 11,
        /// <summary>
        /// solid
        /// </summary>
        SOLID_T = 12,
        /// <summary>
        /// 2D multi surface
        /// </summary>
        MULTISURFACE2D_T = 13,
        /// <summary>
        /// 3D multi surface
        /// </summary>
        MULTISURFACE3D_T = 14,
        /// <summary>
        /// 2D multi curve
        /// </summary>
        MULTICURVE2D_T = 15,
        /// <summary>
        /// 3D multi curve
        /// </summary>
        MULTICURVE3D_T = 16,
        /// <summary>
        /// Bentley Annotation Element
        /// </summary>
        ANNOTATION_T = 17,
        /// <summary>
        /// Isoline element for interpretation
        /// </summary>
        ISOLINE_T = 18,
        /// <summary>
        /// Topological Association list
        /// </summary>
        TOPOASSOCIATION_LIST_T = 19,
        /// <summary>
        /// Topological association
        /// </summary>
        TOPOASSOCIATION_T = 20
    }
}
