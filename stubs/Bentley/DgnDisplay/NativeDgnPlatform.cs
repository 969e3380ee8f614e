// Stands in for the CAD platform's native (C++) types that the text-editor/view UI (003 with 004's Module1)
// only passes by pointer or names in native signatures: empty structs, and the enums whose members it names.
namespace Bentley
{
    public enum BentleyStatus { SUCCESS = 0, ERROR = 0x8000 }
    public struct j { }
    public struct RscFileManager { public struct DllRsc { } }
    namespace bentley_containers
    {
        public struct h { }
        public struct bt { }
        public struct br { }
    }
}

namespace Bentley.DgnPlatform
{
    public struct DgnModel { }
    public struct DgnModelRef { }
    public struct DgnFile { }
    public struct DgnFileBase { }
    public struct ElementRefBase { }
    public struct TextBlock { public enum ToElementResult { Success = 0, Empty = 1, Error = 2 } }
    public struct TextBlockProperties { }
    public struct TextBlockDrawOptions { }
    public struct Caret { }
    public struct CaretPtr { }
    public struct DgnTextStyle { }
    public struct TextStylePropertyMask { }
    public struct ElementHandle { }
    public struct EditElementHandle { }
    public struct ElementAgenda { }
    public struct DgnButtonEvent { }
    public struct DgnFlickEvent { }
    public struct DgnGestureEvent { }
    public struct DgnMouseWheelEvent { }
    public struct DgnTouchEvent { }
    public struct Dgn3DInputEvent { }
    public struct TextStyleIterator { }
    public struct TextStyleCollection { }
    public struct ElementPropertiesSetter { }
    /// <summary>A wide string: its characters, zero-terminated.</summary>
    public unsafe struct WString
    {
        public char* m_pData;
    }
    public struct IndexedViewport { }
    public struct IndexedViewSet { }
    public struct Viewport { }
    public struct QvViewport { }
    public struct TransformInfo { }
    public struct ViewContext { }
    public struct SelectionSetManager { }
    public struct AccuDraw { }
    public struct AccuSnap { }
    public struct DisplayPath { }
    public struct HitPath { }
    public struct DgnTool { }
    public struct DgnPrimitiveTool { }
    public struct DgnElementSetTool
    {
        public enum RefLocateOption { RefLocateNever = 0, RefLocateEditable = 1, RefLocateAlways = 2 }
        public enum UsesDragSelect { UsesDragSelectNone = 0, UsesDragSelectBox = 1, UsesDragSelectLine = 2 }
        public enum ClipResult { ClipResultNone = 0, ClipResultOriginal = 1, ClipResultNewElements = 2 }
        public enum UsesFence { UsesFenceNone = 0, UsesFenceCheck = 1, UsesFenceRequired = 2 }
        public enum UsesSelection { UsesSelectionNone = 0, UsesSelectionCheck = 1, UsesSelectionRequired = 2 }
    }
    public struct ModifyOp { }
    public struct ChildElemIter { }
    /// <summary>A font of the design file: its type and name.</summary>
    public struct DgnFont
    {
        public DgnFontType m_type;
        public WString m_name;

        public DgnFontType GetFontType ()
        {
            return m_type;
        }

        public WString GetNameCP ()
        {
            return m_name;
        }
    }

    public enum DgnFontType
    {
        None     = 0,
        RSC      = 1,
        TTF      = 2,
        TrueType = TTF,
        SHX      = 3,
        Shx      = SHX,
    }
    public struct DgnFontList { }
    public struct ElementLocateManager { }
    public struct Handler { }
    public struct IACSManager { }
    public struct IDrawElementAgenda { }
    public struct ITextEdit { public enum ReplaceStatus { Success = 0, Error = 1 } }
    public struct ITextPartId { }
    public struct ITextQuery { }
    public struct ITextQueryOptions { }
    public struct ITextEditRestrictions { }
    public struct MSElement { }
    public struct MSElementDescr { }
    public struct ModelInfo { }
    public struct ParagraphProperties { }
    public struct RunProperties { }
    public struct RunPropertiesBase { }
    public struct RedrawElems { }
    public struct RgbColorDef { }
    public struct SelectedElem { }
    public struct NamedView { }
    /// <summary>The indents and tab stops of a paragraph, in the model's units.</summary>
    public struct IndentationData
    {
        public double firstLineIndent;
        public double hangingIndent;
        public IndentationDeque tabStops;
    }

    /// <summary>The tab stop positions of a paragraph, in increasing order.</summary>
    public unsafe struct IndentationDeque
    {
        public ulong tabStopCount;
        public double* m_tabStops;

        public double GetTabStop (ulong index)
        {
            return *GetTabStopP (index);
        }

