using System;
using System.Runtime.InteropServices;

namespace olePropertyPages
{
    /// <summary>
    /// Win32 window message, as handed to TranslateAccelerator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), ComVisible(true)]
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public int pt_x;
        public int pt_y;
    }
}
