/*
 * Scales a ColorRep's saturation by a width taken from the converter parameter to give a
 * selector's horizontal offset, and converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using System.Globalization;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Converts a color block representation to the appropriate X-coordinate position of a selector, given the
    /// control's width.
    /// </summary>
    internal class ColorBlockSelectorXPositionConverter : IValueConverter
    {
        #region Operations

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            double width = 0;
            // A double parameter is used directly; others, such as the XAML string "200", go
            // through the double type converter, and any it cannot convert leave width at 0.
            if (parameter is double)
                width = (double) parameter;
            else
            {
                TypeConverter typeConv = TypeDescriptor.GetConverter (typeof (double));
                if ((typeConv != null) && typeConv.CanConvertFrom (parameter.GetType ()))
                    width = (double) typeConv.ConvertFrom (parameter);
            }
            // Saturation from FromRgb runs 0 to 1, so 0.5 with width 200 gives 100.
            return ((ColorRep) value).Saturation * width;
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException ();
        }

        #endregion // Operations
    }
}
