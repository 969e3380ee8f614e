/*
 * Declares a COM interface for a polyline that adds width data and a closed flag to the vertex and
 * elevation members of IQtmPoints.
 */
namespace FeatureImporterLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("3850AD58-23D1-47C2-8B02-B629BDA1B2E7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmLine : IQtmPoints
    {
        /// <summary>
        /// The six IQtmPoints members are redeclared with new, in the same order, because a
        /// ComImport interface takes vtable slots only from its own declarations. Dropping them
        /// would shift HasWidth and the later methods onto the wrong slots.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new uint GetVertexCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetVertex([In] uint index, out double x, out double y);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool HasElevation();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new double GetElevation([In] uint index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetElevationExtents(out double min_z, out double max_z);
        /// <summary>
        /// Returns a WidthState rather than a bool, so it can tell no width, one constant width and
        /// varying width apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        WidthState HasWidth();
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetWidth([In] uint index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetConstantWidth();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsClosed();
    }
}
