using System;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// Holds a native font for the WPF side (bindings, lists), which cannot hold a pointer.
    /// </summary>
    public sealed class DgnFontHolder
    {
        private readonly IntPtr m_font;

        public unsafe DgnFontHolder (DgnFont* font)
        {
            m_font = (IntPtr) font;
        }

        public unsafe DgnFont* GetFont ()
        {
            return (DgnFont*) m_font;
        }

        public override bool Equals (object obj)
        {
            return obj is DgnFontHolder other && other.m_font == m_font;
        }

        /// <summary>
        /// The font's name, which lists and labels show for the holder.
        /// </summary>
        public override unsafe string ToString ()
        {
            return new string (GetFont ()->GetNameCP ().m_pData);
        }

        public override int GetHashCode ()
        {
            return m_font.GetHashCode ();
        }
    }

    /// <summary>
    /// A saved text snippet: its label and text, whether it is an auto snippet, and whether its
    /// label is being edited.
    /// </summary>
    public sealed class DgnTextSnippetHolder
    {
        public DgnTextSnippetHolder (string label, string text, bool autoSnippet)
        {
            Label = label;
            Text = text;
            AutoSnippet = autoSnippet;
        }

        public string Label { get; set; }
        public string DisplayLabel { get { return Label; } }
        public string Text { get; set; }
        public bool AutoSnippet { get; }
        public bool EditInProgress { get; set; }
    }
}
