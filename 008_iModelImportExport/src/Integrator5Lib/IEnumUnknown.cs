/*
 * Declares an enumerator of untyped objects with one member, RemoteNext. Because rgelt receives a
 * single object, each call can carry back one element, and pceltFetched reports how many came.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("00000100-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumUnknown
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoteNext([In] uint celt, [Out, MarshalAs(UnmanagedType.IUnknown)] out object rgelt, out uint pceltFetched);
    }
}
