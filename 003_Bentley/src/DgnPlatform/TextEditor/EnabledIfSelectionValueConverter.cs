using System;
using System.Windows;
using System.Windows.Data;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// Implements IValueConverter. Returns true if the value is greater or equal to zero, and false otherwise.
    /// This is used to determine whether or not to enable various commands, such as FavoritesList
    /// AddCurrentSymbol and RemoveSelectedSymbol.
    /// </summary>
    class EnabledIfSelectionValueConverter : IValueConverter
    {
        // Convert Source To Target
        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is a selected index, and -1 means there is no selection, so 0 or above
            // enables the command. A value that isn't a boxed int throws on the cast.
            byte bRet = (byte)(((int)value >= 0) ? 1 : 0);
            return (0 != bRet) ? true : false;
        }

        /// <summary>
        /// Not implemented
        ///   Converts the Target To Source
        /// </summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way only. A two-way binding that reaches this method gets null.
            System.Diagnostics.Debug.Assert(false, "EnabledIfSelectionValueConverter cannot ConvertBack.");
            return null;
        }
    }
}
