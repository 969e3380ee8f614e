namespace Bentley.DgnPlatform.TextEditor
{
    using System.Windows;
    /// <summary>
    /// Adds a reference to a DgnTextSnippetHolder which needs to be processed upon receiving
    /// this event.
    /// The ID member is the RoutedEvent on which this argument was created.
    /// </summary>
    internal class TextSnippetArgs : RoutedEventArgs
    {
        /// <summary>
        /// The holder is set once in the constructor and has no setter, so handlers all read the
        /// same holder.
        /// </summary>
        private DgnTextSnippetHolder m_textSnippet;

        public DgnTextSnippetHolder GetTextSnippet()
        {
            return m_textSnippet;
        }
        public TextSnippetArgs(RoutedEvent id, DgnTextSnippetHolder snippet)
        {
            m_textSnippet = snippet;
            // The routed event set here is the one this argument was created for, so it serves as
            // the identifier when the event is raised.
            RoutedEvent = id;
        }
    }
}
