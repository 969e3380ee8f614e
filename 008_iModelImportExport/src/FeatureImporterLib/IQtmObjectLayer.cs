/*
 * Declares a COM interface for a named layer that holds three separate indexed collections:
 * features, zones and point clouds. Each is read as a count, then one fetch per index that returns
 * an interface pointer wrapped by the runtime.
 */
namespace FeatureImporterLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("94F07CB2-C166-432A-91BA-0526DE02D8E2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmObjectLayer
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetFeatureCount();
        /// <summary>
        /// A uint index rules out negative values at the call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QtmFeature GetFeature([In] uint index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetZoneCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QtmZone GetZone([In] uint index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetPointCloudCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QtmPointCloud GetPointCloud([In] uint index);
    }
}
