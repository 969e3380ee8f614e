using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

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
        }

        public bool IsHostWindowClosed { get { return m_hostWindowClosed; } }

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

        public virtual void SelectAll ()
        {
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
