using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Bentley.DgnPlatform.TextEditor
/*__PUBLISH_SECTION_START__*/
{
/*__PUBLISH_SECTION_END__*/

/// <summary>
/// Converts a UInt32 to a string.  Nullable UInt32 values are treated
/// as UInt32 with DependencyProperty.UnsetValue.
/// </summary>
internal sealed partial class NullableUInt32Converter : IValueConverter
{
    #region Public

    #region IValueConverter Interface methods

    /// <summary>
    /// A UInt32 as its decimal text; any other value, such as an unset nullable, gives
    /// DependencyProperty.UnsetValue.
    /// </summary>
    public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
    {
        if (!(value is UInt32))
            return DependencyProperty.UnsetValue;
        return ((UInt32)value).ToString(culture);
    }

    /// <summary>
    /// This operation is never supported.
    /// </summary>
    /// <param name="value">The value to convert back (not used).</param>
    /// <param name="targetType">The type to convert back to (not used).</param>
    /// <param name="parameter">The converter parameter to use (not used).</param>
    /// <param name="culture">The culture to use in the converter (not used).</param>
    /// <returns>Nothing.</returns>
    public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
    {
        // Only the Convert direction is supported; this returns UnsetValue so a two-way binding
        // leaves its source unchanged.
        Debug.Assert(false, "NullableUInt32Converter cannot ConvertBack.");
        return DependencyProperty.UnsetValue;
    }

    #endregion

    #endregion
}

/*__PUBLISH_SECTION_START__*/
}
/*__PUBLISH_SECTION_END__*/
