/*
 * Shows status text in a list box supplied by the parent control and keeps the newest line in
 * view. The constructor clears the list and stores the instance in a static field that GetInstance
 * returns. DisplayMessage moves calls from other threads onto the list box's UI thread before
 * AddMessage appends the text.
 */
using System;
using System.Windows.Forms;

namespace Bentley.Markup
    {

    internal sealed class AppStatusWindow
        {

        delegate void AddMessageDelegate (string message);

        /// <summary>
        /// Set by every constructor call, so the latest instance wins; it is null before any
        /// instance is built.
        /// </summary>
        static AppStatusWindow s_this;
        MarkupManagerCoreControl m_parentForm;
        ListBox m_listBoxCtl;
        Splitter m_splitter;

        public AppStatusWindow(MarkupManagerCoreControl parentForm, ListBox listBoxCtl, Splitter splitter)
            {
            s_this = this;
            m_parentForm = parentForm;
            m_listBoxCtl = listBoxCtl;
            m_splitter = splitter;

            this.DeleteContents();

            MarkupManagerCoreControl toMgr = m_parentForm;
            // Delegate.Combine keeps the handlers already on FormIsClosing and also works while
            // that field is null.
            toMgr.FormIsClosing = (EventHandler)Delegate.Combine(toMgr.FormIsClosing, new EventHandler(FormIsClosingHandler));
            }


        public static AppStatusWindow GetInstance()
            {
            return s_this;
            }




        #region EventHandlers

        public void FormIsClosingHandler(object sender, EventArgs e)
            {

            }

        #endregion




        #region PublicMethods

        public void Initialize()
            {
            ListBox lb = m_listBoxCtl;
            }


        public void AddMessage(string message)
            {
            if (m_listBoxCtl == null)
                {
                return;
                }

            // After the fifth message TopIndex becomes 4, which scrolls as far down as the list
            // allows.
            m_listBoxCtl.Items.Add(message);
                            
            //Make sure we can see the newly added message.
            m_listBoxCtl.TopIndex = m_listBoxCtl.Items.Count - 1;
                
            // Pumps window messages so the new line is painted even while the UI thread stays busy
            // with other work.
            Application.DoEvents();
            }

        public void DisplayMessage (string message)
            {
            //
            // If the list box does not exists, no need to display the messasges.
            //
            if (m_listBoxCtl == null)
                {
                return;
                }

            //
            // Make sure the call is thread sensitive.
            //
            if (m_listBoxCtl.InvokeRequired)
                {
                // Queues AddMessage on the thread that owns the list box and returns without
                // waiting for it to run.
                m_listBoxCtl.BeginInvoke (new AddMessageDelegate (AddMessage), new object [] {message});
                return;
                }
            else
                {
                AddMessage (message);
                }
            }


        public void DeleteContents()
            {
            if (m_listBoxCtl == null)
                {
                return;
                }

            m_listBoxCtl.Items.Clear();
            }

        #endregion





        }   // AppStatusWindowClass.

    }
