/*
 * Describes one mouse button event in a viewport host, all fixed at construction: the button,
 * whether it is pressed or released, the click count and tick, and the X and Y position. Two
 * flags, handled and redraw, both start false and are set separately. A handler can therefore ask
 * for a redraw without claiming the event, or claim the event without asking for a redraw.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Controls;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// This type is public, unlike the context menu, drag-drop and key args, which are internal.
    /// </summary>
    public sealed class ViewportHostMouseEventArgs : EventArgs
    {
        private ViewportHostMouseButton             m_button;
        private MouseButtonState                    m_buttonState;
        /// <summary>
        /// Stored as a byte, so the click count is limited to the range 0 through 255.
        /// </summary>
        private byte                                m_clickCount;
        /// <summary>
        /// Kept exactly as the caller passed it; nothing here compares it with other ticks.
        /// </summary>
        private uint                                m_clickTick;
        private int                                 m_xCoordinate;
        private int                                 m_yCoordinate;
        private bool                                m_wasHandled;
        private bool                                m_shouldReDraw;

        public ViewportHostMouseButton GetButton ()
        {
        return m_button;
        }

        public MouseButtonState GetButtonState ()
        {
        return m_buttonState;
        }

        public byte GetClickCount ()
        {
        return m_clickCount;
        }

        public uint GetClickTick ()
        {
        return m_clickTick;
        }

        public int GetXCoordinate ()
        {
        return m_xCoordinate;
        }

        public int GetYCoordinate ()
        {
        return m_yCoordinate;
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

        [return: MarshalAs (UnmanagedType.U1)]
        public bool GetShouldReDraw ()
        {
        return m_shouldReDraw;
        }

        /// <summary>
        /// Setting this does not change the handled flag, and setting the handled flag does not
        /// change this one.
        /// </summary>
        public void SetShouldReDraw ([MarshalAs (UnmanagedType.U1)] bool value)
        {
        m_shouldReDraw = value;
        }

        public ViewportHostMouseEventArgs (ViewportHostMouseButton button, MouseButtonState buttonState, byte clickCount, uint clickTick, int xCoordinate, int yCoordinate)
            {
            m_button = button;
            m_buttonState = buttonState;
            m_clickCount = clickCount;
            m_clickTick = clickTick;
            m_xCoordinate = xCoordinate;
            m_yCoordinate = yCoordinate;
            m_wasHandled = false;
            m_shouldReDraw = false;
            }
    }
}