        public double* GetTabStopP (ulong index)
        {
            if (index >= tabStopCount)
                throw new System.ArgumentOutOfRangeException ("index");
            return m_tabStops + index;
        }
    }
    public struct DgnSpellChecker
    {
        /// <summary>Adds a word to the spell checker's user dictionary (the host's native engine).</summary>
        [System.Runtime.InteropServices.DllImport ("ustation.dll", EntryPoint = "dgnSpellChecker_addWordToUserDictionary", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern unsafe void AddWordToUserDictionary (DgnSpellChecker* spellChecker, string word);

        [System.Runtime.InteropServices.DllImport ("ustation.dll", EntryPoint = "dgnSpellChecker_create")]
        public static extern unsafe DgnSpellChecker* Create ();

        [System.Runtime.InteropServices.DllImport ("ustation.dll", EntryPoint = "dgnSpellChecker_delete")]
        public static extern unsafe void Delete (DgnSpellChecker* spellChecker);

        /// <summary>True when the engine knows the word (or ignores it).</summary>
        [System.Runtime.InteropServices.DllImport ("ustation.dll", EntryPoint = "dgnSpellChecker_checkWord", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
        public static extern unsafe bool CheckWord (DgnSpellChecker* spellChecker, string word);

        /// <summary>The engine's suggestions for a word, one per line.</summary>
        [System.Runtime.InteropServices.DllImport ("ustation.dll", EntryPoint = "dgnSpellChecker_getSuggestions", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.BStr)]
        public static extern unsafe string GetSuggestions (DgnSpellChecker* spellChecker, string word);

        /// <summary>Makes the engine accept the word for the rest of its life.</summary>
        [System.Runtime.InteropServices.DllImport ("ustation.dll", EntryPoint = "dgnSpellChecker_ignoreWord", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern unsafe void IgnoreWord (DgnSpellChecker* spellChecker, string word);
    }
    public struct DgnViewLib { public struct Host { } }
    public struct DgnPlatformLib { public struct Host { } }

    public enum DgnCoordSystem { Screen = 0, View = 1, Npc = 2, World = 3 }
    public enum TextStyleProperty { Font = 0, Height = 1, Width = 2 }
    public enum MissingHandlerPermissions { None = 0, All = 0xffff }
    public enum MSElementClasses { Primary = 0, PatternComponent = 1, Construction = 2, Dimension = 3 }
    public enum DgnFontFilter { All = 0, Rsc = 1, Shx = 2, TrueType = 4 }
    public enum AgendaOperation { AgendaOperationNotSupported = 0, AgendaOperationClipboard = 1, AgendaOperationTranslate = 2 }
    public enum AgendaModify { AgendaModifyOriginal = 0, AgendaModifyCopy = 1 }
    public enum AgendaEvent { AgendaEventModifyEntries = 0, AgendaEventPreModify = 1, AgendaEventPostModify = 2 }
    public enum StackedFractionType { None = 0, NoBar = 1, HorizontalBar = 2, DiagonalBar = 3, Diagonal = DiagonalBar }
    public enum StackedFractionAlignment { None = 0, Top = 1, Middle = 2, Bottom = 3, Auto = 4 }
    public enum ChangeCaseOperation { AllLower = 0, AllUpper = 1, FirstCapital = 2, Title = 3 }
    public enum ReadingOrder { LeftToRight = 0, RightToLeft = 1, Vertical = 2 }
    public enum ViewChangeType { None = 0, Level = 1, Models = 2 }
    public enum RenderMode { WireFrame = 0, VisibleEdge = 3, FilledVisibleEdge = 4, Solid = 6 }
    public enum StandardView { Top = 1, Bottom = 2, Left = 3, Right = 4, Front = 5, Back = 6, Iso = 7, RightIso = 8 }
}

namespace std
{
    /// <summary>
    /// The C++ library's std::exception has virtual members, so each instance carries a table
    /// pointer; this one is empty and its size does not match.
    /// </summary>
    public struct exception { }
    public struct forward_iterator_tag { }
    namespace tr1 { public struct k { } }
}

namespace b
{
    public struct g { }
    public struct bf { }
    public struct bg { }
    public struct bh { }
    public struct bi { }
    public struct bj { }
    public struct FileReference { }
    public struct bl { }
    public struct EditorHandle { }
    public struct bn { }
    public struct bo { }
    public struct bp { }
    public struct bq { }
    public struct bs { }
    public struct MessageHandle { }
}

/// <summary>
/// Windows declares HWND__, HDC__ and HICON__ each with one unused int member, which makes each
/// handle a pointer to such a struct; these three have no members.
/// </summary>
public struct HWND__ { }
public struct HDC__ { }
public struct HICON__ { }
public struct _POINTL { public int x; public int y; }
public struct _dPoint2d { public double x; public double y; }
public struct _dPoint3d { public double x; public double y; public double z; }
public struct rotMatrix { }
public struct transform { }
public struct _s__ThrowInfo { }
public struct _EXCEPTION_POINTERS { }

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>The Win32 (OLE) data object of a drag and drop, as the editor's viewport receives it by pointer.</summary>
    public struct IDataObject { }
}

namespace Bentley.DgnPlatform
{
    /// <summary>Why a view is drawn.</summary>
    public enum DrawPurpose { NotSpecified = 0, Update = 1, UpdateDynamic = 2, Hilite = 3, Unhilite = 4 }
}
