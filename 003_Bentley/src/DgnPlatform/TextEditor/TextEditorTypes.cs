using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using Bentley.DgnPlatformNET;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// What the host can ask of any text editor window.
    /// </summary>
    public interface IDgnTextEditor
    {
        enum PlaybackStatus { Success = 0, Error = 1 }

        void ShowEditorWindow ();
        void CloseEditorWindow ();
        void ReDraw ();
        void RefreshBackgroundColor ();
        void RefreshTextLevel ();
        unsafe TextBlock* GetTextBlock ();
        unsafe void SetTextBlock (TextBlock* textBlock);
        unsafe void SetRestrictions (ITextEditRestrictions* editRestrictions);
        void SelectAll ();
        unsafe PlaybackStatus PlaybackAction (char* commandList);
        void OnTextBlockContentChanged ();
        unsafe void OnActiveStyleChanged (DgnTextStyle* previousStyle, DgnTextStyle* updatedStyle, [MarshalAs (UnmanagedType.U1)] bool onlyUpdateProperties);
        void OnAvailableTextStylesChanged ();
        unsafe void AnnounceInsertStyleChanged (Caret* insertCaret, Caret* selectionAnchorCaret);
    }

    /// <summary>
    /// What the host can ask of the full editor beyond the basic editor, whether it is a window or a user control.
    /// </summary>
    public interface IFullDgnTextEditorUserControl
    {
        unsafe void SetHost (IFullDgnTextEditorHost* host);
        void _OnEditorTargetChanged ();
        void _OnActiveDgnChanged ();
        [return: MarshalAs (UnmanagedType.U1)]
        bool _IsToolbarButtonVisible (FullTextEditorUIEntryPoint entryPoint);
        void _ToggleVisibilityOfToolbarButton (FullTextEditorUIEntryPoint entryPoint);
        IDgnTextEditorColorPicker _GeDgnTextEditorColorPicker ();
        unsafe void PutTextSnippetInEditor (char* textFavorite);
        void ReassignSelectedField ();
        unsafe Caret* SetSelectionField (int fieldIndex);
        unsafe void ToogleColorPickerPopup (DgnTextStyle* effectiveStyle);
        unsafe void SaveTextFavorite (char* text);
        void PopulateAvailableFonts (IList<DgnFontHolder> fonts);
    }

    /// <summary>
    /// The full editor as a window.
    /// </summary>
    public interface IFullDgnTextEditor : IDgnTextEditor, IFullDgnTextEditorUserControl
    {
        event EventHandler AfterClosed;
    }

    /// <summary>
    /// The colour picker that the full editor shows for the text colour.
    /// </summary>
    public interface IDgnTextEditorColorPicker : INotifyPropertyChanged
    {
        DgnColor TextColor { get; set; }
        UIElement AsUIElement ();
        unsafe void SetDgnFile (DgnFile* value);
        void SetLevelId (UInt32 value);
        void SetBackgroundColor (byte red, byte green, byte blue);
        void SetSelectedColor (UInt32 colorIndex);
        [return: MarshalAs (UnmanagedType.U1)]
        bool HasSelectedColor ();
    }

    /// <summary>
    /// What the spell check user interface asks of its host.
    /// </summary>
    public interface IDgnSpellCheckUIHost
    {
        unsafe BentleyStatus InitSpellCheckEngine (DgnSpellChecker* spellEngine);
        string GetUserDictionaryPath ();
        ValueType ProvideNextSpellingWord (ValueType previousWord);
        DgnSpellCheckOptions ProvideSpellCheckOptions ();
    }

    /// <summary>
    /// The enter-data field editor, as the host sees it.
    /// </summary>
    public interface IEdfEditor
    {
        void ShowEditorWindow ();
        void CloseEditorWindow (EdfEditorResult editorResult);
        void SetEdfValue (string newVal);
        void SetEdfLength (byte newVal);
        void SetEdfJustification (byte newVal);
        void TakeFocusAndSelectEdfValue ();
        string GetEdfValue ();
        byte GetEdfLength ();
        byte GetEdfJustification ();
        EdfEditorResult GetEdfEditorResult ();
    }

    /// <summary>
    /// What a field editor dialog ends with.
    /// </summary>
    public interface IFieldEditor
    {
        enum Result { Ok = 0, Cancel = 1 }
    }

    public enum EdfJustification : byte
    {
        Left    = 0,
        Right   = 1,
        Center  = 2,
    }

    public enum EdfEditorResult
    {
        Ok      = 0,
        Cancel  = 1,
        DropEdf = 2,
    }

    /// <summary>
    /// How a style is applied to the selected text.
    /// </summary>
    public enum ApplyStyleMode
    {
        FullStyle,
        MaskedProperties,
        RemoveStyle,
        RevertStyle,
    }

    public enum ViewportHostMouseButton
    {
        None,
        Left,
        Middle,
        Right,
    }

    /// <summary>
    /// The full editor's toolbar buttons and other entry points.
    /// </summary>
    public enum FullTextEditorUIEntryPoint
    {
        None = 0,
        TextStyle,
        Font,
        Color,
        TextSnippets,
        FavoriteSymbols,
        InsertSymbol,
        StackedFraction,
        Field,
    }

    /// <summary>
    /// Whether a stacked fraction is inserted or edited.
    /// </summary>
    public enum FullEditorFractionCreateMode
    {
        Insert = 0,
        Edit   = 1,
    }

    public delegate void ViewportHostMouseEventHandler (object sender, ViewportHostMouseEventArgs args);
    public delegate void ViewportHostMouseWheelEventHandler (object sender, ViewportHostMouseWheelEventArgs args);
    internal delegate void ViewportHostDragDropEventHandler (object sender, ViewportHostDragDropEventArgs args);
    internal delegate void ViewportHostContextMenuEventHandler (object sender, ViewportHostContextMenuEventArgs args);
    public delegate void Action2<T1, T2> (T1 first, T2 second);

    // The editor's own native types, which the managed code holds by pointer.
    public struct IDgnTextEditorHost { }
    public struct IFullDgnTextEditorHost { }
    public struct IDgnTextEditorViewport { }
    public struct IEdfEditorHost { }
    public struct BaseEditorHost { }
    public struct BaseDgnViewTextToolHost { }
    public struct DgnViewEditTextTool { }
    public struct DgnViewPlaceTextTool { }
    public struct ViewportHostIDropTarget { }
    public struct AutoImeContext { }
    public struct GlyphViewport { }
}

namespace Bentley.DgnPlatform.TextEditor.Ui { }
namespace Bentley.DgnPlatform.TextEditor.FrontEnd { }
namespace Bentley.DgnDisplay.TextEditor.Native { }
