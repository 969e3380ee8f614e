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
                    var value2 = (ViewportHostContextMenuEventHandler)Delegate.Combine(viewportHostContextMenuEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportContextMenuRequested, value2, viewportHostContextMenuEventHandler);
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
                    var value2 = (ViewportHostContextMenuEventHandler)Delegate.Remove(viewportHostContextMenuEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportContextMenuRequested, value2, viewportHostContextMenuEventHandler);
                } while (eventHandler != viewportHostContextMenuEventHandler);
            }
        }

        protected void raise_ViewportContextMenuRequested(object value0, ViewportHostContextMenuEventArgs value1)
        {
            var eventHandler = m_viewportContextMenuRequested;
            if (eventHandler != null)
            {
                eventHandler(value0, value1);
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
            if (!Module1.ber)
            {
                Module1.bdr = Module1.LoadCursorW(0L, 32512L);
                Module1.ber = true;
            }
            return Module1.bdr;
        }

        /// <summary>
        /// Loads resource 1002 as an image of type 2 (IMAGE_CURSOR) once from the module and caches
        /// it. Later calls reuse the same handle.
        /// </summary>
        private static unsafe HICON__* GetHorizontalIBeamCursor()
        {
            if (!Module1.bek)
            {
                Module1.bfs = (HICON__*)Module1.LoadImageW(Module1.g_dgnDisplayUIHModule, 1002L, 2u, 0, 0, 0u);
                Module1.bek = true;
            }
            return Module1.bfs;
        }

        /// <summary>
        /// Tab navigation into the host. It must focus both the WPF element and the native window,
        /// or keystrokes would not reach the native window. Returning true tells WPF that focus was
        /// accepted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool IKeyboardInputSink.TabInto(TraversalRequest A_0)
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
        /// <param name="A_0"> The horizontal scroll value. </param>
        public unsafe void SetHScrollValue(double A_0)
        {
            // Scrolling moves the caret on screen, so the IME window is moved again to the caret
            // the viewport now reports.
            Module1.ebe(m_viewport, A_0);
            UpdateImeWindowPosition(Module1.dre(m_viewport));
            GC.KeepAlive(this);
        }

        /// <summary>   Sets the vertical scroll value. </summary>
        /// <param name="A_0"> The vertical scroll value. </param>
        public unsafe void SetVScrollValue(double A_0)
        {
            // Same as the horizontal case: the IME window follows the caret after the vertical
            // scroll changes.
            Module1.ebf(m_viewport, A_0);
            UpdateImeWindowPosition(Module1.dre(m_viewport));
            GC.KeepAlive(this);
        }
    }
}
