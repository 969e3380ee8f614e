// Stand-in for the host program's COMInterfaces type library: the standard IEnumUnknown, IPropertyBag and
// IErrorLog as that library imports them, and the host's alignment and property-owner interfaces (their
// IIDs here are the stand-in's own).
using System.Runtime.InteropServices;

namespace COMInterfaces
{
    [ComImport, Guid("00000100-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumUnknown
    {
        [PreserveSig]
        int Next([In] uint celt, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 0)] object[] rgelt, out uint pceltFetched);
        [PreserveSig]
        int Skip([In] uint celt);
        void Reset();
        void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumUnknown ppenum);
    }

    [ComImport, Guid("3127CA40-446E-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IErrorLog
    {
    }

    [ComImport, Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyBag
    {
        void Read([In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName, [In, Out] ref object pVar, [In, MarshalAs(UnmanagedType.Interface)] IErrorLog pErrorLog);
        void Write([In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName, [In] ref object pVar);
    }

    /// <summary>A host object whose named properties are read and written as a whole bag.</summary>
    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A01"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmPropertyOwner
    {
        void GetProperties([MarshalAs(UnmanagedType.Interface)] out IPropertyBag bag);
        void SetProperties([In, MarshalAs(UnmanagedType.Interface)] IPropertyBag bag);
    }

    /// <summary>A host alignment that takes its geometry as horizontal and vertical intersection points.</summary>
    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmAlignment3
    {
        void AddGeometric([In, MarshalAs(UnmanagedType.Interface)] IEnumUnknown horizontal, [In, MarshalAs(UnmanagedType.Interface)] IEnumUnknown vertical, [In, MarshalAs(UnmanagedType.BStr)] string name);
    }
}
