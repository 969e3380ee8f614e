using System;

namespace Bentley.Markup
{
    /// <summary>
    /// MarkupManagerController is the base class for the application instantiation of the core user interface
    /// control of the MarkupManager.
    /// </summary>
    public abstract class MarkupManagerController
    {
        /// <summary>
        /// Refresh the listview or the treeview in the MarkupManagerCore control.
        /// </summary>
        public void Refresh()
        {
            // Goes through the virtual OnRefresh so that derived controllers' overrides run.
            OnRefresh();
        } // Refresh()

        /// <summary>
        /// Refresh the tree or the listview in the MarkupManagerCore control.
        /// </summary>
        private event EventHandler RefreshControls;
        /// <summary>
        /// Overrides should call the base to keep raising RefreshControls. With no handlers this
        /// does nothing.
        /// </summary>
        protected virtual void OnRefresh()
        {
            if (RefreshControls != null)
            {
                RefreshControls(this, EventArgs.Empty);
            }
        } // OnRefresh
    } // class MarkupManagerController
} // namespace Bentley.Markup
