using System;
using Bentley.LineStyle;
using System.Windows;
using System.Windows.Data;

/*__PUBLISH_SECTION_START__*/
namespace Bentley.DgnPlatform
{
/*__PUBLISH_SECTION_END__*/
/*__PUBLISH_SECTION_START__*/

/// <summary>
/// Converter class used by the LineStyle Editor's ComponentProperties editor to add units to the TextBox  containing 
/// sizeProperties of a LineStyleComponent
/// </summary>
public sealed class UORToStringConverter : IValueConverter
    {
    // [LineStyleManager.TranslateUORIntoStorageValue]
    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use (not used).</param>
    /// <param name="culture">The culture to use in the converter (not used).</param>
    /// <returns>Value converted to the context of current measurement scale.</returns>
    Object IValueConverter.Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
        // A null value shows the literal text "Unset" rather than a distance.
        if (value == null)
            return "Unset";

        if (!typeof(double).IsInstanceOfType(value))
            return DependencyProperty.UnsetValue;

        double convertedV;
        // The parameter must be a LineStorageMapping; a missing or wrongly typed converter
        // parameter throws on this cast.
        LineStyleManager.ConvertUORCommon((double)value, (LineStorageMapping) parameter, false, out convertedV);

        // The converted value is formatted as a distance string by LineStyleManager, not with the
        // culture passed in.
        return LineStyleManager.GetStringForDistance(convertedV);
        }

    // [LineStyleManager.TranslateUORIntoStorageValue]  
    /// <summary>
    /// Converts a value from target back to source.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetType">The type to covert to.</param>
    /// <param name="parameter">The converter parameter to use (not used).</param>
    /// <param name="culture">The culture to use in the converter (not used).</param>
    /// <returns>Value converted to the context of current measurement scale.</returns>
    Object IValueConverter.ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
        // The cast below requires the target value to be a boxed double; other types, such as the
        // text typed into a TextBox, throw here.
        if (value == null)
            return "Unset";

        double convertedV;
        // The true flag requests the reverse conversion from the direction used in Convert.
        LineStyleManager.ConvertUORCommon((double) value, (LineStorageMapping) parameter, true, out convertedV);

        return convertedV;
        }
    }
/*__PUBLISH_SECTION_END__*/
}
/*__PUBLISH_SECTION_END__*/
