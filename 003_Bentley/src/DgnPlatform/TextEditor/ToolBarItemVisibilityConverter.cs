/*
 * Converts a dictionary of toolbar-item flags into the Visibility of one toolbar item. The item is
 * the owner element passed at construction. Its key is looked up through FullEditorPreferences for
 * every conversion, and the binding runs only one way.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using Bentley.UI;
using Bentley.UI.Wpf;
using System.Diagnostics;
using Bentley.GeometryNET;
using System.Globalization;
using Bentley.UI.Drawing;
using Bentley.UI.Controls;
using Bentley.UI.Controls.Wpf;

namespace Bentley.DgnPlatform.TextEditor
    {
    /// <summary>
    /// This class implements converter which is used to set proper visibility of each toolBarItem depending conditions from FullEditorPreferences class
    /// </summary>
    internal sealed class ToolBarItemVisibilityConverter : IValueConverter
        {
        private DependencyObject m_owner;

        public ToolBarItemVisibilityConverter (DependencyObject owner)
            {
            m_owner = owner;
            }

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
            {
            // The bound value must be an IDictionary of string to bool. Any other type throws
            // InvalidCastException here.
            IDictionary<string, bool> toolBarItemVisibility = (IDictionary<string, bool>) value;
            string key = FullEditorPreferences.GetToolBarItemKey (m_owner);
            if (!toolBarItemVisibility.ContainsKey (key))
                return DependencyProperty.UnsetValue;
            // For example, with {"Bold": false} and owner key "Bold" the result is Collapsed, so
            // the item takes no layout space.
            Visibility visibility = (toolBarItemVisibility[key]) ? Visibility.Visible : Visibility.Collapsed;
            return visibility;
            }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
            {
            // Reaching this asserts in debug builds and returns null otherwise. Bind only in
            // one-way modes.
            Debug.Assert (false, "ToolBarItemVisibilityConverter cannot ConvertBack.");
            return null;
            }
        }
    }
