/*
 * Holds the point where a context menu was requested on a viewport host. The coordinates are fixed
 * at construction, and the only thing that can change is a flag a handler sets to claim the
 * request.
 */
using System;
using System.Runtime.InteropServices;

namespace Bentley.DgnPlatform.TextEditor
{
    internal sealed class ViewportHostContextMenuEventArgs : EventArgs
    {
        private int         m_x;
        private int         m_y;
        private bool        m_wasHandled;

        public int GetX ()
        {
        return m_x;
        }

        public int GetY ()
        {
        return m_y;
        }

        [return: MarshalAs (UnmanagedType.U1)]
        public bool GetWasHandled ()
        {
        return m_wasHandled;
        }

        public void SetWasHandled ([MarshalAs (UnmanagedType.U1)] bool value)
        {
        m_wasHandled = value;
        }

        public ViewportHostContextMenuEventArgs (int x, int y)
            {
            m_x = x;
            m_y = y;
            m_wasHandled = false;
            }
    }
}
