/*
 * Hosts a native child window inside WPF and turns the window's messages and OLE drag-and-drop
 * calls into .NET events. BuildWindowCore creates the window and takes its device context, ReDraw
 * queues a paint, and DestroyWindowCore releases both. WndProc decodes paint, size, cursor,
 * mouse-button, mouse-move and wheel messages, raises the matching events, and reads back whether
 * the handlers handled the message or want a redraw. The window handle must exist before ReDraw or
 * GetClientPoint is used. m_lastClickEvent links one button press to the next so that double
 * clicks can be detected.
 */
using System;
using System.Collections.Generic;

namespace Bentley.DgnPlatform.TextEditor
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Input;
    using System.Windows.Interop;

    /// <summary>
    /// Subclasses supply DrawContent and may override the initial size, the cursor and WndProc.
    /// Every event here is backed by a private delegate field, changed with a compare-and-swap loop
    /// and raised by a raise_ method.
    /// </summary>
    internal abstract class DgnViewPortHwndHost : HwndHost
    {
        private unsafe ViewportHostIDropTarget* m_iDropTarget;

        /// <summary>
        /// Set by BuildWindowCore and cleared by DestroyWindowCore. ReDraw, GetClientPoint and the
        /// paint case of WndProc all use it, so they need a built window.
        /// </summary>
        protected unsafe HWND__* m_hostWindowHwnd;

        /// <summary>
        /// Device context taken with GetDC when the window is built and held until
        /// DestroyWindowCore releases it. Subclasses can draw through it without fetching a new one
        /// each paint.
        /// </summary>
        protected unsafe HDC__* m_hostWindowDC;

        /// <summary>
        /// The args of the most recent button press. The next press compares its button, click
        /// count, tick and position against it to decide whether it is a double click.
        /// </summary>
        protected ViewportHostMouseEventArgs m_lastClickEvent;

        /// <summary>
        /// Each handler field from here down backs exactly one event below. It is null while
        /// nothing is subscribed, which is why every raise_ method checks for null.
        /// </summary>
        private EventHandler m_afterSizeChanged;

        private ViewportHostMouseEventHandler m_viewportMouseClick;

        private ViewportHostMouseEventHandler m_viewportMouseMove;

        private ViewportHostMouseWheelEventHandler m_viewportMouseWheel;

        private ViewportHostDragDropEventHandler m_viewportDragEnter;

        private ViewportHostDragDropEventHandler m_viewportDragOver;

        private ViewportHostMouseEventHandler m_viewportMouseLeftButtonClick;

        private ViewportHostMouseEventHandler m_viewportMouseMiddleButtonPress;

        private ViewportHostMouseEventHandler m_viewportMouseRightButtonClick;

        private ViewportHostMouseEventHandler m_viewportMouseDoubleClick;

        private EventHandler m_viewportDragLeave;

        private ViewportHostDragDropEventHandler m_viewportDrop;

        /// <summary>
        /// Handlers get the data object, key state, point and effect pointer through the args, and
        /// GetStatus sets the value returned to the OLE caller.
        /// </summary>
        public unsafe int OleDragEnter(IDataObject* pDataObject, uint grfKeyState, _POINTL pt, uint* pdwEffect)
        {
            var viewportHostDragDropEventArgs = new ViewportHostDragDropEventArgs(pDataObject, grfKeyState, pt, pdwEffect);
            raise_ViewportDragEnter(this, viewportHostDragDropEventArgs);
            return viewportHostDragDropEventArgs.GetStatus();
        }

        /// <summary>
        /// The data object is passed as null because this call receives none; handlers that need
        /// the dragged data must keep what OleDragEnter gave them.
        /// </summary>
        public unsafe int OleDragOver(uint grfKeyState, _POINTL pt, uint* pdwEffect)
        {
            var viewportHostDragDropEventArgs = new ViewportHostDragDropEventArgs(null, grfKeyState, pt, pdwEffect);
            raise_ViewportDragOver(this, viewportHostDragDropEventArgs);
            return viewportHostDragDropEventArgs.GetStatus();
        }

        /// <summary>
        /// Returns 0 whatever the handlers do, so a leave can't be refused.
        /// </summary>
        public int OleDragLeave()
        {
            raise_ViewportDragLeave(this, EventArgs.Empty);
            return 0;
        }

        /// <summary>
        /// Handled the same way as OleDragEnter, but ViewportDrop is raised. The args' status
        /// becomes the result of the drop.
        /// </summary>
        public unsafe int OleDrop(IDataObject* pDataObject, uint grfKeyState, _POINTL pt, uint* pdwEffect)
        {
            var viewportHostDragDropEventArgs = new ViewportHostDragDropEventArgs(pDataObject, grfKeyState, pt, pdwEffect);
            raise_ViewportDrop(this, viewportHostDragDropEventArgs);
            return viewportHostDragDropEventArgs.GetStatus();
        }

        /// <summary>
        /// Asks for a repaint without drawing now: the posted message comes back through WndProc,
        /// which validates the window and calls DrawContent. WndProc calls this after mouse
        /// handlers set ShouldReDraw.
        /// </summary>
        public virtual unsafe void ReDraw()
        {
            // Message 15 is the same number WndProc handles as WM_PAINT at 0x000F. PostMessageW
            // only queues it, so this returns before any drawing happens.
            Module1.PostMessageW(m_hostWindowHwnd, 15u, 0UL, 0L);
            // Keeps the host reachable until the native call returns, so the window it owns is not
            // torn down mid-call.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Called only from the paint case of WndProc, after the update region has been validated.
        /// </summary>
        protected abstract void DrawContent();

        /// <summary>
        /// Raised from WndProc on WM_SIZE. The message is not marked handled, so the base WndProc
        /// still sees it after the handlers run.
        /// </summary>
        public event EventHandler AfterSizeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Compare-and-swap loop: build the combined list from a snapshot and store it only
                // if the field still holds that snapshot; otherwise retry with the value
                // CompareExchange returned. For example, two concurrent adds both read null; one
                // stores its handler, and the other sees a mismatch and combines onto the new
                // list.
                var eventHandler = m_afterSizeChanged;
                EventHandler oldValue;
                do
                {
                    oldValue = eventHandler;
                    var newValue = (EventHandler)Delegate.Combine(oldValue, value);
                    eventHandler = Interlocked.CompareExchange(ref m_afterSizeChanged, newValue, oldValue);
                } while (eventHandler != oldValue);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_afterSizeChanged;
                EventHandler oldValue;
                do
                {
                    oldValue = eventHandler;
                    // Delegate.Remove drops the last occurrence of the given handler. Removing one
                    // that was never added leaves the list unchanged, and removing the only
                    // handler stores null.
                    var newValue = (EventHandler)Delegate.Remove(oldValue, value);
                    eventHandler = Interlocked.CompareExchange(ref m_afterSizeChanged, newValue, oldValue);
                }
                while (eventHandler != oldValue);
            }
        }

        /// <summary>
        /// The field is copied to a local first, so a concurrent remove that sets it to null
        /// between the check and the call can't cause a null invocation.
        /// </summary>
        protected void raise_AfterSizeChanged(object sender, EventArgs args)
        {
            var eventHandler = m_afterSizeChanged;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised by WndProc on every left, right or middle button press, after
        /// ViewportMouseDoubleClick and before the button-specific event. All three events share
        /// one args object.
        /// </summary>
        internal event ViewportHostMouseEventHandler ViewportMouseClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportMouseClick;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Combine(viewportHostMouseEventHandler, value);
                    // Same compare-and-swap pattern as AfterSizeChanged; the loop ends only when
                    // the swap sees the snapshot it combined from.
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseClick, newValue, viewportHostMouseEventHandler);
                }
                while (eventHandler != viewportHostMouseEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportMouseClick;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Remove(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseClick, newValue, viewportHostMouseEventHandler);
                }
                while (eventHandler != viewportHostMouseEventHandler);
            }
        }

        /// <summary>
        /// Handlers may mark the args handled or ask for a redraw; WndProc reads both after all
        /// press events have run.
        /// </summary>
        private protected void raise_ViewportMouseClick(object sender, ViewportHostMouseEventArgs args)
        {
            var eventHandler = m_viewportMouseClick;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised by WndProc on WM_MOUSEMOVE with a click count of 0. The button is the first held
        /// one in the order left, middle, right, or None with Released state.
        /// </summary>
        internal event ViewportHostMouseEventHandler ViewportMouseMove
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportMouseMove;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Combine(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseMove, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportMouseMove;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Remove(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseMove, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
        }

        /// <summary>
        /// Copies the field to a local before invoking, like the other raise_ methods, so a
        /// concurrent remove can't null it mid-call.
        /// </summary>
        private protected void raise_ViewportMouseMove(object sender, ViewportHostMouseEventArgs args)
        {
            var eventHandler = m_viewportMouseMove;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised for both vertical and horizontal wheel messages; the args' orientation tells them
        /// apart, and their point is already in client coordinates.
        /// </summary>
        internal event ViewportHostMouseWheelEventHandler ViewportMouseWheel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportMouseWheel;
                ViewportHostMouseWheelEventHandler viewportHostMouseWheelEventHandler;
                do
                {
                    viewportHostMouseWheelEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseWheelEventHandler)Delegate.Combine(viewportHostMouseWheelEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseWheel, newValue, viewportHostMouseWheelEventHandler);
                } while (eventHandler != viewportHostMouseWheelEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportMouseWheel;
                ViewportHostMouseWheelEventHandler viewportHostMouseWheelEventHandler;
                do
                {
                    viewportHostMouseWheelEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseWheelEventHandler)Delegate.Remove(viewportHostMouseWheelEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseWheel, newValue, viewportHostMouseWheelEventHandler);
                } while (eventHandler != viewportHostMouseWheelEventHandler);
            }
        }

        /// <summary>
        /// A handler that marks the wheel args handled keeps the message from the base WndProc.
        /// </summary>
        private protected void raise_ViewportMouseWheel(object sender, ViewportHostMouseWheelEventArgs args)
        {
            var eventHandler = m_viewportMouseWheel;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised only from OleDragEnter, whose args carry the dragged data object.
        /// </summary>
        internal event ViewportHostDragDropEventHandler ViewportDragEnter
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportDragEnter;
                ViewportHostDragDropEventHandler viewportHostDragDropEventHandler;
                do
                {
                    viewportHostDragDropEventHandler = eventHandler;
                    var newValue = (ViewportHostDragDropEventHandler)Delegate.Combine(viewportHostDragDropEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportDragEnter, newValue, viewportHostDragDropEventHandler);
                } while (eventHandler != viewportHostDragDropEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportDragEnter;
                ViewportHostDragDropEventHandler viewportHostDragDropEventHandler;
                do
                {
                    viewportHostDragDropEventHandler = eventHandler;
                    var newValue = (ViewportHostDragDropEventHandler)Delegate.Remove(viewportHostDragDropEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportDragEnter, newValue, viewportHostDragDropEventHandler);
                } while (eventHandler != viewportHostDragDropEventHandler);
            }
        }

        private protected void raise_ViewportDragEnter(object sender, ViewportHostDragDropEventArgs args)
        {
            var eventHandler = m_viewportDragEnter;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised only from OleDragOver, whose args have a null data object.
        /// </summary>
        internal event ViewportHostDragDropEventHandler ViewportDragOver
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportDragOver;
                ViewportHostDragDropEventHandler viewportHostDragDropEventHandler;
                do
                {
                    viewportHostDragDropEventHandler = eventHandler;
                    var newValue = (ViewportHostDragDropEventHandler)Delegate.Combine(viewportHostDragDropEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportDragOver, newValue, viewportHostDragDropEventHandler);
                } while (eventHandler != viewportHostDragDropEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportDragOver;
                ViewportHostDragDropEventHandler viewportHostDragDropEventHandler;
                do
                {
                    viewportHostDragDropEventHandler = eventHandler;
                    var newValue = (ViewportHostDragDropEventHandler)Delegate.Remove(viewportHostDragDropEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportDragOver, newValue, viewportHostDragDropEventHandler);
                } while (eventHandler != viewportHostDragDropEventHandler);
            }
        }

        private protected void raise_ViewportDragOver(object sender, ViewportHostDragDropEventArgs args)
        {
            var eventHandler = m_viewportDragOver;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised for a left press, including the second press of a double click, which also has a
        /// click count of 2.
        /// </summary>
        internal event ViewportHostMouseEventHandler ViewportMouseLeftButtonClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportMouseLeftButtonClick;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Combine(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseLeftButtonClick, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportMouseLeftButtonClick;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Remove(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseLeftButtonClick, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
        }

        private protected void raise_ViewportMouseLeftButtonClick(object sender, ViewportHostMouseEventArgs args)
        {
            var eventHandler = m_viewportMouseLeftButtonClick;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised on both the middle press and the middle release, so handlers must read the button
        /// state in the args to tell them apart.
        /// </summary>
        internal event ViewportHostMouseEventHandler ViewportMouseMiddleButtonPress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportMouseMiddleButtonPress;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Combine(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseMiddleButtonPress, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportMouseMiddleButtonPress;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Remove(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseMiddleButtonPress, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
        }

        private protected void raise_ViewportMouseMiddleButtonPress(object sender, ViewportHostMouseEventArgs args)
        {
            var eventHandler = m_viewportMouseMiddleButtonPress;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised for a right press only; a right release raises nothing here.
        /// </summary>
        internal event ViewportHostMouseEventHandler ViewportMouseRightButtonClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportMouseRightButtonClick;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Combine(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseRightButtonClick, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportMouseRightButtonClick;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Remove(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseRightButtonClick, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
        }

        private protected void raise_ViewportMouseRightButtonClick(object sender, ViewportHostMouseEventArgs args)
        {
            var eventHandler = m_viewportMouseRightButtonClick;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised before ViewportMouseClick, with the same args whose click count is 2.
        /// </summary>
        internal event ViewportHostMouseEventHandler ViewportMouseDoubleClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportMouseDoubleClick;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Combine(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseDoubleClick, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportMouseDoubleClick;
                ViewportHostMouseEventHandler viewportHostMouseEventHandler;
                do
                {
                    viewportHostMouseEventHandler = eventHandler;
                    var newValue = (ViewportHostMouseEventHandler)Delegate.Remove(viewportHostMouseEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportMouseDoubleClick, newValue, viewportHostMouseEventHandler);
                } while (eventHandler != viewportHostMouseEventHandler);
            }
        }

        private protected void raise_ViewportMouseDoubleClick(object sender, ViewportHostMouseEventArgs args)
        {
            var eventHandler = m_viewportMouseDoubleClick;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised only from OleDragLeave, with EventArgs.Empty, since a leave carries no data.
        /// </summary>
        public event EventHandler ViewportDragLeave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportDragLeave;
                EventHandler oldValue;
                do
                {
                    oldValue = eventHandler;
                    var newValue = (EventHandler)Delegate.Combine(oldValue, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportDragLeave, newValue, oldValue);
                } while (eventHandler != oldValue);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportDragLeave;
                EventHandler oldValue;
                do
                {
                    oldValue = eventHandler;
                    var newValue = (EventHandler)Delegate.Remove(oldValue, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportDragLeave, newValue, oldValue);
                }
                while (eventHandler != oldValue);
            }
        }

        protected void raise_ViewportDragLeave(object sender, EventArgs args)
        {
            var eventHandler = m_viewportDragLeave;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Raised only from OleDrop; the args' status becomes the drop's result.
        /// </summary>
        internal event ViewportHostDragDropEventHandler ViewportDrop
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                var eventHandler = m_viewportDrop;
                ViewportHostDragDropEventHandler viewportHostDragDropEventHandler;
                do
                {
                    viewportHostDragDropEventHandler = eventHandler;
                    var newValue = (ViewportHostDragDropEventHandler)Delegate.Combine(viewportHostDragDropEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportDrop, newValue, viewportHostDragDropEventHandler);
                } while (eventHandler != viewportHostDragDropEventHandler);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                var eventHandler = m_viewportDrop;
                ViewportHostDragDropEventHandler viewportHostDragDropEventHandler;
                do
                {
                    viewportHostDragDropEventHandler = eventHandler;
                    var newValue = (ViewportHostDragDropEventHandler)Delegate.Remove(viewportHostDragDropEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref m_viewportDrop, newValue, viewportHostDragDropEventHandler);
                } while (eventHandler != viewportHostDragDropEventHandler);
            }
        }

        private protected void raise_ViewportDrop(object sender, ViewportHostDragDropEventArgs args)
        {
            var eventHandler = m_viewportDrop;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Only Width and Height are used, by BuildWindowCore. This default gives a 0 by 0 window
        /// unless a subclass overrides it.
        /// </summary>
        protected virtual Rect GetDefaultWindowSize()
        {
            var result = new Rect(0.0, 0.0, 0.0, 0.0);
            return result;
        }

        /// <summary>
        /// Called on every WM_SETCURSOR over the client area, so an override can change the cursor
        /// from one move to the next.
        /// </summary>
        protected virtual unsafe HICON__* GetCursor()
        {
            // A null instance with the value 32512 (IDC_ARROW) loads the standard system arrow
            // cursor.
            var arrowCursor = Module1.LoadCursorW(0L, 32512L);
            GC.KeepAlive(this);
            return arrowCursor;
        }

        /// <summary>
        /// Creates the child window that the native viewport draws into, at the default size, and
        /// keeps its device context for drawing.
        /// </summary>
        protected override unsafe System.Runtime.InteropServices.HandleRef BuildWindowCore(System.Runtime.InteropServices.HandleRef hwndParent)
        {
            // Width and Height are truncated when cast to int, so a width of 100.7 creates a
            // window 100 pixels wide.
            Rect size = GetDefaultWindowSize();
            // WS_CHILD | WS_VISIBLE | WS_CLIPCHILDREN | SS_NOTIFY: without SS_NOTIFY a static window
            // is transparent to the mouse, and its mouse messages go to the parent window.
            m_hostWindowHwnd = Module1.CreateWindowExW(0u, "Static", string.Empty, 0x52000100u, 0, 0, (int)size.Width, (int)size.Height, (HWND__*)hwndParent.Handle, null, null, null);
            // This DC is held for the window's whole life and must be released before the window
            // is destroyed, as DestroyWindowCore does.
            m_hostWindowDC = Module1.GetDC(m_hostWindowHwnd);
            // The handle is wrapped with this host as its owner, so the host stays reachable while
            // the handle is in use.
            return new System.Runtime.InteropServices.HandleRef(this, (IntPtr)m_hostWindowHwnd);
        }

        /// <summary>
        /// Releases the device context and destroys the window made by BuildWindowCore.
        /// </summary>
        protected override unsafe void DestroyWindowCore(System.Runtime.InteropServices.HandleRef hwnd)
        {
            // The DC is released first because it belongs to the window that the next line
            // destroys.
            Module1.ReleaseDC(m_hostWindowHwnd, m_hostWindowDC);
            Module1.DestroyWindow((HWND__*)hwnd.Handle);
            // Clearing both fields marks that no window exists until BuildWindowCore runs again.
            m_hostWindowDC = null;
            m_hostWindowHwnd = null;
        }

        /// <summary>
        /// The hosted window's messages: a paint draws the content, a size change and the mouse
        /// input are raised as the events above, and over the client area the cursor is the one
        /// GetCursor gives. A message whose args come back handled is handled here, and args that
        /// ask for it get a redraw.
        /// </summary>
        protected override unsafe IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The coordinates below come from the low and high words of lParam. They are only
            // meaningful for mouse messages and are ignored by the others.
            long lParamBits = lParam.ToInt64();
            // The cast to short keeps the sign, so a low word of 0xFFF6 gives x = -10 when the
            // pointer is left of the window, as can happen while the mouse is captured.
            int x = (short)(lParamBits & 0xFFFF);
            int y = (short)((lParamBits >> 16) & 0xFFFF);
            // Cast to uint so that differences taken later wrap correctly: a press at tick 5 after
            // one at 4294967290 gives a gap of 11, not a huge negative number.
            var tick = (uint)Environment.TickCount;
            // Stays null for non-mouse messages, so the redraw and handled step after the switch
            // runs only for move, press and middle-release messages.
            ViewportHostMouseEventArgs mouseArgs = null;
            switch (msg)
            {
                case 0x000F: // WM_PAINT
                    // A null rectangle validates the whole client area. Without this, Windows
                    // keeps sending WM_PAINT for the still-invalid region.
                    Module1.ValidateRect(m_hostWindowHwnd, null);
                    DrawContent();
                    handled = true;
                    break;
                case 0x0005: // WM_SIZE
                    // handled stays false, so the message goes on to the base WndProc.
                    raise_AfterSizeChanged(this, EventArgs.Empty);
                    break;
                case 0x0020: // WM_SETCURSOR, over the client area (HTCLIENT)
                    // The low word of lParam is the hit-test code. Over borders or other areas,
                    // the default cursor handling is left to run.
                    if (1 == (lParamBits & 0xFFFF))
                    {
                        Module1.SetCursor(GetCursor());
                        handled = true;
                        // Returning 1 tells Windows the cursor has been set, so no other window or
                        // default processing replaces it.
                        return (IntPtr)1;
                    }
                    break;
                case 0x0200: // WM_MOUSEMOVE; the button held (MK_LBUTTON, MK_MBUTTON, MK_RBUTTON) goes with it
                    long keys = wParam.ToInt64();
                    // The first held button wins in the order left, middle, right. For example,
                    // keys 0x12 (right and middle held) gives Middle.
                    ViewportHostMouseButton held = (0 != (keys & 0x1)) ? ViewportHostMouseButton.Left : (0 != (keys & 0x10)) ? ViewportHostMouseButton.Middle : (0 != (keys & 0x2)) ? ViewportHostMouseButton.Right : ViewportHostMouseButton.None;
                    mouseArgs = new ViewportHostMouseEventArgs(held, ViewportHostMouseButton.None == held ? MouseButtonState.Released : MouseButtonState.Pressed, 0, tick, x, y);
                    raise_ViewportMouseMove(this, mouseArgs);
                    break;
                case 0x0201: // WM_LBUTTONDOWN
                case 0x0204: // WM_RBUTTONDOWN
                case 0x0207: // WM_MBUTTONDOWN
                    // A message that is neither left-down nor right-down can only be middle-down
                    // here, given the three case labels.
                    ViewportHostMouseButton button = (0x0201 == msg) ? ViewportHostMouseButton.Left : (0x0204 == msg) ? ViewportHostMouseButton.Right : ViewportHostMouseButton.Middle;
                    // A press of the same button within the system's double-click time and
                    // rectangle (SM_CXDOUBLECLK, SM_CYDOUBLECLK) about a single click is a double click.
                    bool isDoubleClick = null != m_lastClickEvent && button == m_lastClickEvent.GetButton() && 1 == m_lastClickEvent.GetClickCount()
                        && tick - m_lastClickEvent.GetClickTick() <= Module1.GetDoubleClickTime()
                        && 2 * Math.Abs(x - m_lastClickEvent.GetXCoordinate()) <= Module1.GetSystemMetrics(36)
                        && 2 * Math.Abs(y - m_lastClickEvent.GetYCoordinate()) <= Module1.GetSystemMetrics(37);
                    // Stored as the new last press. Because the check requires the earlier press
                    // to have a click count of 1, a third quick press after a double click counts
                    // as a fresh single click. Example: a press at tick 1000 at (10,10), then one
                    // at tick 1300 at (12,11), with a 500 ms double-click time and a width and
                    // height of 4, gives 300 <= 500, 2*2 = 4 <= 4 and 2*1 = 2 <= 4, so the count
                    // is 2.
                    mouseArgs = m_lastClickEvent = new ViewportHostMouseEventArgs(button, MouseButtonState.Pressed, (byte)(isDoubleClick ? 2 : 1), tick, x, y);
                    // The double-click event goes first so its handlers can act before the
                    // ordinary press handlers see the same args.
                    if (isDoubleClick)
                    {
                        raise_ViewportMouseDoubleClick(this, mouseArgs);
                    }
                    // Raised for every press, whether single or double, so its handlers see every
                    // button-down.
                    raise_ViewportMouseClick(this, mouseArgs);
                    if (ViewportHostMouseButton.Left == button)
                    {
                        raise_ViewportMouseLeftButtonClick(this, mouseArgs);
                    }
                    else if (ViewportHostMouseButton.Right == button)
                    {
                        raise_ViewportMouseRightButtonClick(this, mouseArgs);
                    }
                    else
                    {
                        raise_ViewportMouseMiddleButtonPress(this, mouseArgs);
                    }
                    break;
                case 0x0208: // WM_MBUTTONUP: the middle button's handlers follow its state both ways
                    // A release gets a click count of 1 and no double-click check, and it does not
                    // replace m_lastClickEvent.
                    mouseArgs = new ViewportHostMouseEventArgs(ViewportHostMouseButton.Middle, MouseButtonState.Released, 1, tick, x, y);
                    raise_ViewportMouseMiddleButtonPress(this, mouseArgs);
                    break;
                case 0x020A: // WM_MOUSEWHEEL
                case 0x020E: // WM_MOUSEHWHEEL
                    _POINTL point = GetClientPoint(lParam);
                    // The wheel delta is the signed high word of wParam, so it is negative for one
                    // direction. Wheel lParam is in screen coordinates, so GetClientPoint converts
                    // it.
                    var wheelArgs = new ViewportHostMouseWheelEventArgs((short)((wParam.ToInt64() >> 16) & 0xFFFF), (0x020A == msg) ? System.Windows.Controls.Orientation.Vertical : System.Windows.Controls.Orientation.Horizontal, point.x, point.y);
                    raise_ViewportMouseWheel(this, wheelArgs);
                    // The wheel case leaves mouseArgs null, so its handled flag comes only from
                    // the wheel args, and it never triggers ReDraw.
                    handled = wheelArgs.GetWasHandled();
                    break;
            }
            if (null != mouseArgs)
            {
                // The redraw is posted, not drawn, so it happens after this message returns.
                if (mouseArgs.GetShouldReDraw())
                {
                    ReDraw();
                }
                // This overwrites any earlier value, so a mouse message is handled only if its
                // args say so.
                handled = mouseArgs.GetWasHandled();
            }
            // Handled messages return 0 without reaching HwndHost's default processing; all others
            // are passed to the base WndProc.
            return handled ? IntPtr.Zero : base.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }

        /// <summary>
        /// The point that a message's lParam gives in screen coordinates, in the window's client
        /// coordinates.
        /// </summary>
        private protected unsafe _POINTL GetClientPoint(IntPtr lParam)
        {
            // Wheel and context-menu messages carry screen coordinates in lParam; the same
            // signed-short split as in WndProc keeps negative positions on monitors left of or
            // above the primary one.
            long lParamBits = lParam.ToInt64();
            var point = new _POINTL { x = (short)(lParamBits & 0xFFFF), y = (short)((lParamBits >> 16) & 0xFFFF) };
            // Converts the point in place, using this window's client origin, so it needs the
            // window built.
            Module1.ScreenToClient(m_hostWindowHwnd, &point);
            return point;
        }
    }
}
