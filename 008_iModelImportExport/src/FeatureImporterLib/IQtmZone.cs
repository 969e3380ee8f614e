/*
 * Declares a COM interface for a named zone with planar extents, a ZoneType category and an
 * indexed set of rings. The rings are read as a count, then one GetRing call per index.
 */
namespace FeatureImporterLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("7EB1A750-A4D8-4D7B-93AE-6430AD456A13"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmZone
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y);
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetRingCount();
        /// <summary>
        /// Rings come back as QtmLine, the same type that IQtmFeature.GetSegment returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QtmLine GetRing([In] uint index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        ZoneType GetZoneType();
    }
}
