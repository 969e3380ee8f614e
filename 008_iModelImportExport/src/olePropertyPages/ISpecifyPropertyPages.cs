using System;
using System.Runtime.InteropServices;

namespace olePropertyPages
{
    /// <summary>
    /// Standard OLE interface through which an object names its property pages; pPages points to a CAUUID.
    /// </summary>
    [ComImport, Guid("B196B28B-BAB4-101A-B69C-00AA00341D07"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISpecifyPropertyPages
    {
        void GetPages(IntPtr pPages);
    }
}
