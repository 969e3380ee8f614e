/*
 * Hosts the full text editor in a WPF window that hands nearly all of its work to one
 * FullEditorUserControl. That control is created in the constructor and kept for the window's
 * life. Calls from the editor host, the symbol selector and the spell checker arrive here and pass
 * straight to the control. Most of these calls first check the control for null and, if it is
 * missing, return false, null or BentleyStatus.ERROR. The window itself only keeps its first
 * placement on a visible monitor, supplies its native handle, and raises AfterClosed from its own
 * Closed event.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Interop;
using Bentley.UI.Controls.Wpf;
using System.Security;

namespace Bentley.DgnPlatform.TextEditor
{
    internal sealed class FullEditorWindow : EditorWindowBase, IFullDgnTextEditor
        #region implement ISymbolSelectorHost
        , ISymbolSelectorHost
        #endregion
        #region implement IDgnSpellCheckUIHost
        , IDgnSpellCheckUIHost
        #endregion
    {
        /// <summary>
        /// The one editor control this window shows. It is created in the constructor and read by
        /// the forwarding members below.
        /// </summary>
        private FullEditorUserControl m_FullEditorUserControl;

        /// <summary>
        /// Raised from the window's Closed event with this window as sender and the same event
        /// args, so listeners need not subscribe to Closed themselves.
        /// </summary>
        public event EventHandler AfterClosed;

        /// <summary>
        /// The window shows the full editor's user control, which does the editing; the window
        /// forwards the editor calls to it and tells AfterClosed listeners when it has closed.
        /// </summary>
        public unsafe FullEditorWindow(IFullDgnTextEditorHost* host, TextBlock* textBlock)
            : base((IDgnTextEditorHost*)host, textBlock)
        {
            // The control gets the full host pointer and the same text block, while the base class
            // received the host cast to IDgnTextEditorHost*. SetUserControl hands the control to
            // the base class and Content puts it on screen.
            m_FullEditorUserControl = new FullEditorUserControl(host, textBlock);
            SetUserControl(m_FullEditorUserControl);
            Content = m_FullEditorUserControl;
            // The lambda substitutes this window as sender, and the ?. skips the call when nobody
            // has subscribed.
            Closed += (sender, args) => AfterClosed?.Invoke(this, args);
        }

        /// <summary>
        /// The user control's own first-show work runs before the placement check below.
        /// </summary>
        protected sealed override void OnFirstShow()
        {
            // Re-position window so that it is on whichever monitor it was closed on

            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.OnFirstShow();

            // Left, Top, Width and Height are doubles and are truncated to ints here.
            // Screen.FromRectangle then picks the monitor that shares the most area with this
            // rectangle, or the nearest monitor if none does.
            Rectangle originalLocation = new Rectangle((int)this.Left, (int)this.Top, (int)this.Width, (int)this.Height);
            Rectangle targetScreen = System.Windows.Forms.Screen.FromRectangle(originalLocation).WorkingArea;

            // Example: a window saved at Left -3000 on a machine whose only monitor now spans 0 to
            // 1920 gets the nearest screen back. That screen's working area misses the rectangle,
            // so the window moves to 100,100. A window that is even partly on a working area stays
            // where it is.
            if (!targetScreen.IntersectsWith(originalLocation))
            {
                this.Top = 100;
                this.Left = 100;
            }
        }

        protected sealed override unsafe void SetInsertCaret(Caret* caret)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.SetInsertCaret(caret);
        }

        public sealed override void OnAvailableTextStylesChanged()
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.OnAvailableTextStylesChanged();
        }

        public sealed override void OnTextBlockContentChanged()
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.OnTextBlockContentChanged();
        }

        public sealed override unsafe void SetTextBlock(TextBlock* textBlock)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.SetTextBlock(textBlock);
        }

        public sealed override void RefreshTextLevel()
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.RefreshTextLevel();
        }

        public sealed override unsafe void SetRestrictions(ITextEditRestrictions* editRestrictions)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.SetRestrictions(editRestrictions);
        }

        public unsafe void SetHost(IFullDgnTextEditorHost* host)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.SetHost(host);
        }

        public void _OnEditorTargetChanged()
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl._OnEditorTargetChanged();
        }

        public void _OnActiveDgnChanged()
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl._OnActiveDgnChanged();
        }

        /// <summary>
        /// U1 marshals the bool as a single byte for native callers. The method returns false when
        /// there is no control.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool _IsToolbarButtonVisible(FullTextEditorUIEntryPoint entryPoint)
        {
            if (m_FullEditorUserControl != null)
                return m_FullEditorUserControl._IsToolbarButtonVisible(entryPoint);

            return false;
        }

        public void _ToggleVisibilityOfToolbarButton(FullTextEditorUIEntryPoint entryPoint)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl._ToggleVisibilityOfToolbarButton(entryPoint);
        }

        public IDgnTextEditorColorPicker _GeDgnTextEditorColorPicker()
        {
            if (m_FullEditorUserControl != null)
                return m_FullEditorUserControl._GeDgnTextEditorColorPicker();

            return null;
        }

        public unsafe void PutTextSnippetInEditor(char* textFavorite)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.PutTextSnippetInEditor(textFavorite);
        }

        public void ReassignSelectedField()
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.ReassignSelectedField();
        }

        /// <summary>
        /// Returns the caret that the control produces for the given field index, or a null pointer
        /// when there is no control.
        /// </summary>
        public unsafe Caret* SetSelectionField(int fieldIndex)
        {
            if (m_FullEditorUserControl != null)
                return m_FullEditorUserControl.SetSelectionField(fieldIndex);

            return null;
        }

        public unsafe void ToogleColorPickerPopup(DgnTextStyle* effectiveStyle)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.ToogleColorPickerPopup(effectiveStyle);
        }
        public unsafe void SaveTextFavorite(char* text)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.SaveTextFavorite(text);
        }

        public void PopulateAvailableFonts(IList<DgnFontHolder> fonts)
        {
            if (m_FullEditorUserControl != null)
                m_FullEditorUserControl.PopulateAvailableFonts(fonts);
        }

        #region implement ISymbolSelectorHost
        /// <summary>
        /// Both symbol-selector queries read directly from the editor control.
        /// </summary>
        public uint GetUIIconSize()
        {
            return m_FullEditorUserControl.GetUIIconSize();
        }

        public unsafe DgnModel* GetDgnModelR()
        {
            return m_FullEditorUserControl.GetDgnModelR();
        }

        public unsafe void* GetWindowHandle()
        {
            // WindowInteropHelper.Handle is IntPtr.Zero until the window's native window exists,
            // so this returns a null pointer if it is called before the window has been created.
            IntPtr handle = new WindowInteropHelper(this).Handle;

            return handle.ToPointer();
        }
        #endregion

        #region implement IDgnSpellCheckUIHost
        /// <summary>
        /// Without a control the spell engine is not set up and ERROR is returned. The dictionary
        /// path, word and options queries below return null in the same case.
        /// </summary>
        public unsafe BentleyStatus InitSpellCheckEngine(DgnSpellChecker* spellEngine)
        {
            if (m_FullEditorUserControl != null)
                return m_FullEditorUserControl.InitSpellCheckEngine(spellEngine);

            return BentleyStatus.ERROR;
        }

        public string GetUserDictionaryPath()
        {
            if (m_FullEditorUserControl != null)
                return m_FullEditorUserControl.GetUserDictionaryPath();

            return null;
        }

        /// <summary>
        /// Words travel as boxed ValueType in both directions. A null result also comes back when
        /// there is no control.
        /// </summary>
        public ValueType ProvideNextSpellingWord(ValueType previousWord)
        {
            if (m_FullEditorUserControl != null)
                return m_FullEditorUserControl.ProvideNextSpellingWord(previousWord);

            return null;
        }

        public DgnSpellCheckOptions ProvideSpellCheckOptions()
        {
            if (m_FullEditorUserControl != null)
                return m_FullEditorUserControl.ProvideSpellCheckOptions();

            return null;
        }
        #endregion
    }
}
