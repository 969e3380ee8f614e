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

        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void insertText (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, string text);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void processKey (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, int virtualKey, [MarshalAs (UnmanagedType.U1)] bool control, [MarshalAs (UnmanagedType.U1)] bool shift, [MarshalAs (UnmanagedType.U1)] bool alt);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void changeCase (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, ChangeCaseOperation operation);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void insertStackedFraction (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, string numerator, string denominator, StackedFractionType type, StackedFractionAlignment alignment);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void selectAll (TextBlock* textBlock, Caret* start, Caret* end);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        [return: MarshalAs (UnmanagedType.BStr)]
        internal static extern unsafe string findNextWord (TextBlock* textBlock, Caret* after, Caret* end, Caret** wordStart, Caret** wordEnd);

        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe Caret* selectField (TextBlock* textBlock, int fieldIndex, Caret* start, Caret* end);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe uint getTextStyleColor (DgnTextStyle* style);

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
