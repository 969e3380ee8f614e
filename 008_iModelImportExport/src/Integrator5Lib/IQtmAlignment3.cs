/*
 * Declares a COM interface that extends IQtmAlignment2 with a name, an alignmentType and
 * EnumAlignment. EnumAlignment returns separate horizontal and vertical enumerators for a chosen
 * alignmentPointType and footprint flag.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("6DA01070-A963-4D60-AC61-C2305755196B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmAlignment3 : IQtmAlignment2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetName([Out, MarshalAs(UnmanagedType.BStr)] out string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetAlignmentType(out alignmentType at);
        /// <summary>
        /// Both results are IEnumUnknown, so their elements arrive one RemoteNext call at a time as
        /// untyped objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumAlignment([In] alignmentPointType pointType, [In] bool footPrint, [Out, MarshalAs(UnmanagedType.Interface)] out IEnumUnknown horizontal, [Out, MarshalAs(UnmanagedType.Interface)] out IEnumUnknown vertical);
    }
}
