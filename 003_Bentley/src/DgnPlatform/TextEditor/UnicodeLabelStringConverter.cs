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
/// Formats a Unicode 16-bit code value into a string.
/// </summary>
internal sealed class UnicodeLabelStringConverter : IMultiValueConverter
{
    #region Public

    #region IMultiValueConverter Interface methods

    /// <summary>
    /// Converts a code point value and symbol set to a string.
    /// </summary>
    /// <param name="values">The code point value and the DgnFontHolder.</param>
    /// <param name="targetType">The type of binding target property (not used).</param>
    /// <param name="parameter">The converter parameter to use (not used).</param>
    /// <param name="culture">The culture to use in the converter (not used).</param>
    /// <returns>A label string for the code point, or an empty string when there is nothing to show.</returns>
    unsafe public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
    {
        // Anything but exactly two values with a non-null code yields an empty label, and so does
        // a null font.
        if ((null != values) && (2 == values.Length) && (null != values[0]))
            {
            UInt32 unicodeHex;
            String description;

            Object fontValue = values[1];
            if (null != fontValue)
                {
                DgnFontHolder font = fontValue as DgnFontHolder;
                if (null == font)
                    {
                    Debug.Assert(false, "UnicodeLabelStringConverter expects two values: UInt32, DgnFontHolder (in that order).");
                    return String.Empty;
                    }

                // Fonts without Unicode mapping get one fixed label whatever the code value is.
                if (!DgnFontManager.dgnfont_hasUnicodeCodePoints(font.GetFont()))
                {
                    return DgnDisplayUIStrings.ItemLabel_SymbolNoUnicodeData;
                }

                // The font check runs before the type check, so a non-Unicode font returns its
                // label even when the first value is not a UInt32.
                if (!typeof(UInt32).IsInstanceOfType(values[0]))
                    {
                    Debug.Assert(false, "UnicodeLabelStringConverter expects two values: UInt32, DgnFontHolder (in that order).");
                    return DependencyProperty.UnsetValue;
                    }

                unicodeHex = (UInt32)values[0];
                description = SymbolSelectorBase.GetUnicodeCharacterDescription(unicodeHex);
                // When a description is found, the format takes the code as argument 0 and the
                // description as argument 1.
                return String.IsNullOrEmpty(description) ?
                                String.Format(DgnDisplayUIStrings.ItemLabel_SymbolUnicodeNoDescriptionFormat, unicodeHex)
                                : String.Format(DgnDisplayUIStrings.ItemLabel_SymbolUnicodeDescriptionFormat, unicodeHex, description);
                }
            }

        return String.Empty;
    }

    /// <summary>
    /// This operation is never supported.
    /// </summary>
    /// <param name="value">The value to convert back (not used).</param>
    /// <param name="targetTypes">The types to convert back to (not used).</param>
    /// <param name="parameter">The converter parameter to use (not used).</param>
    /// <param name="culture">The culture to use in the converter (not used).</param>
    /// <returns>Nothing.</returns>
    public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
    {
        Debug.Assert(false, "UnicodeLabelStringConverter cannot ConvertBack.");
        return null;
    }
    #endregion

    #endregion
}

/*__PUBLISH_SECTION_START__*/
}
/*__PUBLISH_SECTION_END__*/
