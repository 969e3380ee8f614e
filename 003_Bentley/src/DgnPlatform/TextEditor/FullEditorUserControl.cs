using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Bentley.UI.Controls.Wpf;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The full editor's content: the basic editor with the full editor's toolbar preferences,
    /// fonts, colour picker, snippets and spell check host part. The full editor window, or the
    /// host directly, forwards its calls here. Its toolbar above the ruler holds the text style
    /// and font lists and opens the colour picker, the text snippet, favourite symbol and glyph
    /// popups and the stacked fraction and field dialogs; each item is shown as the preferences
    /// say, which the show/hide tools dialog of its context menu changes.
    /// </summary>
    internal sealed class FullEditorUserControl : EditorWindowBaseUserControl, IFullDgnTextEditorUserControl
    {
        private unsafe IFullDgnTextEditorHost* m_fullHost;
        private readonly FullEditorPreferences m_preferences = new FullEditorPreferences ();
        private readonly ObservableCollection<DgnFontHolder> m_availableFonts = new ObservableCollection<DgnFontHolder> ();
        private readonly ObservableCollection<DgnTextSnippetHolder> m_textFavorites = new ObservableCollection<DgnTextSnippetHolder> ();
        private readonly ObservableCollection<string> m_textStyles = new ObservableCollection<string> ();
        private readonly FavoriteSymbolsManager m_favoriteSymbols = FavoriteSymbolsManager.Create ();
        private readonly ToolBar m_toolBar = new ToolBar ();
        private readonly ComboBox m_textStyleList = new ComboBox ();
        private readonly ComboBox m_fontList = new ComboBox ();
        private readonly Popup m_colorPickerPopup;
        private readonly Popup m_textSnippetPopup;
        private readonly Popup m_favoriteSymbolPopup;
        private readonly Popup m_glyphGridPopup;
        private IDgnTextEditorColorPicker m_colorPicker;
        private int m_selectedFieldIndex = -1;

        public unsafe FullEditorUserControl (IFullDgnTextEditorHost* host, TextBlock* textBlock)
            : base ((IDgnTextEditorHost*) host, textBlock)
        {
            m_fullHost = host;

            m_textStyleList.ItemsSource = m_textStyles;
            m_textStyleList.SelectionChanged += OnTextStyleSelected;
            AddToolBarItem (m_textStyleList, FullTextEditorUIEntryPoint.TextStyle, DgnDisplayUIStrings.ItemLabel_ToolBar_TextStyle);
            m_fontList.ItemsSource = m_availableFonts;
            AddToolBarItem (m_fontList, FullTextEditorUIEntryPoint.Font, DgnDisplayUIStrings.ItemLabel_ToolBar_Font);

            // The colour picker stays open until it is toggled again, by its button or the host.
            m_colorPickerPopup = CreatePopup (AddToolBarButton (FullTextEditorUIEntryPoint.Color, DgnDisplayUIStrings.ItemLabel_ToolBar_Color, (sender, args) => ToogleColorPickerPopup (null)));
            m_colorPickerPopup.StaysOpen = true;

            var textSnippetPicker = new TextSnippetPickerPopupContent (host);
            textSnippetPicker.DgnTextSnippets = m_textFavorites;
            textSnippetPicker.TextSnippetSelected += OnTextSnippetSelected;
            m_textSnippetPopup = CreatePopup (AddToolBarButton (FullTextEditorUIEntryPoint.TextSnippets, DgnDisplayUIStrings.ItemLabel_ToolBar_TextSnippets, (sender, args) => m_textSnippetPopup.IsOpen = true));
            m_textSnippetPopup.Child = textSnippetPicker;

            m_favoriteSymbolPopup = CreatePopup (AddToolBarButton (FullTextEditorUIEntryPoint.FavoriteSymbols, DgnDisplayUIStrings.ItemLabel_ToolBar_FavoriteSymbols, OnFavoriteSymbolsClick));
            m_glyphGridPopup = CreatePopup (AddToolBarButton (FullTextEditorUIEntryPoint.InsertSymbol, DgnDisplayUIStrings.ItemLabel_ToolBar_InsertSymbol, OnInsertSymbolClick));
            AddToolBarButton (FullTextEditorUIEntryPoint.StackedFraction, DgnDisplayUIStrings.ItemLabel_ToolBar_StackedFraction, OnStackedFractionClick);
            AddToolBarButton (FullTextEditorUIEntryPoint.Field, DgnDisplayUIStrings.ItemLabel_ToolBar_Field, OnFieldClick);

            var showHideTools = new MenuItem { Header = DgnDisplayUIStrings.WindowTitle_ShowHideTools };
            showHideTools.Click += OnShowHideToolsClick;
            m_toolBar.ContextMenu = new ContextMenu ();
            m_toolBar.ContextMenu.Items.Add (showHideTools);
            DockPanel.SetDock (m_toolBar, Dock.Top);
            m_editorPanel.Children.Insert (0, m_toolBar);

            OnAvailableTextStylesChanged ();
        }

        /// <summary>
        /// The toolbar preferences; each toolbar item's visibility is bound to them.
        /// </summary>
        public FullEditorPreferences Preferences
        {
            get { return m_preferences; }
        }

        /// <summary>
        /// Adds the item under the entry point's name as its preference key, labelled for the
        /// show/hide tools dialog, and shown or collapsed as the preferences say.
        /// </summary>
        private T AddToolBarItem<T> (T item, FullTextEditorUIEntryPoint entryPoint, string label) where T : FrameworkElement
        {
            item.SetValue (FullEditorPreferences.ToolBarItemKeyProperty, entryPoint.ToString ());
            item.SetValue (FullEditorPreferences.ToolBarItemLabelProperty, label);
            item.ToolTip = label;
            item.SetBinding (VisibilityProperty, EditorBindingFactory.CreateToEditorWindowParent ("Preferences.ToolBarItemVisibilities", new ToolBarItemVisibilityConverter (item)));
            m_toolBar.Items.Add (item);
            return item;
        }

        private Button AddToolBarButton (FullTextEditorUIEntryPoint entryPoint, string label, RoutedEventHandler onClick)
        {
            var button = new Button { Content = label };
            button.Click += onClick;
            return AddToolBarItem (button, entryPoint, label);
        }

        private static Popup CreatePopup (UIElement placementTarget)
        {
            return new Popup { PlacementTarget = placementTarget, Placement = PlacementMode.Bottom, StaysOpen = false };
        }

        /// <summary>
        /// The window the editor is shown in, for the glyph renderers.
        /// </summary>
        private unsafe HWND__* GetWindowHandle ()
        {
            var source = PresentationSource.FromVisual (this) as HwndSource;
            return (null == source) ? null : (HWND__*) source.Handle;
        }

        private Binding CreateToSelectedFont ()
        {
            return WpfBindingFactory.CreateToPropertyOfObject ("SelectedItem", m_fontList, null, BindingMode.OneWay);
        }

        /// <summary>
        /// Lists the text styles of the host's model again.
        /// </summary>
        public unsafe void OnAvailableTextStylesChanged ()
        {
            m_textStyles.Clear ();
            DgnModel* model = GetDgnModelR ();
            char* styleName;
            for (int index = 0; null != model && null != (styleName = EditorInterop.getTextStyleName (model, index)); ++index)
                m_textStyles.Add (new string (styleName));
        }

        private void OnTextStyleSelected (object sender, SelectionChangedEventArgs args)
        {
            string styleName = m_textStyleList.SelectedItem as string;
            if (null == styleName)
                return;
            ApplyTextStyle (styleName);
            EditorRecordCommands.ChangeStyleCommand.Execute (styleName, this);
        }

        private void OnTextSnippetSelected (object sender, TextSnippetArgs args)
        {
            m_textSnippetPopup.IsOpen = false;
            InsertTextAndRecord (args.GetTextSnippet ().Text);
        }

        /// <summary>
        /// The favourite symbols of the selected font; picking one inserts it.
        /// </summary>
        private unsafe void OnFavoriteSymbolsClick (object sender, RoutedEventArgs args)
        {
            if (null == m_favoriteSymbolPopup.Child)
            {
                var picker = new FavoriteSymbolPickerPopupContent (GetWindowHandle ());
                picker.FavoriteSymbols = m_favoriteSymbols.Symbols;
                picker.SetBinding (FavoriteSymbolPickerPopupContent.ActiveFontProperty, CreateToSelectedFont ());
                picker.FavoriteSymbolSelected += (pickerSender, pickerArgs) =>
                {
                    m_favoriteSymbolPopup.IsOpen = false;
                    InsertSymbolAndRecord (pickerArgs.GetFavoriteSymbol ().Font.GetFont (), pickerArgs.GetFavoriteSymbol ().Symbol);
                };
                picker.FavoriteSymbolRemoved += (pickerSender, pickerArgs) => m_favoriteSymbols.Symbols.Remove (pickerArgs.GetFavoriteSymbol ());
                m_favoriteSymbolPopup.Child = picker;
            }
            m_favoriteSymbolPopup.IsOpen = true;
        }

        /// <summary>
        /// The glyphs of the selected font; picking one inserts it, and its context menu adds it to
        /// the favourite symbols.
        /// </summary>
        private unsafe void OnInsertSymbolClick (object sender, RoutedEventArgs args)
        {
            if (null == m_glyphGridPopup.Child)
            {
                HWND__* window = GetWindowHandle ();
                var glyphGrid = new GlyphGrid (window);
                glyphGrid.GlyphRenderer = (IntPtr) DgnFontManager.glyphViewport_new (window);
                glyphGrid.SetBinding (GlyphGrid.GlyphFontProperty, CreateToSelectedFont ());
                glyphGrid.PreviewMouseLeftButtonUp += OnGlyphPicked;
                var addFavorite = new MenuItem { Header = DgnDisplayUIStrings.ItemLabel_Add };
                addFavorite.Click += OnAddFavoriteSymbolClick;
                glyphGrid.ContextMenu = new ContextMenu ();
                glyphGrid.ContextMenu.Items.Add (addFavorite);
                m_glyphGridPopup.Child = glyphGrid;
            }
            m_glyphGridPopup.IsOpen = true;
        }

        private unsafe void OnGlyphPicked (object sender, MouseButtonEventArgs args)
        {
            GlyphGrid glyphGrid = (GlyphGrid) sender;
            ListBoxItem item = WpfUtilities.FindFirstParentOfType<ListBoxItem> ((DependencyObject) args.OriginalSource);
            if (null == item || null == glyphGrid.GlyphFont)
                return;
            m_glyphGridPopup.IsOpen = false;
            InsertSymbolAndRecord (glyphGrid.GlyphFont.GetFont (), FavoriteSymbol.CodePointToCharacter ((uint) item.Content));
        }

        private unsafe void InsertSymbolAndRecord (DgnFont* font, string symbol)
        {
            InsertSymbol (font, symbol);
            EditorRecordCommands.InsertSymbolCommand.Execute (EditorRecordCommands.SymbolToString (font, symbol), this);
        }

        private unsafe void OnAddFavoriteSymbolClick (object sender, RoutedEventArgs args)
        {
            GlyphGrid glyphGrid = (GlyphGrid) m_glyphGridPopup.Child;
            if (!(glyphGrid.SelectedItem is uint glyphCode) || null == glyphGrid.GlyphFont)
                return;
            var symbol = new FavoriteSymbol { Font = glyphGrid.GlyphFont, Symbol = FavoriteSymbol.CodePointToCharacter (glyphCode) };
            var editor = new FavoriteSymbolModalEditor (true) { Owner = Window.GetWindow (this), Symbol = symbol };
            if (true == editor.ShowDialog () && null == m_favoriteSymbols.FindSymbol (symbol.Font.GetFont (), symbol.Symbol))
                m_favoriteSymbols.Symbols.Add (symbol);
        }

        /// <summary>
        /// Inserts the fraction the dialog gives. Its type codes are 1 no bar, 2 diagonal and 3
        /// normal; its alignment codes 0 bottom, 1 middle and 2 top (see the dialog's combo maps).
        /// </summary>
        private unsafe void OnStackedFractionClick (object sender, RoutedEventArgs args)
        {
            var editor = new StackedFractionModalEditor (true) { Owner = Window.GetWindow (this) };
            if (true != editor.ShowDialog () || StackedFractionModalEditor.StackDialogResult.Ok != editor.GetStackDialogResult ())
                return;
            StackedFractionType[] types = { StackedFractionType.None, StackedFractionType.NoBar, StackedFractionType.DiagonalBar, StackedFractionType.HorizontalBar };
            StackedFractionAlignment[] alignments = { StackedFractionAlignment.Bottom, StackedFractionAlignment.Middle, StackedFractionAlignment.Top, StackedFractionAlignment.None };
            StackedFractionType type = types[editor.FractionType];
            StackedFractionAlignment alignment = alignments[editor.FractionAlignment];
            EditorInterop.insertStackedFraction (m_textBlock, m_insertCaret, m_selectionAnchorCaret, editor.NumeratorValue, editor.DenominatorValue, type, alignment);
            OnTextBlockContentChanged ();
            EditorRecordCommands.InsertStackedFractionCommand.Execute (EditorRecordCommands.FractionToString (editor.NumeratorValue, editor.DenominatorValue, type, alignment), this);
        }

        private unsafe void OnFieldClick (object sender, RoutedEventArgs args)
        {
            var selector = new FieldTypeSelector (m_fullHost) { Owner = Window.GetWindow (this) };
            if (true != selector.ShowDialog () || IFieldEditor.Result.Ok != selector.Result)
                return;
            InsertField (selector.FieldType.Item1, (int) selector.PlaceholderLinkType);
            // The line the field's playback reads back (EditorPlaybackCommands.StringToField).
            EditorRecordCommands.InsertFieldCommand.Execute (String.Format ("FIELD_TYPE {0} LINK_TYPE {1}", selector.FieldType.Item1, (int) selector.PlaceholderLinkType), this);
        }

        private void OnShowHideToolsClick (object sender, RoutedEventArgs args)
        {
            var dialog = new ToolBarItemVisibilityListDialog (m_toolBar.Items) { Owner = Window.GetWindow (this), Preferences = m_preferences };
            dialog.ShowDialog ();
        }

        /// <summary>
        /// Releases the glyph renderers of the symbol popups with the viewport.
        /// </summary>
        public override unsafe void OnHostWindowClosed ()
        {
            base.OnHostWindowClosed ();
            (m_favoriteSymbolPopup.Child as FavoriteSymbolPickerPopupContent)?.Dispose ();
            GlyphGrid glyphGrid = m_glyphGridPopup.Child as GlyphGrid;
            if (null != glyphGrid)
                DgnFontManager.glyphViewport_delete ((GlyphViewport*) glyphGrid.GlyphRenderer);
        }

        public unsafe void SetHost (IFullDgnTextEditorHost* host)
        {
            m_fullHost  = host;
            m_host      = (IDgnTextEditorHost*) host;
            m_viewportHost.SetHost (m_host);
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
        /// Opens the colour picker's element in its popup (on the given style's colour, when one is
        /// given), or closes it when it is open.
        /// </summary>
        public unsafe void ToogleColorPickerPopup (DgnTextStyle* effectiveStyle)
        {
            IDgnTextEditorColorPicker colorPicker = _GeDgnTextEditorColorPicker ();
            if (!m_colorPickerPopup.IsOpen && null != effectiveStyle)
                colorPicker.SetSelectedColor (EditorInterop.getTextStyleColor (effectiveStyle));
            m_colorPickerPopup.Child = colorPicker.AsUIElement ();
            m_colorPickerPopup.IsOpen = !m_colorPickerPopup.IsOpen;
        }

        /// <summary>
        /// Adds the text to the snippets of the text snippet popup, labelled by itself.
        /// </summary>
        public unsafe void SaveTextFavorite (char* text)
        {
            if (null == text)
                return;
            string favorite = new string (text);
            if (0 != favorite.Length && !m_textFavorites.Any (snippet => favorite == snippet.Text))
                m_textFavorites.Add (new DgnTextSnippetHolder (favorite, favorite, false));
        }

        /// <summary>
        /// The fonts of the font list, which the symbol popups show the selected one of.
        /// </summary>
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
