/*
 * Declares the native entry points the editor uses to ask a font for its type, its lowest and
 * highest glyph ids, and whether it has a given glyph or Unicode code points. It also declares the
 * calls that create, use and delete a glyph viewport that renders glyphs. All calls go through
 * ustation.dll with the Cdecl convention and take raw pointers, so callers need an unsafe context
 * and must keep each font pointer valid for the duration of the call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The editor's native queries on fonts and its glyph renderer.
    /// </summary>
    internal static class DgnFontManager
    {
        private const string HostDll = "ustation.dll";

        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe DgnFontType dgnfont_getType (DgnFont* font);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe UInt32 dgnfont_getIdMin (DgnFont* font);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe UInt32 dgnfont_getIdMax (DgnFont* font);
        /// <summary>
        /// Marshalling the return as U1 reads a one-byte native bool; without it, the four-byte
        /// Win32 BOOL layout would be assumed.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        [return: MarshalAs (UnmanagedType.U1)]
        internal static extern unsafe bool dgnfont_hasGlyph (DgnFont* font, UInt32 glyphCode);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        [return: MarshalAs (UnmanagedType.U1)]
        internal static extern unsafe bool dgnfont_hasUnicodeCodePoints (DgnFont* font);
        /// <summary>
        /// The renderer arrives here as an IntPtr, while glyphViewport_new and glyphViewport_delete
        /// use a typed GlyphViewport*, so a caller converts the pointer to IntPtr before rendering.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe IntPtr glyphViewport_renderGlyph (IntPtr glyphRenderer, DgnFont* font, UInt32 glyphCode, int size);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe GlyphViewport* glyphViewport_new (HWND__* window);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void glyphViewport_delete (GlyphViewport* glyphRenderer);
    }
}
