/*
 * Scales one minus a ColorRep's value by a height taken from the converter parameter to give a
 * selector's vertical offset, and converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using System.Globalization;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Converts a color block representation to the appropriate Y-coordinate position of a selector, given the
    /// control's height.
    /// </summary>
    internal class ColorBlockSelectorYPositionConverter : IValueConverter
    {
        #region Operations

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            double height = 0;
            // Height is read like the X converter's width: a double directly, otherwise through
            // the double type converter, else 0.
            if (parameter is double)
                height = (double) parameter;
            else
            {
                TypeConverter typeConv = TypeDescriptor.GetConverter (typeof (double));
                if ((typeConv != null) && typeConv.CanConvertFrom (parameter.GetType ()))
                    height = (double) typeConv.ConvertFrom (parameter);
            }
            // Inverted so full value sits at the top: value 0.25 with height 100 gives 75.
            return (1 - ((ColorRep) value).Value) * height;
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException ();
        }

        #endregion // Operations
    }
}
