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
        // A boxed double is taken as it is; the text typed into the TextBox is read as a number in
        // the current culture, which Convert writes the distance in. Text that is no number leaves
        // the source unchanged.
        if (value == null)
            return "Unset";

        double typedValue;
        if (value is double)
            typedValue = (double) value;
        else if (!double.TryParse(value.ToString(), out typedValue))
            return DependencyProperty.UnsetValue;

        double convertedV;
        // The true flag requests the reverse conversion from the direction used in Convert.
        LineStyleManager.ConvertUORCommon(typedValue, (LineStorageMapping) parameter, true, out convertedV);

        return convertedV;
        }
    }
/*__PUBLISH_SECTION_END__*/
}
/*__PUBLISH_SECTION_END__*/
