using System;
using System.Runtime.InteropServices;

namespace olePropertyPages
{
    /// <summary>
    /// Counted array of GUIDs returned by ISpecifyPropertyPages.GetPages; the caller frees pElems with
    /// CoTaskMemFree.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), ComVisible(true)]
    public struct CAUUID
    {
        public uint cElems;
        public IntPtr pElems;

        public CAUUID(Guid page)
        {
            cElems = 1;
            pElems = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Guid)));
            Marshal.StructureToPtr(page, pElems, false);
        }
    }
}
