// Stand-in for the host program's qtmCommon type library: the naming, file-dialog, shell-item and progress
// interfaces its plug-ins implement or call (IIDs here are the stand-in's own).
using System.Runtime.InteropServices;

namespace qtmCommon
{
    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A11"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmName
    {
        void Get([MarshalAs(UnmanagedType.BStr)] out string descriptiveName);
        void Set([In, MarshalAs(UnmanagedType.BStr)] string descriptiveName);
    }

    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A12"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmCommonFile
    {
        void GetFilterExtensions([MarshalAs(UnmanagedType.BStr)] out string filterExtensions);
        void GetSaveDetails([MarshalAs(UnmanagedType.BStr)] out string defaultExtension, [MarshalAs(UnmanagedType.BStr)] out string defaultName, [MarshalAs(UnmanagedType.BStr)] out string filter);
    }

    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A13"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmCommonShellItems
    {
        void GetShellItems([MarshalAs(UnmanagedType.Interface)] out COMInterfaces.IEnumUnknown shellItems);
    }

    /// <summary>The host's progress display, told of a long task's range, progress and message.</summary>
    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A14"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmProgressVisitor
    {
        void SetProgressRange([In] int lower, [In] int upper);
        void UpdateProgress([In] int progress);
        void UpdateMessage([In, MarshalAs(UnmanagedType.BStr)] string message);
        void UserAborted(out bool aborted);
    }
}
