/*
 * Declares the P/Invoke entry points through which the managed editor drives the native text
 * engine in ustation.dll. These cover creating, copying and freeing carets; moving carets from
 * strings or viewport points; editing a text block; and reading text styles, fonts and
 * indentation. Most editing calls take an insert caret and a selection anchor caret together. The
 * small managed helpers at the end read fields of a native IndentationData directly, so
 * indentation is fetched once with getIndentation and then taken apart without further native
 * calls.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The editor's calls into its native half: carets, editing, text styles and fonts, and the
    /// indentation and word-wrap values of a text block.
    /// </summary>
    internal static class EditorInterop
    {
        /// <summary>
        /// Every import uses Cdecl and suppresses the per-call unmanaged code security check. The
        /// imports that pass strings also set CharSet.Unicode, so text crosses as UTF-16.
        /// </summary>
        private const string HostDll = "ustation.dll";

        /// <summary>
        /// By their signatures, newCaret, destroyCaret and delete deal in CaretPtr holders, and
        /// getCaret reaches the Caret inside one. cloneCaret and freeCaret deal in bare Caret
        /// pointers, so a clone is a Caret*, not a CaretPtr*.
        /// </summary>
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
        internal static extern unsafe CaretPtr* newCaret ();
        /// <summary>Moves the caret to the position written in text (as the native editor records a caret).</summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe BentleyStatus setCaretFromString (TextBlock* textBlock, Caret* caret, string text);
        /// <summary>The caret's position written as text, as setCaretFromString reads it.</summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        [return: MarshalAs (UnmanagedType.BStr)]
        internal static extern unsafe string getCaretString (TextBlock* textBlock, Caret* caret);
        /// <summary>
        /// Moves the caret (when not null) to the text position under the viewport point, in pixels
        /// from the viewport's top left; true when that position lies in the selection between the
        /// insert and anchor carets.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        [return: MarshalAs (UnmanagedType.U1)]
        internal static extern unsafe bool setCaretFromPoint (IDgnTextEditorViewport* viewport, int x, int y, Caret* caret, Caret* insertCaret, Caret* selectionAnchorCaret);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void deleteTextStyle (DgnTextStyle* style);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void deleteTextStylePropertyMask (TextStylePropertyMask* mask);
        /// <summary>
        /// Paired with setDocumentWidth further down.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe double getDocumentWidth (TextBlock* textBlock);

        /// <summary>
        /// Returns a pointer into native memory that the helpers at the end of this class read;
        /// nothing in this class frees it.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe IndentationData* getIndentation (TextBlock* textBlock, Caret* caret);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe double getFontHeight (TextBlock* textBlock, Caret* caret);
        /// <summary>
        /// Returns a ulong, the same type used for tab-stop counts and indexes elsewhere in this
        /// class.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe ulong insertTabStop (TextBlock* textBlock, Caret* caret, double position);
        /// <summary>
        /// tabStops points to tabStopCount doubles that must stay fixed for the call. For example,
        /// fixed (double* p = stops), then pass p and (ulong) stops.Length; for three stops, the
        /// count is 3.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void setIndentation (TextBlock* textBlock, Caret* caret, double firstLineIndent, double hangingIndent, double* tabStops, ulong tabStopCount);

        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void insertText (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, string text);
        /// <summary>True when the native editor acted on the key.</summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        [return: MarshalAs (UnmanagedType.U1)]
        internal static extern unsafe bool processKey (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, int virtualKey, [MarshalAs (UnmanagedType.U1)] bool control, [MarshalAs (UnmanagedType.U1)] bool shift, [MarshalAs (UnmanagedType.U1)] bool alt);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void changeCase (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, ChangeCaseOperation operation);
        /// <summary>
        /// Numerator and denominator are passed as separate UTF-16 strings, and the fraction's form
        /// is given by the type and alignment values.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void insertStackedFraction (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, string numerator, string denominator, StackedFractionType type, StackedFractionAlignment alignment);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void selectAll (TextBlock* textBlock, Caret* start, Caret* end);
        /// <summary>
        /// The word comes back as a BSTR, which the marshaller copies into a managed string and
        /// then frees. The word's bounds come back through the two Caret** parameters, so a caller
        /// passes the addresses of two Caret* variables.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        [return: MarshalAs (UnmanagedType.BStr)]
        internal static extern unsafe string findNextWord (TextBlock* textBlock, Caret* after, Caret* end, Caret** wordStart, Caret** wordEnd);

        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void cutSelection (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void copySelection (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret);
        /// <summary>
        /// unformatted is sent as one byte through U1, matching the bool returns in this class.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void paste (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, [MarshalAs (UnmanagedType.U1)] bool unformatted);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void insertSymbol (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, DgnFont* font, string symbol);
        /// <summary>
        /// length is a byte, so values above 255 do not fit; for example, (byte) 300 is 44 in an
        /// unchecked context.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void insertEdf (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, string value, byte length, EdfJustification justification);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void insertField (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, int fieldType, int linkType);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void applyTextStyle (TextBlock* textBlock, Caret* insertCaret, Caret* selectionAnchorCaret, string styleName);
        /// <summary>The width text wraps at, in document units; zero for no wrapping.</summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe void setDocumentWidth (TextBlock* textBlock, double width);
        /// <summary>The name of the model's text style of that index; null past the last.</summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe char* getTextStyleName (DgnModel* model, int index);
        /// <summary>
        /// The font name is sent as UTF-16. The returned DgnFont* can be wrapped in a DgnFontHolder
        /// so the WPF side can hold it.
        /// </summary>
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe DgnFont* findFont (DgnModel* model, DgnFontType fontType, string fontName);

        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe Caret* selectField (TextBlock* textBlock, int fieldIndex, Caret* start, Caret* end);
        [DllImport (HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
        internal static extern unsafe uint getTextStyleColor (DgnTextStyle* style);

        /// <summary>
        /// Reads straight from native memory, so indentationData must still point at the block
        /// getIndentation returned.
        /// </summary>
        internal static unsafe double getFirstLineIndent (IndentationData* indentationData)
        {
            return indentationData->firstLineIndent;
        }

        internal static unsafe double getHangingIndent (IndentationData* indentationData)
        {
            return indentationData->hangingIndent;
        }

        /// <summary>
        /// Returns the address of the embedded tabStops field, not a copy, so it is usable only
        /// while that IndentationData is.
        /// </summary>
        internal static unsafe IndentationDeque* getTabStopsList (IndentationData* indentationData)
        {
            return &indentationData->tabStops;
        }

        /// <summary>
        /// Valid indexes for getTabStop run from 0 to this count minus one; with 3 stops, the
        /// indexes are 0, 1 and 2.
        /// </summary>
        internal static unsafe ulong getTabStopCount (IndentationDeque* tabStops)
        {
            return tabStops->tabStopCount;
        }

        internal static unsafe double* getTabStop (IndentationDeque* tabStops, ulong index)
        {
            // Hands back a pointer to the stored value, which the caller dereferences to get the
            // double.
            return tabStops->GetTabStopP (index);
        }
    }
}
