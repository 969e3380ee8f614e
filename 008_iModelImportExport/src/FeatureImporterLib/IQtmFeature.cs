/*
 * Declares a COM interface for a feature: a name, planar extents, indexed line segments and a
 * feature type. Its methods take vtable slots in the order written, so reordering them breaks
 * calls.
 */
namespace FeatureImporterLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("E5E47AC9-D9E9-4E25-AD3A-96AE88FFF853"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmFeature
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        /// <summary>
        /// Extents arrive per axis, min_x then max_x, then min_y and max_y, not as two corner
        /// points.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y);
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetSegmentCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QtmLine GetSegment([In] uint index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        FeatureType GetFeatureType();
    }
}
