/*
 * Hosts the text editor: a ruler, two scroll bars and a native text viewport, laid out in a dock
 * panel. Typed text, key presses and pointer actions from the viewport are applied to the native
 * text block through EditorInterop, and each applied action is recorded through
 * EditorRecordCommands. A recorded command list is played back line by line through
 * EditorPlaybackCommands.Execute, which reaches the command bindings set up here. Each binding
 * parses its argument again and makes the same interop call as the live action. The text block
 * pointer and the insert and anchor carets are shared by every interop call. After any content
 * change, OnTextBlockContentChanged refreshes the ruler and scroll ranges and then redraws.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The editor's content, which the editor window forwards its calls to. It holds the host, the
    /// text block being edited, the insert caret and the edit restrictions; the text itself is
    /// edited and drawn by the host's native editor code, in the viewport host below the ruler,
    /// which the caret, redraw, scroll and text block calls are passed on to.
    /// </summary>
    internal abstract class EditorWindowBaseUserControl : UserControl
    {
        /// <summary>
        /// Used to find the host's model when a played-back symbol's font is looked up, and
        /// returned by GetHost.
        /// </summary>
        protected unsafe IDgnTextEditorHost* m_host;
        /// <summary>
        /// The native text block that every interop call acts on; SetTextBlock replaces it and
        /// passes it on to the ruler and the viewport host.
        /// </summary>
        protected unsafe TextBlock* m_textBlock;
        /// <summary>
        /// Null until SetInsertCaret or AnnounceInsertStyleChanged supplies a caret; with both
        /// carets, interop calls treat the span between them as the selection.
        /// </summary>
        protected unsafe Caret* m_insertCaret;
        /// <summary>
        /// The other end of the selection; it is only ever replaced by AnnounceInsertStyleChanged
        /// and may be null, which the pointer and select-all paths check for.
        /// </summary>
        protected unsafe Caret* m_selectionAnchorCaret;
        protected unsafe ITextEditRestrictions* m_restrictions;
        private bool m_hostWindowClosed;
        protected readonly DockPanel m_editorPanel = new DockPanel ();
        /// <summary>
        /// Built in the constructor around a new native viewport for this host and text block, and
        /// disposed by OnHostWindowClosed.
        /// </summary>
        protected readonly TextViewportHost m_viewportHost;
        private readonly EditorRuler m_ruler = new EditorRuler ();
        /// <summary>
        /// The values of both scroll bars are forwarded to the viewport and the ruler, and their
        /// maxima are taken from the viewport in UpdateFromViewport.
        /// </summary>
        private readonly ScrollBar m_hScrollBar = new ScrollBar { Orientation = Orientation.Horizontal };
        private readonly ScrollBar m_vScrollBar = new ScrollBar { Orientation = Orientation.Vertical };

        protected unsafe EditorWindowBaseUserControl (IDgnTextEditorHost* host, TextBlock* textBlock)
        {
            m_host      = host;
            m_textBlock = textBlock;

            // The ruler above the native viewport made for this host and text block, with the
            // scroll bars beside and below it. The ruler stays hidden until the viewport has a
            // window and so a scale to lay it out by.
            Resources.MergedDictionaries.Add (DgnTextEditorResourceDictionary.GetSharedInstance ());
            m_viewportHost = new TextViewportHost (host, textBlock, Module1.textViewport_new (host, textBlock));
            // Scale and scroll ranges depend on the viewport's window and size, so both events
            // recompute them; until the viewport reports a positive scale, the call does nothing.
            m_viewportHost.Loaded += (sender, args) => UpdateFromViewport ();
            m_viewportHost.SizeChanged += (sender, args) => UpdateFromViewport ();
            m_ruler.SetTextBlock (textBlock);
            m_ruler.Visibility = Visibility.Collapsed;
            // Dragging an indent on the ruler changes the text block, so it takes the same
            // refresh-and-redraw path as any other edit.
            m_ruler.IndentationChanged += (sender, args) => OnTextBlockContentChanged ();
            m_hScrollBar.ValueChanged += OnHScrollValueChanged;
            m_vScrollBar.ValueChanged += OnVScrollValueChanged;
            // DockPanel gives space in child order: the ruler docked at the top spans the full
            // width, the horizontal bar then spans the bottom, and the vertical bar takes the
            // right side between them.
            DockPanel.SetDock (m_ruler, Dock.Top);
            DockPanel.SetDock (m_hScrollBar, Dock.Bottom);
            DockPanel.SetDock (m_vScrollBar, Dock.Right);
            m_editorPanel.Children.Add (m_ruler);
            m_editorPanel.Children.Add (m_hScrollBar);
            m_editorPanel.Children.Add (m_vScrollBar);
            // Added last so that DockPanel's default last-child fill gives the viewport all the
            // space the ruler and scroll bars leave.
            m_editorPanel.Children.Add (m_viewportHost);
            Content = m_editorPanel;

            // Recorded commands are played back through these bindings (see PlaybackAction); a
            // command with no binding here cannot be played back.
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.TextInputCommand, OnPlaybackTextInput));
            // A binding with only an Executed handler reports that it can run for any argument, so
            // playback never stops on its line. A binding with a CanExecute handler parses the
            // argument first, so a malformed or unresolvable line makes Execute return false and
            // halts playback.
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.KeyDownCommand, OnPlaybackKeyDown, CanPlaybackKeyDown));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.ChangeCaseCommand, OnPlaybackChangeCase, CanPlaybackChangeCase));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.InsertStackedFractionCommand, OnPlaybackInsertStackedFraction, CanPlaybackInsertStackedFraction));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.SetInsertCaretCommand, OnPlaybackSetInsertCaret));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.SetAnchorCaretCommand, OnPlaybackSetAnchorCaret));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.ChangeStyleCommand, OnPlaybackChangeStyle));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.SetIndentationCommand, OnPlaybackSetIndentation, CanPlaybackSetIndentation));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.SetWordWrapCommand, OnPlaybackSetWordWrap, CanPlaybackSetWordWrap));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.InsertSymbolCommand, OnPlaybackInsertSymbol, CanPlaybackInsertSymbol));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.CutCommand, OnPlaybackCut));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.CopyCommand, OnPlaybackCopy));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.PasteCommand, OnPlaybackPaste));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.PasteUnformattedCommand, OnPlaybackPasteUnformatted));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.InsertEdfCommand, OnPlaybackInsertEdf, CanPlaybackInsertEdf));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.InsertFieldCommand, OnPlaybackInsertField, CanPlaybackInsertField));
        }

        /// <summary>
        /// Gives the ruler the viewport's scale and padding, and the scroll bars (and the ruler)
        /// the viewport's scroll ranges; nothing while the viewport has no window yet.
        /// </summary>
        private unsafe void UpdateFromViewport ()
        {
            IDgnTextEditorViewport* viewport = m_viewportHost.GetViewport ();
            // No viewport yet, or no window to measure, gives a scale of zero, and the early
            // return keeps the ruler collapsed.
            double uorsPerPixel = (null == viewport) ? 0.0 : Module1.textViewport_getUorsPerPixel (viewport);
            if (uorsPerPixel <= 0.0)
                return;
            // The viewport's single padding value becomes a uniform Thickness, so the ruler's
            // origin lines up with the text's left edge.
            m_ruler.SetViewportData (uorsPerPixel, new Thickness (Module1.textViewport_getPadding (viewport)));
            // The flag selects the horizontal (false) or vertical (true) range; the chained
            // assignment gives the ruler and the scroll bar the same maximum.
            m_ruler.HScrollMaximum = m_hScrollBar.Maximum = Module1.textViewport_getScrollMaximum (viewport, false);
            m_ruler.VScrollMaximum = m_vScrollBar.Maximum = Module1.textViewport_getScrollMaximum (viewport, true);
            m_ruler.Visibility = Visibility.Visible;
            m_ruler.InvalidateArrange ();
        }

        private void OnHScrollValueChanged (object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            // The ruler follows the scroll value, so its marks stay aligned with the scrolled
            // text.
            m_viewportHost.SetHScrollValue (args.NewValue);
            m_ruler.HScrollValue = args.NewValue;
        }

        private void OnVScrollValueChanged (object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            m_viewportHost.SetVScrollValue (args.NewValue);
            m_ruler.VScrollValue = args.NewValue;
        }

        protected unsafe void ApplyTextStyle (string styleName)
        {
            // The style, and likewise each insert below, is applied through both carets, so it
            // covers the selection; the refresh afterwards updates the ruler and redraws.
            EditorInterop.applyTextStyle (m_textBlock, m_insertCaret, m_selectionAnchorCaret, styleName);
            OnTextBlockContentChanged ();
        }

        protected unsafe void InsertSymbol (DgnFont* font, string symbol)
        {
            EditorInterop.insertSymbol (m_textBlock, m_insertCaret, m_selectionAnchorCaret, font, symbol);
            OnTextBlockContentChanged ();
        }

        protected unsafe void InsertField (int fieldType, int linkType)
        {
            EditorInterop.insertField (m_textBlock, m_insertCaret, m_selectionAnchorCaret, fieldType, linkType);
            OnTextBlockContentChanged ();
        }

        /// <summary>
        /// Inserts text at the insert caret, replacing the selection.
        /// </summary>
        protected unsafe void InsertText (string text)
        {
            // Without a text block, or for empty text, nothing is inserted and no redraw happens.
            if (null == m_textBlock || string.IsNullOrEmpty (text))
                return;
            EditorInterop.insertText (m_textBlock, m_insertCaret, m_selectionAnchorCaret, text);
            OnTextBlockContentChanged ();
        }

        /// <summary>
        /// The argument is the text as one quoted value (see EditorRecordCommands.TextToString).
        /// </summary>
        private void OnPlaybackTextInput (object sender, ExecutedRoutedEventArgs args)
        {
            string text = null;
            // A blank or unclosed quoted argument inserts nothing, but because this binding has no
            // CanExecute check, playback still goes on to the next line.
            if (BentleyStatus.SUCCESS == EditorPlaybackCommands.StringToText ((string) args.Parameter, ref text))
                InsertText (text);
        }

        /// <summary>
        /// Text typed in the viewport, inserted as its playback inserts it, and recorded.
        /// </summary>
        internal void OnViewportTextInput (ViewportHostTextInputEventArgs args)
        {
            InsertTextAndRecord (args.GetText ());
            args.SetWasHandled (true);
        }

        /// <summary>
        /// Inserts text the user typed or chose, and records it.
        /// </summary>
        protected void InsertTextAndRecord (string text)
        {
            InsertText (text);
            // Recorded only after the insert, as one quoted value, so StringToText reads it back
            // into the same text.
            EditorRecordCommands.TextInputCommand.Execute (EditorRecordCommands.TextToString (text), this);
        }

        /// <summary>
        /// A key pressed in the viewport, applied as its playback applies it; recorded, and handled,
        /// when the native editor acted on it.
        /// </summary>
        internal void OnViewportKeyDown (ViewportHostKeyEventArgs key)
        {
            // Only keys the native editor acted on are marked handled and recorded; other keys
            // stay unhandled for WPF's own routing.
            key.SetWasHandled (ProcessKey (key));
            if (key.WasHandled ())
                EditorRecordCommands.KeyDownCommand.Execute (EditorRecordCommands.ViewportHostKeyEventArgsToString (key), this);
        }

        /// <summary>
        /// The pointer at a viewport point: a left press places the insert caret there and collapses
        /// the selection to it, and a move with the left button held moves the selection anchor
        /// there; each caret so set is recorded. Returns whether the point lies in the selection.
        /// </summary>
        internal unsafe bool OnViewportPointer (ViewportHostMouseEventArgs args, bool isPress)
        {
            // A left press gives the insert caret, a move with the left button held gives the
            // anchor, and anything else (a right click, or a move with no button held) gives null,
            // so setCaretFromPoint only tests the point against the selection.
            bool isLeftHeld = ViewportHostMouseButton.Left == args.GetButton () && MouseButtonState.Pressed == args.GetButtonState ();
            Caret* caret = !isLeftHeld ? null : isPress ? m_insertCaret : m_selectionAnchorCaret;
            bool isOverSelection = EditorInterop.setCaretFromPoint (m_viewportHost.GetViewport (), args.GetXCoordinate (), args.GetYCoordinate (), caret, m_insertCaret, m_selectionAnchorCaret);
            if (null == caret)
                return isOverSelection;
            if (isPress)
            {
                // On a press the anchor is copied from the new insert caret, so the selection
                // collapses to the clicked point.
                if (null != m_selectionAnchorCaret)
                    EditorInterop.assignCaret (m_selectionAnchorCaret, m_insertCaret);
                SetInsertCaret (m_insertCaret);
                // The insert caret line comes before the anchor line, because playing back
                // SetInsertCaret does not collapse the anchor; the anchor line that follows
                // restores it.
                EditorRecordCommands.SetInsertCaretCommand.Execute (EditorInterop.getCaretString (m_textBlock, m_insertCaret), this);
            }
            // Recorded after both a press and a drag, so playback rebuilds the same selection end.
            if (null != m_selectionAnchorCaret)
                EditorRecordCommands.SetAnchorCaretCommand.Execute (EditorInterop.getCaretString (m_textBlock, m_selectionAnchorCaret), this);
            args.SetShouldReDraw (true);
            args.SetWasHandled (true);
            return isOverSelection;
        }

        private void CanPlaybackKeyDown (object sender, CanExecuteRoutedEventArgs args)
        {
            // Parsing is repeated in OnPlaybackKeyDown; a null result here makes the line fail and
            // stops playback.
            args.CanExecute = null != EditorPlaybackCommands.StringToViewportHostKeyEventArgs ((string) args.Parameter);
        }

        private void OnPlaybackKeyDown (object sender, ExecutedRoutedEventArgs args)
        {
            // The native result is ignored in playback; the line counts as run whether or not the
            // editor acted on the key.
            ProcessKey (EditorPlaybackCommands.StringToViewportHostKeyEventArgs ((string) args.Parameter));
        }

        /// <summary>
        /// Hands the key to the native editor; true when it acted on the key.
        /// </summary>
        private unsafe bool ProcessKey (ViewportHostKeyEventArgs key)
        {
            // The WPF key is turned into a Win32 virtual-key code for the native editor, together
            // with the three modifier states.
            bool wasProcessed = EditorInterop.processKey (m_textBlock, m_insertCaret, m_selectionAnchorCaret, (int) KeyInterop.VirtualKeyFromKey (key.GetKey ()), key.IsControlDown (), key.IsShiftDown (), key.IsAltDown ());
            // The refresh runs even when the key was not acted on.
            OnTextBlockContentChanged ();
            return wasProcessed;
        }

        private unsafe void CanPlaybackChangeCase (object sender, CanExecuteRoutedEventArgs args)
        {
            ChangeCaseOperation operation;
            // The operation is parsed into a stack local through its address; only the status
            // matters here.
            args.CanExecute = BentleyStatus.SUCCESS == EditorPlaybackCommands.StringToChangeCaseOperation ((string) args.Parameter, &operation);
        }

        private unsafe void OnPlaybackChangeCase (object sender, ExecutedRoutedEventArgs args)
        {
            ChangeCaseOperation operation;
            if (BentleyStatus.SUCCESS != EditorPlaybackCommands.StringToChangeCaseOperation ((string) args.Parameter, &operation))
                return;
            EditorInterop.changeCase (m_textBlock, m_insertCaret, m_selectionAnchorCaret, operation);
            OnTextBlockContentChanged ();
        }

        private unsafe void CanPlaybackInsertStackedFraction (object sender, CanExecuteRoutedEventArgs args)
        {
            string numerator = null, denominator = null;
            StackedFractionType type;
            StackedFractionAlignment alignment;
            // The check succeeds only when all four parts parse; the values are thrown away and
            // parsed again on execute.
            args.CanExecute = BentleyStatus.SUCCESS == EditorPlaybackCommands.StringToFraction ((string) args.Parameter, ref numerator, ref denominator, &type, &alignment);
        }

        private unsafe void OnPlaybackInsertStackedFraction (object sender, ExecutedRoutedEventArgs args)
        {
            string numerator = null, denominator = null;
            StackedFractionType type;
            StackedFractionAlignment alignment;
            if (BentleyStatus.SUCCESS != EditorPlaybackCommands.StringToFraction ((string) args.Parameter, ref numerator, ref denominator, &type, &alignment))
                return;
            EditorInterop.insertStackedFraction (m_textBlock, m_insertCaret, m_selectionAnchorCaret, numerator, denominator, type, alignment);
            OnTextBlockContentChanged ();
        }

        private unsafe void OnPlaybackSetInsertCaret (object sender, ExecutedRoutedEventArgs args)
        {
            // The argument is the caret text that getCaretString produced during recording.
            EditorInterop.setCaretFromString (m_textBlock, m_insertCaret, (string) args.Parameter);
            SetInsertCaret (m_insertCaret);
        }

        private unsafe void OnPlaybackSetAnchorCaret (object sender, ExecutedRoutedEventArgs args)
        {
            EditorInterop.setCaretFromString (m_textBlock, m_selectionAnchorCaret, (string) args.Parameter);
            // Only the anchor moves, and the text is unchanged, so a redraw is enough without a
            // content refresh.
            ReDraw ();
        }

        /// <summary>
        /// The argument is the name of the text style to apply.
        /// </summary>
        private void OnPlaybackChangeStyle (object sender, ExecutedRoutedEventArgs args)
        {
            ApplyTextStyle ((string) args.Parameter);
        }

        private void CanPlaybackSetIndentation (object sender, CanExecuteRoutedEventArgs args)
        {
            // The parsed values are discarded; a line with a bad keyword, number or tab count
            // makes CanExecute false.
            args.CanExecute = BentleyStatus.SUCCESS == EditorPlaybackCommands.StringToIndentation ((string) args.Parameter, out _, out _, out _);
        }

        /// <summary>
        /// The values were recorded in text heights, so they are scaled by the text height at the
        /// insert caret.
        /// </summary>
        private unsafe void OnPlaybackSetIndentation (object sender, ExecutedRoutedEventArgs args)
        {
            double firstLineIndent, hangingIndent;
            double[] tabStops;
            if (BentleyStatus.SUCCESS != EditorPlaybackCommands.StringToIndentation ((string) args.Parameter, out firstLineIndent, out hangingIndent, out tabStops))
                return;
            // Example: a recorded first-line indent of 2 with a text height of 0.25 at the insert
            // caret becomes 0.5, and a tab stop of 4 becomes 1.0.
            double textHeight = EditorInterop.getFontHeight (m_textBlock, m_insertCaret);
            for (int tabIndex = 0; tabIndex < tabStops.Length; ++tabIndex)
                tabStops[tabIndex] *= textHeight;
            // fixed pins the array while native code reads it; for an empty array the pointer is
            // null and the count passed is 0.
            fixed (double* tabStopsP = tabStops)
                EditorInterop.setIndentation (m_textBlock, m_insertCaret, firstLineIndent * textHeight, hangingIndent * textHeight, tabStopsP, (ulong) tabStops.Length);
            OnTextBlockContentChanged ();
        }

        private void CanPlaybackSetWordWrap (object sender, CanExecuteRoutedEventArgs args)
        {
            // Any number accepted by Double.TryParse is allowed here, negative values included.
            args.CanExecute = Double.TryParse ((string) args.Parameter, out _);
        }

        /// <summary>
        /// The argument is the wrapping width in text heights, as indents are recorded; zero turns
        /// wrapping off.
        /// </summary>
        private unsafe void OnPlaybackSetWordWrap (object sender, ExecutedRoutedEventArgs args)
        {
            double width;
            if (!Double.TryParse ((string) args.Parameter, out width))
                return;
            // Zero times any text height stays zero, so a recorded zero still turns wrapping off
            // after scaling.
            EditorInterop.setDocumentWidth (m_textBlock, width * EditorInterop.getFontHeight (m_textBlock, m_insertCaret));
            OnTextBlockContentChanged ();
        }

        /// <summary>
        /// The recorded font, found by its type and name in the host's model; null when the line is
        /// not a symbol or the model has no such font.
        /// </summary>
        private unsafe DgnFont* FindSymbolFont (string arguments, out string symbol)
        {
            DgnFontType fontType;
            string fontName;
            if (BentleyStatus.SUCCESS != EditorPlaybackCommands.StringToSymbol (arguments, out fontType, out fontName, out symbol))
                return null;
            // The font is looked up in the host's model by the parsed type and name.
            return EditorInterop.findFont (Module1.dgnTextEditorHost_getDgnModel (m_host), fontType, fontName);
        }

        private unsafe void CanPlaybackInsertSymbol (object sender, CanExecuteRoutedEventArgs args)
        {
            // A missing font makes the line fail CanExecute, so playback stops there instead of
            // inserting nothing.
            args.CanExecute = null != FindSymbolFont ((string) args.Parameter, out _);
        }

        private unsafe void OnPlaybackInsertSymbol (object sender, ExecutedRoutedEventArgs args)
        {
            string symbol;
            DgnFont* font = FindSymbolFont ((string) args.Parameter, out symbol);
            if (null != font)
                InsertSymbol (font, symbol);
        }

        private unsafe void OnPlaybackCut (object sender, ExecutedRoutedEventArgs args)
        {
            // Cutting changes the text, so it refreshes; copying, below, leaves the text unchanged
            // and only calls interop.
            EditorInterop.cutSelection (m_textBlock, m_insertCaret, m_selectionAnchorCaret);
            OnTextBlockContentChanged ();
        }

        private unsafe void OnPlaybackCopy (object sender, ExecutedRoutedEventArgs args)
        {
            EditorInterop.copySelection (m_textBlock, m_insertCaret, m_selectionAnchorCaret);
        }

        private unsafe void OnPlaybackPaste (object sender, ExecutedRoutedEventArgs args)
        {
            // The last argument is false for a formatted paste and true for the unformatted paste
            // below.
            EditorInterop.paste (m_textBlock, m_insertCaret, m_selectionAnchorCaret, false);
            OnTextBlockContentChanged ();
        }

        private unsafe void OnPlaybackPasteUnformatted (object sender, ExecutedRoutedEventArgs args)
        {
            EditorInterop.paste (m_textBlock, m_insertCaret, m_selectionAnchorCaret, true);
            OnTextBlockContentChanged ();
        }

        private void CanPlaybackInsertEdf (object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = BentleyStatus.SUCCESS == EditorPlaybackCommands.StringToEdf ((string) args.Parameter, out _, out _, out _);
        }

        private unsafe void OnPlaybackInsertEdf (object sender, ExecutedRoutedEventArgs args)
        {
            string edfValue;
            byte edfLength;
            EdfJustification edfJustification;
            // Parsing fails for a length outside 0 to 255 or an unknown justification, and then
            // nothing is inserted.
            if (BentleyStatus.SUCCESS != EditorPlaybackCommands.StringToEdf ((string) args.Parameter, out edfValue, out edfLength, out edfJustification))
                return;
            EditorInterop.insertEdf (m_textBlock, m_insertCaret, m_selectionAnchorCaret, edfValue, edfLength, edfJustification);
            OnTextBlockContentChanged ();
        }

        private void CanPlaybackInsertField (object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = BentleyStatus.SUCCESS == EditorPlaybackCommands.StringToField ((string) args.Parameter, out _, out _);
        }

        private void OnPlaybackInsertField (object sender, ExecutedRoutedEventArgs args)
        {
            int fieldType, linkType;
            if (BentleyStatus.SUCCESS == EditorPlaybackCommands.StringToField ((string) args.Parameter, out fieldType, out linkType))
                InsertField (fieldType, linkType);
        }

        public virtual void OnFirstShow ()
        {
        }

        public virtual void OnHostWindowClosed ()
        {
            m_hostWindowClosed = true;
            m_viewportHost.Dispose ();
        }

        public virtual void CloseEditorWindow ()
        {
        }

        public virtual unsafe void SetInsertCaret (Caret* caret)
        {
            // A null caret is stored, but the viewport host and the ruler keep the caret they had
            // before.
            m_insertCaret = caret;
            if (null == caret)
                return;
            m_viewportHost.SetInsertCaret (caret);
            m_ruler.SetInsertCaret (caret);
        }

        public virtual void ReDraw ()
        {
            // InvalidateVisual redraws the WPF parts, such as the ruler; the viewport host redraws
            // the native text.
            InvalidateVisual ();
            m_viewportHost.ReDraw ();
        }

        public virtual void RefreshBackgroundColor ()
        {
            ReDraw ();
        }

        public virtual void RefreshTextLevel ()
        {
        }

        /// <summary>
        /// The host the editor window hands recorded commands to.
        /// </summary>
        internal unsafe IDgnTextEditorHost* GetHost ()
        {
            return m_host;
        }

        public virtual unsafe TextBlock* GetTextBlock ()
        {
            return m_textBlock;
        }

        public virtual unsafe void SetTextBlock (TextBlock* textBlock)
        {
            m_textBlock = textBlock;
            m_ruler.SetTextBlock (textBlock);
            m_viewportHost.SetTextBlock (textBlock);
            OnTextBlockContentChanged ();
        }

        public virtual unsafe void SetRestrictions (ITextEditRestrictions* editRestrictions)
        {
            m_restrictions = editRestrictions;
        }

        public virtual unsafe void SelectAll ()
        {
            // All three pointers must be set; otherwise nothing is selected.
            if (null != m_textBlock && null != m_insertCaret && null != m_selectionAnchorCaret)
                EditorInterop.selectAll (m_textBlock, m_selectionAnchorCaret, m_insertCaret);
        }

        /// <summary>
        /// Plays back recorded editor commands, one per line: a command name followed by its
        /// arguments. The playback stops at the first line it cannot run.
        /// </summary>
        public virtual unsafe IDgnTextEditor.PlaybackStatus PlaybackAction (char* commandList)
        {
            if (null == commandList)
                return IDgnTextEditor.PlaybackStatus.Error;
            // Splitting on both CR and LF and dropping empty entries means CRLF endings and blank
            // lines yield no empty commands. Lines already run are not undone when a later line
            // fails.
            foreach (string line in new string (commandList).Split (new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                if (!EditorPlaybackCommands.Execute (line, this))
                    return IDgnTextEditor.PlaybackStatus.Error;
            return IDgnTextEditor.PlaybackStatus.Success;
        }

        public virtual void OnTextBlockContentChanged ()
        {
            // Ranges and ruler data are refreshed before the redraw, so the redraw uses the new
            // scroll maxima.
            UpdateFromViewport ();
            ReDraw ();
        }

        public virtual unsafe void OnActiveStyleChanged (DgnTextStyle* previousStyle, DgnTextStyle* updatedStyle, [MarshalAs (UnmanagedType.U1)] bool onlyUpdateProperties)
        {
        }

        public virtual unsafe void AnnounceInsertStyleChanged (Caret* insertCaret, Caret* selectionAnchorCaret)
        {
            // A null insert caret keeps the current one, but the anchor is always replaced, even
            // by null.
            if (null != insertCaret)
                SetInsertCaret (insertCaret);
            m_selectionAnchorCaret = selectionAnchorCaret;
        }
    }
}
