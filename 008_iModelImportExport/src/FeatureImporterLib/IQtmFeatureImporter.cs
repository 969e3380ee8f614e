/*
 * Declares a COM interface that takes a file name in Import and exposes planar extents and an
 * indexed set of layers. Callers read the layer count from GetLayerCount, then make one GetLayer
 * call per index.
 */
namespace FeatureImporterLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("4F53811E-993F-49EB-8DB3-10BDC07F2878"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmFeatureImporter
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y);
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetLayerCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QtmObjectLayer GetLayer([In] uint index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Import([In, MarshalAs(UnmanagedType.BStr)] string filename);
    }
}
