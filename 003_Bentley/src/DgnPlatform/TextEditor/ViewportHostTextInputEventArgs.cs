using System;
using System.Runtime.InteropServices;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// EventArgs for TextInput.
    /// </summary>
    internal sealed class ViewportHostTextInputEventArgs : EventArgs
    {
        /// <summary>
        /// May hold more than one character, for example text from an input method or a surrogate
        /// pair. It is stored as given, including null.
        /// </summary>
        private string              m_text;
        private bool                m_wasHandled;

        /// <summary>
        /// Gets the value of the unicode text.
        /// </summary>
        public string GetText ()
        {
        return m_text;
        }

        /// <summary>
        /// Gets the WasHandle value which indicates whether the EventHandler consumes the event.
        /// </summary>
        [return: MarshalAs (UnmanagedType.U1)]
        public bool WasHandled ()
        {
        return m_wasHandled;
        }

        /// <summary>
        /// Sets the WasHandle value.
        /// </summary>
        public void SetWasHandled ([MarshalAs (UnmanagedType.U1)] bool value)
        {
        m_wasHandled = value;
        }

        /// <summary>
        /// Constructor of ViewportHostTextInputEventArgs class.
        /// </summary>
        /// <param name="text">The unicode text.</param>
        public ViewportHostTextInputEventArgs (string text)
            {
            m_text = text;
            // Handled starts as false; a handler sets it to true to stop further processing of the
            // text.
            m_wasHandled = false;
            }
    }
}
