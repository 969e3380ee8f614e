using System;
using System.Globalization;
using System.Windows.Controls;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// Client side validation rule for <see cref="FullEditorIndentationPanel"/>.
    /// Ensures that the binding source can be converted to a <b>double</b>, with
    /// optional validation that the value is not zero.
    /// </summary>
    internal sealed class IndentationValueValidationRule : ValidationRule
    {
        #region Construction and Destruction
        /// <summary>
        /// Creates a new <see cref="IndentationValueValidationRule"/> and initializes with the
        /// indicated value for whether zero is allowed.
        /// </summary>
        /// <param name="allowZero">Indicates whether or not your zero (0) is a valid indentation
        /// value; if you pass true, a value of 0 will validate as correct; if you pass false,
        /// a value of 0 will not validate as correct.</param>
        public IndentationValueValidationRule(bool allowZero)
        {
            m_allowZero = allowZero;
        }
        #endregion

        #region Private Data

        // True indicates that 0 is an acceptable, valid value to convert to a double; false it is not.
        private bool m_allowZero;

        private string GetErrorString()
        {
            string sRet;
            if (m_allowZero)
            {
                sRet = DgnDisplayUIStrings.ToolTip_IndentationError_NumberFormatZeroInclusive;
            }
            else
            {
                // For better user information, the format must clearly state that the number MUST be greater than 0, if it is not allowed to be 0
                sRet = DgnDisplayUIStrings.ToolTip_IndentationError_NumberFormatZeroExclusive;
            }

            return sRet;
        }
        #endregion

        #region <ValidationRule>
        /// <summary>
        /// Returns a ValidationResult object, indicating whether the specified value
        /// (the binding source value) can be converted to a valid double object.
        /// </summary>
        /// <param name="value">The binding source value to check.</param>
        /// <param name="culture">Ignored by this object.</param>
        /// <returns>A ValidationResult object indicating whether the binding source value
        /// can be converted to a valid double object.</returns>
        public sealed override ValidationResult Validate(object value, CultureInfo culture)
        {
            // A null value is invalid.
            if (null == value)
            {
                // Null can't be parsed, so it fails with the same message as bad text.
                return new ValidationResult(false, GetErrorString());
            }

            // An empty string is not a valid number.
            string nextTxt = value.ToString();
            // This catches empty input explicitly, since an empty box should show the error
            // message, not be treated as zero.
            if (String.IsNullOrEmpty(nextTxt))
            {
                return new ValidationResult(false, GetErrorString());
            }

            double result;
            // TryParse uses the current thread culture, not the culture argument, so the decimal
            // separator follows the user's regional settings.
            bool conversionSuccessful = double.TryParse(nextTxt, out result);
            // Values greater than zero always pass. Zero passes only when m_allowZero is set, and
            // negatives always fail. NaN also passes, because NaN <= 0 is false.
            if (conversionSuccessful && (!(result <= 0.0) || (m_allowZero && 0.0 == result)))
            {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, GetErrorString());
        }
        #endregion
    }
}
