using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The full editor's preferences that its dialogs change: which toolbar items are shown. Each
    /// toolbar item carries its preference key and display label as attached properties.
    /// </summary>
    public sealed class FullEditorPreferences : INotifyPropertyChanged
    {
        public static readonly DependencyProperty ToolBarItemKeyProperty =
            DependencyProperty.RegisterAttached ("ToolBarItemKey", typeof (string), typeof (FullEditorPreferences), new PropertyMetadata (null));

        public static readonly DependencyProperty ToolBarItemLabelProperty =
            DependencyProperty.RegisterAttached ("ToolBarItemLabel", typeof (string), typeof (FullEditorPreferences), new PropertyMetadata (null));

        private readonly Dictionary<string, bool> m_toolBarItemVisibilities = new Dictionary<string, bool> ();

        public event PropertyChangedEventHandler PropertyChanged;

        public static string GetToolBarItemKey (DependencyObject toolBarItem)
        {
            return (string) toolBarItem.GetValue (ToolBarItemKeyProperty);
        }

        public static string GetToolBarItemLabel (DependencyObject toolBarItem)
        {
            return (string) toolBarItem.GetValue (ToolBarItemLabelProperty);
        }

        /// <summary>
        /// Visibility by toolbar item key; an item without an entry keeps its default visibility.
        /// </summary>
        public IDictionary<string, bool> ToolBarItemVisibilities
        {
            get { return m_toolBarItemVisibilities; }
        }

        public void SetToolBarItemVisibility (string key, bool isVisible)
        {
            m_toolBarItemVisibilities[key] = isVisible;
            // A new dictionary value is announced as a change of the whole property, so bindings
            // through ToolBarItemVisibilityConverter re-read it.
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs ("ToolBarItemVisibilities"));
        }
    }

    /// <summary>
    /// The text shown for an editor command in menus; menu items bind their header to it.
    /// </summary>
    public sealed class EditorCommandMetaData : INotifyPropertyChanged
    {
        private string m_menuItemText;

        public event PropertyChangedEventHandler PropertyChanged;

        public string MenuItemText
        {
            get { return m_menuItemText; }
            set
            {
                if (m_menuItemText == value)
                    return;
                m_menuItemText = value;
                PropertyChanged?.Invoke (this, new PropertyChangedEventArgs ("MenuItemText"));
            }
        }
    }

    /// <summary>
    /// A routed command of the editor, with the menu text that describes it.
    /// </summary>
    public sealed class EditorRoutedCommand : RoutedCommand
    {
        private readonly EditorCommandMetaData m_metaData = new EditorCommandMetaData ();

        public EditorRoutedCommand (string name, Type ownerType, InputGestureCollection inputGestures)
            : base (name, ownerType, inputGestures)
        {
        }

        public EditorCommandMetaData GetMetaData ()
        {
            return m_metaData;
        }
    }
}
