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
        private unsafe DgnTextStyle* m_colorPickerStyle;
        private bool m_colorPickerOpen;
        private int m_selectedFieldIndex = -1;

        public unsafe FullEditorUserControl (IFullDgnTextEditorHost* host, TextBlock* textBlock)
            : base ((IDgnTextEditorHost*) host, textBlock)
        {
            m_fullHost = host;
        }

        public FullEditorPreferences Preferences { get { return m_preferences; } }

        public ObservableCollection<DgnFontHolder> AvailableFonts { get { return m_availableFonts; } }

        public IList<string> TextFavorites { get { return m_textFavorites; } }

        public bool IsColorPickerOpen { get { return m_colorPickerOpen; } }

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
                EditorPlaybackCommands.TextInputCommand.Execute (new string (textFavorite), this);
        }

        public unsafe void ReassignSelectedField ()
        {
            if (m_selectedFieldIndex >= 0)
                SetSelectionField (m_selectedFieldIndex);
        }

        public unsafe Caret* SetSelectionField (int fieldIndex)
        {
            m_selectedFieldIndex = fieldIndex;
            return m_insertCaret;
        }

        /// <summary>
        /// Opens the colour picker on the given style's colour, or closes it when it is open.
        /// </summary>
        public unsafe void ToogleColorPickerPopup (DgnTextStyle* effectiveStyle)
        {
            m_colorPickerOpen   = !m_colorPickerOpen;
            m_colorPickerStyle  = m_colorPickerOpen ? effectiveStyle : null;
            if (m_colorPickerOpen)
                _GeDgnTextEditorColorPicker ();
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

        public uint GetUIIconSize ()
        {
            return 16;
        }

        public unsafe DgnModel* GetDgnModelR ()
        {
            return Module1.dgnTextEditorHost_getDgnModel (m_host);
        }

        public unsafe BentleyStatus InitSpellCheckEngine (DgnSpellChecker* spellEngine)
        {
            string userDictionaryPath = GetUserDictionaryPath ();
            if (null == spellEngine)
                return BentleyStatus.ERROR;
            if (!string.IsNullOrEmpty (userDictionaryPath) && System.IO.File.Exists (userDictionaryPath))
                DgnSpellCheckDictUtility.TransferToSpellEngine (userDictionaryPath, spellEngine);
            return BentleyStatus.SUCCESS;
        }

        public string GetUserDictionaryPath ()
        {
            return Environment.GetEnvironmentVariable ("MS_SPELLCHECK_USERDICT");
        }

        public ValueType ProvideNextSpellingWord (ValueType previousWord)
        {
            return null;
        }

        public DgnSpellCheckOptions ProvideSpellCheckOptions ()
        {
            return new DgnSpellCheckOptions ();
        }
    }
}
