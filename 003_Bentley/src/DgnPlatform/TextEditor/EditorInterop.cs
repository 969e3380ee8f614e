using System.Runtime.InteropServices;
using System.Security;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The editor's calls into its native half: carets, text styles, and the indentation and
    /// word-wrap values of a text block.
    /// </summary>
    internal static class EditorInterop
    {
        private const string HostDll = "ustation.dll";

        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe Caret* getCaret (CaretPtr* caretPtr);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void assignCaret (Caret* target, Caret* source);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void destroyCaret (CaretPtr* caretPtr);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void delete (CaretPtr* caretPtr);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe Caret* cloneCaret (Caret* caret);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void freeCaret (Caret* caret);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void deleteTextStyle (DgnTextStyle* style);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void deleteTextStylePropertyMask (TextStylePropertyMask* mask);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe double getDocumentWidth (TextBlock* textBlock);

        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe IndentationData* getIndentation (TextBlock* textBlock, Caret* caret);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe double getFontHeight (TextBlock* textBlock, Caret* caret);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe ulong insertTabStop (TextBlock* textBlock, Caret* caret, double position);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void setIndentation (TextBlock* textBlock, Caret* caret, double firstLineIndent, double hangingIndent, double* tabStops, ulong tabStopCount);

        internal static unsafe double getFirstLineIndent (IndentationData* indentationData)
        {
            return indentationData->firstLineIndent;
        }

        internal static unsafe double getHangingIndent (IndentationData* indentationData)
        {
            return indentationData->hangingIndent;
        }

        internal static unsafe IndentationDeque* getTabStopsList (IndentationData* indentationData)
        {
            return &indentationData->tabStops;
        }

        internal static unsafe ulong getTabStopCount (IndentationDeque* tabStops)
        {
            return tabStops->tabStopCount;
        }

        internal static unsafe double* getTabStop (IndentationDeque* tabStops, ulong index)
        {
            return tabStops->GetTabStopP (index);
        }
    }
}
