using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The editor's content, which the editor window forwards its calls to. It holds the host, the
    /// text block being edited, the insert caret and the edit restrictions; the text itself is
    /// edited and drawn by the host's native editor code.
    /// </summary>
    internal abstract class EditorWindowBaseUserControl : UserControl
    {
        protected unsafe IDgnTextEditorHost* m_host;
        protected unsafe TextBlock* m_textBlock;
        protected unsafe Caret* m_insertCaret;
        protected unsafe Caret* m_selectionAnchorCaret;
        protected unsafe ITextEditRestrictions* m_restrictions;
        private bool m_hostWindowClosed;

        protected unsafe EditorWindowBaseUserControl (IDgnTextEditorHost* host, TextBlock* textBlock)
        {
            m_host      = host;
            m_textBlock = textBlock;

            // Recorded commands are played back through these bindings (see PlaybackAction); a
            // command with no binding here cannot be played back.
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.TextInputCommand, OnPlaybackTextInput));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.KeyDownCommand, OnPlaybackKeyDown, CanPlaybackKeyDown));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.ChangeCaseCommand, OnPlaybackChangeCase, CanPlaybackChangeCase));
            CommandBindings.Add (new CommandBinding (EditorPlaybackCommands.InsertStackedFractionCommand, OnPlaybackInsertStackedFraction, CanPlaybackInsertStackedFraction));
        }

        /// <summary>
        /// Inserts text at the insert caret, replacing the selection.
        /// </summary>
        protected unsafe void InsertText (string text)
        {
            if (null == m_textBlock || string.IsNullOrEmpty (text))
                return;
            EditorInterop.insertText (m_textBlock, m_insertCaret, m_selectionAnchorCaret, text);
            OnTextBlockContentChanged ();
        }

        private void OnPlaybackTextInput (object sender, ExecutedRoutedEventArgs args)
        {
            InsertText ((string) args.Parameter);
        }

        private void CanPlaybackKeyDown (object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = null != EditorPlaybackCommands.StringToViewportHostKeyEventArgs ((string) args.Parameter);
        }

        private unsafe void OnPlaybackKeyDown (object sender, ExecutedRoutedEventArgs args)
        {
            ViewportHostKeyEventArgs key = EditorPlaybackCommands.StringToViewportHostKeyEventArgs ((string) args.Parameter);
            EditorInterop.processKey (m_textBlock, m_insertCaret, m_selectionAnchorCaret, (int) KeyInterop.VirtualKeyFromKey (key.GetKey ()), key.IsControlDown (), key.IsShiftDown (), key.IsAltDown ());
            OnTextBlockContentChanged ();
        }

        private unsafe void CanPlaybackChangeCase (object sender, CanExecuteRoutedEventArgs args)
        {
            ChangeCaseOperation operation;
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

        public virtual void OnFirstShow ()
        {
        }

        public virtual void OnHostWindowClosed ()
        {
            m_hostWindowClosed = true;
        }

        public virtual void CloseEditorWindow ()
        {
        }

        public virtual unsafe void SetInsertCaret (Caret* caret)
        {
            m_insertCaret = caret;
        }

        public virtual void ReDraw ()
        {
            InvalidateVisual ();
        }

        public virtual void RefreshBackgroundColor ()
        {
            ReDraw ();
        }

        public virtual void RefreshTextLevel ()
        {
        }

        public virtual unsafe TextBlock* GetTextBlock ()
        {
            return m_textBlock;
        }

        public virtual unsafe void SetTextBlock (TextBlock* textBlock)
        {
            m_textBlock = textBlock;
            OnTextBlockContentChanged ();
        }

        public virtual unsafe void SetRestrictions (ITextEditRestrictions* editRestrictions)
        {
            m_restrictions = editRestrictions;
        }

        public virtual unsafe void SelectAll ()
        {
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
            foreach (string line in new string (commandList).Split (new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                if (!EditorPlaybackCommands.Execute (line, this))
                    return IDgnTextEditor.PlaybackStatus.Error;
            return IDgnTextEditor.PlaybackStatus.Success;
        }

        public virtual void OnTextBlockContentChanged ()
        {
            ReDraw ();
        }

        public virtual unsafe void OnActiveStyleChanged (DgnTextStyle* previousStyle, DgnTextStyle* updatedStyle, [MarshalAs (UnmanagedType.U1)] bool onlyUpdateProperties)
        {
        }

        public virtual unsafe void AnnounceInsertStyleChanged (Caret* insertCaret, Caret* selectionAnchorCaret)
        {
            if (null != insertCaret)
                m_insertCaret = insertCaret;
            m_selectionAnchorCaret = selectionAnchorCaret;
        }
    }
}
