/*
 * Carries one mouse wheel step for a viewport host: the signed delta, the axis the wheel moved on,
 * and the pointer position, with a handled flag that starts false.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace Bentley.DgnPlatform.TextEditor
{
        public sealed class ViewportHostMouseWheelEventArgs : EventArgs
    {
        /// <summary>
        /// Kept as passed in; nothing here scales the delta into lines or pixels.
        /// </summary>
        private int m_delta;
        /// <summary>
        /// Says which axis the delta applies to, so a single delta field serves both horizontal and
        /// vertical wheels.
        /// </summary>
        private Orientation m_orientation;
        private bool m_wasHandled;
        private int m_xCoordinate;
        private int m_yCoordinate;

        public int GetDelta ()
        {
        return m_delta;
        }

        public Orientation GetOrientation ()
        {
        return m_orientation;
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

        public int GetXCoordinate ()
        {
        return m_xCoordinate;
        }

        public int GetYCoordinate ()
        {
        return m_yCoordinate;
        }

        public ViewportHostMouseWheelEventArgs (int delta, Orientation orientation, int xCoordinate, int yCoordinate)
            {
            m_delta = delta;
            m_orientation = orientation;
            m_wasHandled = false;
            m_xCoordinate = xCoordinate;
            m_yCoordinate = yCoordinate;
            }
    }
}
