/*
 * Carries one key event from a viewport host, holding the key, its KeyStates flags and the
 * Control, Shift and Alt states captured when the args were built. A handled flag, which handlers
 * set, is the only value that can change after construction.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace Bentley.DgnPlatform.TextEditor
{
    internal sealed class ViewportHostKeyEventArgs : EventArgs
    {
        private Key              m_key;
        private KeyStates           m_keyState;
        /// <summary>
        /// These fields have no access modifier, so C# makes them private like the fields above.
        /// </summary>
        bool                        m_isControlDown;
        bool                        m_isShiftDown;
        bool                        m_isAltDown;
        bool                        m_wasHandled;

        public Key GetKey ()
        {
        return m_key;
        }

        public KeyStates GetKeyState ()
        {
        return m_keyState;
        }

        /// <summary>
        /// U1 marshals the bool as a single byte whenever these members are called across a native
        /// boundary.
        /// </summary>
        [return: MarshalAs (UnmanagedType.U1)]
        public bool IsControlDown ()
        {
        return m_isControlDown;
        }

        [return: MarshalAs (UnmanagedType.U1)]
        public bool IsShiftDown ()
        {
        return m_isShiftDown;
        }

        [return: MarshalAs (UnmanagedType.U1)]
        public bool IsAltDown ()
        {
        return m_isAltDown;
        }

        [return: MarshalAs (UnmanagedType.U1)]
        public bool WasHandled ()
        {
        return m_wasHandled;
        }

        public void SetWasHandled ([MarshalAs (UnmanagedType.U1)] bool value)
        {
        m_wasHandled = value;
        }

        public ViewportHostKeyEventArgs (Key key, KeyStates keyState, [MarshalAs (UnmanagedType.U1)] bool isControlDown, [MarshalAs (UnmanagedType.U1)] bool isShiftDown, [MarshalAs (UnmanagedType.U1)] bool isAltDown)
            {
            m_key = key;
            m_keyState = keyState;
            m_isControlDown = isControlDown;
            m_isShiftDown = isShiftDown;
            m_isAltDown = isAltDown;
            // Every key event starts unhandled, and a handler must call SetWasHandled(true) to
            // mark it consumed.
            m_wasHandled = false;
            }
    }
}
