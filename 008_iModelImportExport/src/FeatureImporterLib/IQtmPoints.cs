/*
 * Declares a COM interface for a list of vertices: a count, x and y per index, optional elevation
 * per index, and separate planar and elevation extents. IQtmLine repeats these members ahead of
 * its own.
 */
namespace FeatureImporterLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("6461441B-5344-414D-87C7-E175A657969A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmPoints
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y);
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetVertexCount();
        /// <summary>
        /// Each call returns one vertex through out parameters, so reading n vertices takes n
        /// calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetVertex([In] uint index, out double x, out double y);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool HasElevation();
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetElevation([In] uint index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetElevationExtents(out double min_z, out double max_z);
    }
}
