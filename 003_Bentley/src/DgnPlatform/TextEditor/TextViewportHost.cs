using System;
using System.Collections.Generic;

namespace Bentley.DgnPlatform.TextEditor
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Input;
    using System.Windows.Interop;

    internal partial class TextViewportHost: DgnViewPortHwndHost, IKeyboardInputSink
    {
        /// <summary>
        /// Native text state this host edits. It is not owned or released in the code shown.
        /// </summary>
        private unsafe TextBlock* m_textBlock;

        private unsafe IDgnTextEditorViewport* m_viewport;

        private unsafe IDgnTextEditorHost* m_editorHost;

        /// <summary>
        /// Records whether the last key-down was consumed, so the matching key-up or char message
        /// can be treated the same way.
        /// </summary>
        private bool m_wasLastKeyDownHandled;

        /// <summary>
        /// While set, focus messages are meant to be ignored, which avoids reacting to focus
        /// changes this control causes itself.
        /// </summary>
        private bool m_ignoreFocusMessages;

        private unsafe AutoImeContext* m_imeContext;

        private ReadingOrder m_readingOrder;

        private unsafe TextBlockDrawOptions* m_seedTextBlockDrawOptions;

        private bool m_isMouseOverSelection;

        private ViewportHostContextMenuEventHandler m_viewportContextMenuRequested;

        public event ViewportHostContextMenuEventHandler ViewportContextMenuRequested
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportContextMenuRequested;
                ViewportHostContextMenuEventHandler viewportHostContextMenuEventHandler;
                do
                {
                    viewportHostContextMenuEventHandler = eventHandler;
                    var newValue = (ViewportHostContextMenuEventHandler)Delegate.Combine(viewportHostContextMenuEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportContextMenuRequested, newValue, viewportHostContextMenuEventHandler);
                } while (eventHandler != viewportHostContextMenuEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportContextMenuRequested;
                ViewportHostContextMenuEventHandler viewportHostContextMenuEventHandler;
                do
                {
                    viewportHostContextMenuEventHandler = eventHandler;
                    var newValue = (ViewportHostContextMenuEventHandler)Delegate.Remove(viewportHostContextMenuEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportContextMenuRequested, newValue, viewportHostContextMenuEventHandler);
                } while (eventHandler != viewportHostContextMenuEventHandler);
            }
        }

        protected void raise_ViewportContextMenuRequested(object sender, ViewportHostContextMenuEventArgs args)
        {
            var eventHandler = m_viewportContextMenuRequested;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// The host takes over the native viewport made for the editor host and text block: it
        /// gives the viewport its window and deletes it when disposed.
        /// </summary>
        public unsafe TextViewportHost(IDgnTextEditorHost* host, TextBlock* textBlock, IDgnTextEditorViewport* viewport)
        {
            m_editorHost = host;
            m_textBlock = textBlock;
            m_viewport = viewport;
            ViewportMouseLeftButtonClick += (sender, args) => OnViewportPointer(args, true);
            ViewportMouseMove += (sender, args) => OnViewportPointer(args, false);
        }

        /// <summary>
        /// The editor this viewport shows, which applies its input; null while it is not in one.
        /// </summary>
        private EditorWindowBaseUserControl GetEditor()
        {
            return Bentley.UI.Controls.Wpf.WpfUtilities.FindFirstParentOfType<EditorWindowBaseUserControl>(this);
        }

        /// <summary>
        /// A left press takes the focus, as TabInto does, so that typing reaches the text. The editor
        /// places its carets from the press or a drag, and tells whether the pointer is over the
        /// selection.
        /// </summary>
        private unsafe void OnViewportPointer(ViewportHostMouseEventArgs args, bool isPress)
        {
            if (isPress)
            {
                Focus();
                Module1.SetFocus(m_hostWindowHwnd);
            }
            EditorWindowBaseUserControl editor = GetEditor();
            if (null != editor)
            {
                m_isMouseOverSelection = editor.OnViewportPointer(args, isPress);
            }
        }

        /// <summary>
        /// The arrow over the selection, the I-beam elsewhere over the text.
        /// </summary>
        protected override unsafe HICON__* GetCursor()
        {
            return m_isMouseOverSelection ? GetArrowCursor() : GetHorizontalIBeamCursor();
        }

        /// <summary>
        /// Keys and typed characters in the native window go to the editor, which applies them; a
        /// char or key-up that follows a handled key-down is dropped. A context menu request is
        /// raised at its point in client coordinates.
        /// </summary>
        protected override unsafe IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0100: // WM_KEYDOWN, with the states of VK_CONTROL, VK_SHIFT and VK_MENU
                    var keyArgs = new ViewportHostKeyEventArgs(KeyInterop.KeyFromVirtualKey((int)wParam.ToInt64()), KeyStates.Down, IsVKeyDown(0x11), IsVKeyDown(0x10), IsVKeyDown(0x12));
                    GetEditor()?.OnViewportKeyDown(keyArgs);
                    handled = m_wasLastKeyDownHandled = keyArgs.WasHandled();
                    break;
                case 0x0102: // WM_CHAR
                    handled = m_wasLastKeyDownHandled;
                    EditorWindowBaseUserControl editor = GetEditor();
                    if (!handled && null != editor)
                    {
                        var textArgs = new ViewportHostTextInputEventArgs(((char)wParam.ToInt64()).ToString());
                        editor.OnViewportTextInput(textArgs);
                        handled = textArgs.WasHandled();
                    }
                    break;
                case 0x0101: // WM_KEYUP
                    handled = m_wasLastKeyDownHandled;
                    m_wasLastKeyDownHandled = false;
                    break;
                case 0x007B: // WM_CONTEXTMENU
                    _POINTL point = GetClientPoint(lParam);
                    var menuArgs = new ViewportHostContextMenuEventArgs(point.x, point.y);
                    raise_ViewportContextMenuRequested(this, menuArgs);
                    handled = menuArgs.GetWasHandled();
                    break;
            }
            return handled ? IntPtr.Zero : base.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }

        protected override unsafe HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            HandleRef window = base.BuildWindowCore(hwndParent);
            Module1.textViewport_setWindow(m_viewport, m_hostWindowHwnd);
            return window;
        }

        protected override unsafe void DestroyWindowCore(HandleRef hwnd)
        {
            Module1.textViewport_setWindow(m_viewport, null);
            base.DestroyWindowCore(hwnd);
        }

        /// <summary>
        /// The window goes first (DestroyWindowCore takes it from the viewport), then the viewport.
        /// </summary>
        protected override unsafe void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (null != m_viewport)
            {
                Module1.textViewport_delete(m_viewport);
                m_viewport = null;
            }
        }

        public unsafe void SetTextBlock(TextBlock* textBlock)
        {
            m_textBlock = textBlock;
            Module1.textViewport_setTextBlock(m_viewport, textBlock);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the raw native viewport pointer. Callers must not use it after the host goes
        /// away.
        /// </summary>
        public unsafe IDgnTextEditorViewport* GetViewport()
        {
            return m_viewport;
        }

        /// <summary>
        /// Stores the editor host pointer without taking ownership. Null clears it.
        /// </summary>
        public unsafe void SetHost(IDgnTextEditorHost* value)
        {
            m_editorHost = value;
        }

        protected override unsafe void DrawContent()
        {
            Module1.eaz(m_viewport);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Loads the arrow cursor once and caches it in module-level state, because shared system
        /// cursors need no release. This method is not thread-safe, so call it from the UI thread.
        /// </summary>
        private static unsafe HICON__* GetArrowCursor()
        {
            if (!Module1.arrowCursorLoaded)
            {
                Module1.arrowCursor = Module1.LoadCursorW(0L, 32512L);
                Module1.arrowCursorLoaded = true;
            }
            return Module1.arrowCursor;
        }

        /// <summary>
        /// Loads resource 1002 as an image of type 2 (IMAGE_CURSOR) once from the module and caches
        /// it. Later calls reuse the same handle.
        /// </summary>
        private static unsafe HICON__* GetHorizontalIBeamCursor()
        {
            if (!Module1.horizontalIBeamCursorLoaded)
            {
                Module1.horizontalIBeamCursor = (HICON__*)Module1.LoadImageW(Module1.g_dgnDisplayUIHModule, 1002L, 2u, 0, 0, 0u);
                Module1.horizontalIBeamCursorLoaded = true;
            }
            return Module1.horizontalIBeamCursor;
        }

        /// <summary>
        /// Tab navigation into the host. It must focus both the WPF element and the native window,
        /// or keystrokes would not reach the native window. Returning true tells WPF that focus was
        /// accepted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool IKeyboardInputSink.TabInto(TraversalRequest request)
        {
            Focus();
            Module1.SetFocus(m_hostWindowHwnd);
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// True when the key is down. GetKeyState sets the high bit of its 16-bit result while the
        /// key is pressed. Example: 0x8000 &gt;&gt; 15 = 1, 0x0001 &gt;&gt; 15 = 0. The toggle bit
        /// is ignored.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsVKeyDown(int nVirtKey)
        {
            return Convert.ToBoolean((ushort)Module1.GetKeyState(nVirtKey) >> 15);
        }

        /// <summary>
        /// Moves the input method's composition window to the caret.
        /// </summary>
        private unsafe void UpdateImeWindowPosition(Caret* caret)
        {
            if (null != m_imeContext && null != caret)
            {
                Module1.textViewport_setImeWindowPosition(m_imeContext, m_viewport, caret);
            }
        }

        /// <summary>
        /// Updates the caret first and then moves the IME window to it, so composition text appears
        /// where typing happens.
        /// </summary>
        public unsafe void SetInsertCaret(Caret* caret)
        {
            Module1.ebb(m_viewport, caret);
            UpdateImeWindowPosition(caret);
            GC.KeepAlive(this);
        }

        /// <summary>   Sets the horizontal scroll value. </summary>
        /// <param name="value"> The horizontal scroll value. </param>
        public unsafe void SetHScrollValue(double value)
        {
            // Scrolling moves the caret on screen, so the IME window is moved again to the caret
            // the viewport now reports.
            Module1.ebe(m_viewport, value);
            UpdateImeWindowPosition(Module1.dre(m_viewport));
            GC.KeepAlive(this);
        }

        /// <summary>   Sets the vertical scroll value. </summary>
        /// <param name="value"> The vertical scroll value. </param>
        public unsafe void SetVScrollValue(double value)
        {
            // Same as the horizontal case: the IME window follows the caret after the vertical
            // scroll changes.
            Module1.ebf(m_viewport, value);
            UpdateImeWindowPosition(Module1.dre(m_viewport));
            GC.KeepAlive(this);
        }
    }
}
