using System.Runtime.InteropServices;

namespace olePropertyPages
{
    /// <summary>
    /// Win32 rectangle, in the page site's client coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), ComVisible(true)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
