namespace Bentley.DgnPlatform.TextEditor
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using Bentley.UI.Attributes;
    /// <summary>
    /// Base class for the editor window
    /// For native this is the dialog
    /// The wpf version is not a dialog, so the base class functions were not virtual
    /// In order to implement the IDgnTextEditor/TextEditor interfaces, had to put virtual functions here
    /// Mostly the base class functions are implemented to call the equivalent function in the 'User Control', the EditorBaseUserControl class.
    /// </summary>
    [DialogInformation(EnglishTitle = "Text Editor Window Base", Status = (DialogInformationStatus)8, SourceFile = "$Source: DgnDisplayUI/DgnTextEditor/EditorWindowBase.h $")]
    internal abstract class EditorWindowBase : Window, IDgnTextEditor, IDisposable
    {
        //  Declaring this as a Window member, to be used virtually
        private EditorWindowBaseUserControl m_editorBaseUserControl = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="canvasControlHost"> Pointer to the host which will provide various mechanisms of interest to the editor </param>
        /// <param name="textBlock"> Initial text block </param>
        public unsafe EditorWindowBase(IDgnTextEditorHost* canvasControlHost, TextBlock* textBlock)
        {
            // The editor records each action of the user by executing a record command; the window
            // hands it on to the host.
            RoutedCommand[] recordCommands = { EditorRecordCommands.KeyDownCommand, EditorRecordCommands.TextInputCommand, EditorRecordCommands.SetInsertCaretCommand,
                                               EditorRecordCommands.SetAnchorCaretCommand, EditorRecordCommands.ChangeStyleCommand, EditorRecordCommands.SetIndentationCommand,
                                               EditorRecordCommands.SetWordWrapCommand, EditorRecordCommands.InsertSymbolCommand, EditorRecordCommands.CutCommand,
                                               EditorRecordCommands.CopyCommand, EditorRecordCommands.PasteCommand, EditorRecordCommands.PasteUnformattedCommand,
                                               EditorRecordCommands.InsertStackedFractionCommand, EditorRecordCommands.InsertEdfCommand, EditorRecordCommands.ChangeCaseCommand,
                                               EditorRecordCommands.InsertFieldCommand };
            foreach (RoutedCommand command in recordCommands)
            {
                CommandBindings.Add(new CommandBinding(command, OnRecordCommand));
            }
        }

        /// <summary>
        /// Hands the host one recorded line, the command's name and its argument, as PlaybackAction
        /// reads it back (the counterpart of PlaybackAction).
        /// </summary>
        private unsafe void OnRecordCommand(object sender, ExecutedRoutedEventArgs args)
        {
            if (null != m_editorBaseUserControl)
            {
                Module1.dgnTextEditorHost_recordCommand(m_editorBaseUserControl.GetHost(), ((RoutedCommand)args.Command).Name + " " + args.Parameter);
            }
        }

        /// <summary>
        /// Releases managed resources and then the unmanaged ones, because it is called only on the
        /// disposing path.
        /// </summary>
        private void DisposeManaged()
        {
            ReleaseUnmanaged();
        }

        /// <summary>
        /// Reached from both dispose paths, so it must tolerate being the only cleanup that runs.
        /// </summary>
        private void ReleaseUnmanaged()
        {
        }

        /// <summary>
        /// Sets the user control to which the editor calls are forwarded.
        /// </summary>
        /// <param name="baseUserControl"> EditorWindowBaseUserControl derived class - specific classes overrides to map to genereric IDgnTextEditor interfaces </param>
        protected virtual void SetUserControl(EditorWindowBaseUserControl baseUserControl)
        {
            // Every forwarding call uses this control. Replacing it redirects all later calls, and
            // setting null turns most of them into no-ops.
            m_editorBaseUserControl = baseUserControl;
        }

        /// <summary>
        /// Announces the insert style to the user control once the window is initialized.
        /// </summary>
        protected override unsafe void OnInitialized(EventArgs e)
        {
            // The base call runs first so the Initialized event and the base state are in place
            // before the control reacts.
            base.OnInitialized(e);
            // Null carets are passed here because no caret exists yet at initialization. The
            // control is only told if SetUserControl ran before initialization completed.
            m_editorBaseUserControl?.AnnounceInsertStyleChanged(null, null);
        }

        /// <summary>
        /// Informs the user control that the host window has been closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // The base handling, which raises Closed, runs before the user control is notified.
            base.OnClosed(e);

            m_editorBaseUserControl?.OnHostWindowClosed();
        }

        /// <summary>
        /// This only defers to the base behaviour and gives subclasses a place to hook mouse wheel
        /// handling.
        /// </summary>
        protected override void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);
        }

        /// <summary>
        /// This defers to the base drag feedback handling.
        /// </summary>
        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            base.OnGiveFeedback(e);
        }

        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            // This defers to the base decision on whether a drag continues.
            base.OnQueryContinueDrag(e);
        }

        /// <summary>
        /// Called after first-time display of window, to set initial size
        /// </summary>
        protected virtual void OnFirstShow()
        {
            // Initial sizing is left to the control and is skipped when no control is attached.
            m_editorBaseUserControl?.OnFirstShow();
        }

        /// <summary>
        /// Sets the insert caret
        /// </summary>
        /// <param name="caret">The insert caret</param>
        protected virtual unsafe void SetInsertCaret(Caret* caret)
        {
            m_editorBaseUserControl?.SetInsertCaret(caret);
        }

        /// <summary>
        /// Call to make the window visible.
        /// </summary>
        public virtual void ShowEditorWindow()
        {
            Show();
        }

        /// <summary>
        /// Call to close the window.
        /// </summary>
        public virtual void CloseEditorWindow()
        {
            // The user control is told first, while the window is still open, and the window is
            // closed after it.
            m_editorBaseUserControl?.CloseEditorWindow();
            // Closing the window raises OnClosed, so the user control also receives
            // OnHostWindowClosed after its own CloseEditorWindow call.
            Close();
        }

        /// <summary>
        /// Call to request a re-draw of the window content.
        /// </summary>
        public virtual void ReDraw()
        {
            m_editorBaseUserControl?.ReDraw();
        }

        /// <summary>
        /// Recalculates the background color in response to changes to the theme file.Does nothing if Color by Level isOFF.
        /// Must call ReDraw() to actually refresh the output display.
        /// </summary>
        public virtual void RefreshBackgroundColor()
        {
            m_editorBaseUserControl?.RefreshBackgroundColor();
        }

        /// <summary>
        /// Recalculates the text colors according to their geometry's level in response to changes to the Levels dialog
        /// and updates the corresponding element display. Must call ReDraw() to actually refresh the output display.
        /// </summary>
        public virtual void RefreshTextLevel()
        {
            m_editorBaseUserControl?.RefreshTextLevel();
        }

        /// <summary>
        /// Returns a reference to the TextBlock being edited.
        /// </summary>
        public virtual unsafe TextBlock* GetTextBlock()
        {
            // Unlike the other forwarders this does not test for a null user control, so
            // SetUserControl must have been called before the text block is requested.
            return m_editorBaseUserControl.GetTextBlock();
        }

        /// <summary>
        /// Overwrites the content of the TextBlock being edited with a copy of the supplied TextBlock.
        /// </summary>
        /// <param name="textBlock"></param>
        public virtual unsafe void SetTextBlock(TextBlock* textBlock)
        {
            m_editorBaseUserControl?.SetTextBlock(textBlock);
        }

        /// <summary>
        /// Set new restriction object
        /// </summary>
        /// <param name="editRestrictions"></param>
        public virtual unsafe void SetRestrictions(ITextEditRestrictions* editRestrictions)
        {
            m_editorBaseUserControl?.SetRestrictions(editRestrictions);
        }

        /// <summary>
        /// Select all text.
        /// </summary>
        public virtual void SelectAll()
        {
            m_editorBaseUserControl?.SelectAll();
        }

        /// <summary>
        /// Invokes corresponding method on base implementation
        /// May be invoked even when window is closed.
        /// </summary>
        /// <param name="commandList">UCS2 encoded text command list</param>
        public virtual unsafe IDgnTextEditor.PlaybackStatus PlaybackAction(char* commandList)
        {
            // With no user control attached there is nothing to play the commands on, so Error is
            // returned instead of a status from the control.
            return m_editorBaseUserControl == null ? IDgnTextEditor.PlaybackStatus.Error : m_editorBaseUserControl.PlaybackAction(commandList);
        }

        /// <summary>
        /// Invokes corresponding method on base implementation
        /// </summary>
        public virtual void OnTextBlockContentChanged()
        {
            m_editorBaseUserControl?.OnTextBlockContentChanged();
        }

        /// <summary>
        /// Invokes corresponding method on base implementation
        /// </summary>
        /// <param name="previousStyle"></param>
        /// <param name="updatedStyle"></param>
        /// <param name="onlyUpdateProperties"></param>
        public virtual unsafe void OnActiveStyleChanged(DgnTextStyle* previousStyle, DgnTextStyle* updatedStyle, [MarshalAs(UnmanagedType.U1)] bool onlyUpdateProperties)
        {
            m_editorBaseUserControl?.OnActiveStyleChanged(previousStyle, updatedStyle, onlyUpdateProperties);
        }

        /// <summary>
        /// Has no meaning for window/frame editor
        /// </summary>
        public virtual void OnAvailableTextStylesChanged()
        {
            // nothing happens here
        }

        /// <summary>
        /// Announces to the user control that the insert style has changed, passing the current carets.
        /// 
        /// This function is meant to be called when a new caret/cursor is available in the text editor or we would like
        /// to request that the insert style/caret be updated.
        /// </summary>
        /// <param name="insertCaret"></param>
        /// <param name="selectionAnchorCaret"></param>
        public virtual unsafe void AnnounceInsertStyleChanged(Caret* insertCaret, Caret* selectionAnchorCaret)
        {
            m_editorBaseUserControl?.AnnounceInsertStyleChanged(insertCaret, selectionAnchorCaret);
        }

        /// <summary>
        /// This lets corrupted state exceptions raised during release reach this method instead of
        /// bypassing its handlers.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The explicit Dispose path releases managed state, and DisposeManaged then releases
            // unmanaged state itself, so both paths reach ReleaseUnmanaged exactly once.
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                ReleaseUnmanaged();
            }
        }

        public void Dispose()
        {
            // The finalizer is suppressed after cleanup so that unmanaged release is not repeated.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
