/*
 * Rejects a null value, or one whose ToString is empty, with a tooltip message for WPF input
 * validation.
 */
using System.Windows.Controls;

namespace Bentley.DgnPlatform.TextEditor
    {
    /// <summary>
    /// Validates that the value is not an empty string.
    /// </summary>
    internal sealed class NonEmptyStringValidationRule : ValidationRule
        {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NonEmptyStringValidationRule ()
            { }

        public sealed override ValidationResult Validate (object value, System.Globalization.CultureInfo culture)
            {
            // Only emptiness is checked, so a value of " " passes.
            if (null != value && !string.IsNullOrEmpty (value.ToString ()))
                return new ValidationResult (true, null);
            return new ValidationResult (false, DgnDisplayUIStrings.ToolTip_FractionError_FieldCannotBeEmpty);
            }
        }
    }
