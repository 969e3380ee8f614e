// Stand-in for the host program's ImportersLib type library: the alignment importer plug-in interface
// (IID here is the stand-in's own).
using System.Runtime.InteropServices;

namespace ImportersLib
{
    /// <summary>Open a file, say how many alignments it gives, hand them one per Import call, Close.</summary>
    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A21"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmImporter
    {
        void Open([In, MarshalAs(UnmanagedType.IUnknown)] object qtmProject, [In, MarshalAs(UnmanagedType.IUnknown)] object multiLib, [In, MarshalAs(UnmanagedType.BStr)] string fileName);
        void GetCountToImport(out int count);
        void Import([In, MarshalAs(UnmanagedType.IUnknown)] object qtmAlignment);
        void Close();
    }
}
