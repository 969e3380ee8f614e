using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The full editor's content: the basic editor with the full editor's toolbar preferences,
    /// fonts, colour picker, snippets and spell check host part. The full editor window, or the
    /// host directly, forwards its calls here.
    /// </summary>
    internal sealed class FullEditorUserControl : EditorWindowBaseUserControl, IFullDgnTextEditorUserControl
    {
        private unsafe IFullDgnTextEditorHost* m_fullHost;
        private readonly FullEditorPreferences m_preferences = new FullEditorPreferences ();
        private readonly ObservableCollection<DgnFontHolder> m_availableFonts = new ObservableCollection<DgnFontHolder> ();
        private readonly List<string> m_textFavorites = new List<string> ();
        private IDgnTextEditorColorPicker m_colorPicker;
        private bool m_colorPickerOpen;
        private int m_selectedFieldIndex = -1;

        public unsafe FullEditorUserControl (IFullDgnTextEditorHost* host, TextBlock* textBlock)
            : base ((IDgnTextEditorHost*) host, textBlock)
        {
            m_fullHost = host;
        }

        public void OnAvailableTextStylesChanged ()
        {
        }

        public unsafe void SetHost (IFullDgnTextEditorHost* host)
        {
            m_fullHost  = host;
            m_host      = (IDgnTextEditorHost*) host;
        }

        public void _OnEditorTargetChanged ()
        {
            m_selectedFieldIndex = -1;
            ReDraw ();
        }

        public void _OnActiveDgnChanged ()
        {
            m_availableFonts.Clear ();
            m_colorPicker = null;
        }

        /// <summary>
        /// A toolbar button is visible unless the preferences hide it.
        /// </summary>
        [return: MarshalAs (UnmanagedType.U1)]
        public bool _IsToolbarButtonVisible (FullTextEditorUIEntryPoint entryPoint)
        {
            bool isVisible;
            return !m_preferences.ToolBarItemVisibilities.TryGetValue (entryPoint.ToString (), out isVisible) || isVisible;
        }

        public void _ToggleVisibilityOfToolbarButton (FullTextEditorUIEntryPoint entryPoint)
        {
            m_preferences.SetToolBarItemVisibility (entryPoint.ToString (), !_IsToolbarButtonVisible (entryPoint));
        }

        public IDgnTextEditorColorPicker _GeDgnTextEditorColorPicker ()
        {
            if (null == m_colorPicker)
                m_colorPicker = new BasicRgbPickerHost ();
            return m_colorPicker;
        }

        public unsafe void PutTextSnippetInEditor (char* textFavorite)
        {
            if (null != textFavorite)
                InsertText (new string (textFavorite));
        }

        public unsafe void ReassignSelectedField ()
        {
            if (m_selectedFieldIndex >= 0)
                SetSelectionField (m_selectedFieldIndex);
        }

        /// <summary>
        /// Selects the text block's field of that index and returns the caret at its start.
        /// </summary>
        public unsafe Caret* SetSelectionField (int fieldIndex)
        {
            m_selectedFieldIndex = fieldIndex;
            Caret* fieldStart = EditorInterop.selectField (m_textBlock, fieldIndex, m_selectionAnchorCaret, m_insertCaret);
            ReDraw ();
            return fieldStart;
        }

        /// <summary>
        /// Opens the colour picker on the given style's colour, or closes it when it is open.
        /// </summary>
        public unsafe void ToogleColorPickerPopup (DgnTextStyle* effectiveStyle)
        {
            m_colorPickerOpen = !m_colorPickerOpen;
            if (m_colorPickerOpen && null != effectiveStyle)
                _GeDgnTextEditorColorPicker ().SetSelectedColor (EditorInterop.getTextStyleColor (effectiveStyle));
        }

        public unsafe void SaveTextFavorite (char* text)
        {
            if (null == text)
                return;
            string favorite = new string (text);
            if (0 != favorite.Length && !m_textFavorites.Contains (favorite))
                m_textFavorites.Add (favorite);
        }

        public void PopulateAvailableFonts (IList<DgnFontHolder> fonts)
        {
            m_availableFonts.Clear ();
            foreach (DgnFontHolder font in fonts)
                m_availableFonts.Add (font);
        }

        public unsafe uint GetUIIconSize ()
        {
            return Module1.fullTextEditorHost_getUIIconSize (m_fullHost);
        }

        public unsafe DgnModel* GetDgnModelR ()
        {
            return Module1.dgnTextEditorHost_getDgnModel (m_host);
        }

        /// <summary>
        /// The host sets the engine up with its language and shared dictionaries.
        /// </summary>
        public unsafe BentleyStatus InitSpellCheckEngine (DgnSpellChecker* spellEngine)
        {
            if (null == spellEngine)
                return BentleyStatus.ERROR;
            return Module1.fullTextEditorHost_initSpellCheckEngine (m_fullHost, spellEngine);
        }

        public unsafe string GetUserDictionaryPath ()
        {
            char* path = Module1.fullTextEditorHost_getUserDictionaryPath (m_fullHost);
            return null == path ? null : new string (path);
        }

        /// <summary>
        /// The word after the previous one (or the first word of the selection, or of the text
        /// when nothing is selected), with the carets that bound it and the checked range as its
        /// state; null after the last word.
        /// </summary>
        public unsafe ValueType ProvideNextSpellingWord (ValueType previousWord)
        {
            SpellCheckState previousState = (null == previousWord) ? null : ((DgnSpellCheckWord) previousWord).GetStateData () as SpellCheckState;
            Caret* operationStart = (null != previousState) ? previousState.GetOperationStart () : m_selectionAnchorCaret;
            Caret* operationEnd = (null != previousState) ? previousState.GetOperationEnd () : m_insertCaret;
            Caret* after = (null != previousState) ? previousState.GetWordEnd () : operationStart;

            Caret* wordStart = null;
            Caret* wordEnd = null;
            string word = EditorInterop.findNextWord (m_textBlock, after, operationEnd, &wordStart, &wordEnd);
            if (null == word)
                return null;
            var state = new SpellCheckState (operationStart, operationEnd, wordStart, wordEnd);
            EditorInterop.freeCaret (wordStart);
            EditorInterop.freeCaret (wordEnd);
            return new DgnSpellCheckWord (word, state);
        }

        public DgnSpellCheckOptions ProvideSpellCheckOptions ()
        {
            return new DgnSpellCheckOptions ();
        }
    }
}
