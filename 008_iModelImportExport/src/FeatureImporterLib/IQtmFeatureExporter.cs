/*
 * Declares a COM interface that takes layer objects through AddLayer and a file name, marshalled
 * as a BSTR, through Export. The two methods must keep this order to match their vtable slots.
 */
namespace FeatureImporterLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("CF9A1E43-FF31-4146-B3E9-BBB96A9EF94F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmFeatureExporter
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddLayer([In, MarshalAs(UnmanagedType.Interface)] QtmObjectLayer layer);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Export([In, MarshalAs(UnmanagedType.BStr)] string filename);
    }
}
