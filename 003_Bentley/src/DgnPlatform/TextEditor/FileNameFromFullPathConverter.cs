/*
 * Turns a full path into its file-name part for one-way WPF display bindings, shared through a
 * single lazily created instance.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;

namespace Bentley.DgnPlatform.TextEditor
    {
    internal sealed class FileNameFromFullPathConverter : IValueConverter
        {
        private static FileNameFromFullPathConverter    s_instance = null;
        
        public static FileNameFromFullPathConverter GetInstance ()
            {
            // The instance is created on the first call, and later calls return the same object.
            if (null == s_instance)
                s_instance = new FileNameFromFullPathConverter ();
            return s_instance;
            }
        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
            {
            string valueStr = value as string;
            if (String.IsNullOrEmpty (valueStr))
                return String.Empty;
            return Path.GetFileName (valueStr);
            }

        /// <summary>
        /// Only one-way use is supported: converting back asserts in debug builds and returns
        /// UnsetValue.
        /// </summary>
        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
            {
            Debug.Assert (false, "FileNameFromFullPathConverter cannot ConvertBack.");
            return DependencyProperty.UnsetValue;
            }
       } // end FileNameFromFullPathConverter
    } // end Bentley.DgnPlatform.TextEditor namespace
