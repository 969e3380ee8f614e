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
/// Formats a Unicode 16-bit code value as a four-digit decimal escape sequence.
/// </summary>
internal sealed class EscapeSequenceStringConverter : IValueConverter
{
    #region Public

    #region IValueConverter Interface methods

    /// <summary>
    /// Converts a code point value to a string.
    /// </summary>
    /// <param name="value">The code point value to convert.</param>
    /// <param name="targetType">The type of binding target property (not used).</param>
    /// <param name="parameter">The converter parameter to use (not used).</param>
    /// <param name="culture">The culture to use in the converter (not used).</param>
    /// <returns>An escape sequence string for a UInt32 value, or an empty string for null.</returns>
    public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
    {
        if (null == value)
            {
            return String.Empty;
            }

        // A wrongly typed value returns UnsetValue, so the binding falls back to its default value
        // instead of showing a label.
        if (!typeof(UInt32).IsInstanceOfType(value))
            {
            Debug.Assert(false, "Invalid code point value type.");
            return DependencyProperty.UnsetValue;
            }

        UInt32 codePoint = (UInt32) value;

        // The "d4" format pads to at least four decimal digits but never truncates, so 65 gives
        // "\0065" and 12345 gives "\12345".
        return "\\" + codePoint.ToString("d4");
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
        Debug.Assert(false, "EscapeSequenceStringConverter cannot ConvertBack.");
        return DependencyProperty.UnsetValue;
    }
    #endregion

    #endregion
}

/*__PUBLISH_SECTION_START__*/
}
/*__PUBLISH_SECTION_END__*/
