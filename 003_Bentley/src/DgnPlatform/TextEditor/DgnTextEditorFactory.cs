/*
 * Builds WPF full text editor windows and user controls over native text blocks and editor hosts.
 * CreateSimplifiedEditorWindow caches one editor in static fields: it allocates a 24-byte native
 * block, passes it with the model to Module1.dij, keeps the result as the host, and subscribes
 * OnFullEditorWindowClosed so that closing the window clears the cache and frees the host. The
 * other factory methods use a host supplied by the caller and keep no state. They differ in
 * whether they assign a Win32 owner or hand the new window or control back through a ref
 * parameter.
 */
using Bentley.DgnPlatformNET;
using System;

namespace Bentley.DgnPlatform.TextEditor   
{
    public static partial class DgnTextEditorFactory
       {

        static unsafe DgnTextEditorFactory()
        {
        }


        /// <summary>
        /// This is the native host of the cached simplified editor. It is assigned only after the
        /// call in the try block returns, and it is released only in OnFullEditorWindowClosed,
        /// using the same 24-byte size.
        /// </summary>
        private static unsafe BaseEditorHost*           m_host                    = null;
        private static FullEditorWindow                 m_editor                   = null;


        public static unsafe IFullDgnTextEditor CreateSimplifiedEditorWindow(System.IntPtr ownerHwnd, TextBlock* textBlock, DgnModel* dgnModelP)
        {
            // While a simplified editor is still open, later calls return that editor unchanged
            // and ignore their arguments, so no second host is allocated.
            if(m_editor != null)
                return m_editor;

            BaseEditorHost* allocatedHost = (BaseEditorHost*)Module1.@new(24UL);
            bool constructed = false;
            BaseEditorHost* constructedHost;
            try
            {
                // If this call throws, constructed stays false and the finally block frees the
                // 24-byte block before the exception leaves the method. On success the block is
                // kept as the host.
                constructedHost = (null != allocatedHost) ? Module1.dij(allocatedHost, dgnModelP) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    Module1.OperatorDelete((void*)allocatedHost, 24UL);
            }

            m_host      = constructedHost;

            m_editor    = new FullEditorWindow((IFullDgnTextEditorHost*)m_host, textBlock);

            if(m_editor != null)
            {
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(m_editor);

                // Setting the owner makes the WPF window an owned window of the native window
                // ownerHwnd.
                helper.Owner = ownerHwnd;

                // This subscription ties the static cache to the window's lifetime; without it
                // m_editor would never be cleared and the host never freed.
                m_editor.AfterClosed += new System.EventHandler(OnFullEditorWindowClosed);
            }
            
            return m_editor;
        }


        /// <summary>
        /// Once the simplified editor's window has closed, the next call creates a new one; the
        /// native host made for it is destroyed and freed.
        /// </summary>
        private static unsafe void OnFullEditorWindowClosed(object sender, System.EventArgs args)
        {
            m_editor = null;
            if (null != m_host)
            {
                Module1.DestroyFullTextEditorHost((IFullDgnTextEditorHost*)m_host);
                Module1.OperatorDelete((void*)m_host, 24UL);
                m_host = null;
            }
        }

        public static unsafe IFullDgnTextEditor CreateFullEditor(IFullDgnTextEditorHost* host, System.IntPtr ownerHwnd, TextBlock* textBlock)
        {
            FullEditorWindow fullEditor                 = new FullEditorWindow(host, textBlock);
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(fullEditor);
   
            helper.Owner = ownerHwnd;                   //   Handle == Owner As Far As This UI Is Concerned.

            return fullEditor;
        }


        public static unsafe IFullDgnTextEditor CreateFullEditorWindow(ref System.Windows.Window editorWindow, IFullDgnTextEditorHost* host, TextBlock* textBlock)
        {
            FullEditorWindow fullEditor = new FullEditorWindow(host, textBlock);
            // The caller gets the same object as a Window and as IFullDgnTextEditor, and no owner
            // is set here.
            editorWindow = (System.Windows.Window)fullEditor;            
            return fullEditor;
        }


        public static unsafe IFullDgnTextEditorUserControl CreateFullEditorUserControl(ref System.Windows.Controls.UserControl editorUserControl, IFullDgnTextEditorHost* host, TextBlock* textBlock)
        {
            FullEditorUserControl fullEditor = new FullEditorUserControl(host, textBlock);
            editorUserControl = fullEditor;
            return fullEditor;
        }
    }
}
