/*
 * Checks the text of two text boxes. EdfLengthValidationRule accepts only a whole number from 1 to
 * 255. EdfValueValidationRule rejects text longer than the limit given to SetAllowedLength and
 * reports the actual length in the error message.
 */
#pragma warning disable 1591 // disables "Warning  Missing XML comment for publicly visible type or member"
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// Validation Rule class for the text content of the textbox.
    /// </summary>
    internal sealed class EdfLengthValidationRule : ValidationRule
    {
        //---------------------+---------------+---------------+---------------+---------------+-------
        //  Constructors
        //---------------------+---------------+---------------+---------------+---------------+-------

        public EdfLengthValidationRule()
        {
        }
        
        //---------------------+---------------+---------------+---------------+---------------+-------
        //  Public Methods
        //---------------------+---------------+---------------+---------------+---------------+-------

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null and empty input fail with the same message as text that is not a number.
            if (null == value)
            {
                return new ValidationResult(false, DgnDisplayUIStrings.ToolTip_EdfError_LengthFormat);
            }

            string valueString = value.ToString();

            if (String.IsNullOrEmpty(valueString))
            {
                return new ValidationResult(false, DgnDisplayUIStrings.ToolTip_EdfError_LengthFormat);
            }

            Byte lengthByte;
            // Byte.TryParse fails on "256", "-1" and "abc". A successful "0" is rejected by the
            // nonzero test, so "1" to "255" are the only values accepted.
            bool success = Byte.TryParse(valueString, out lengthByte);
            if (success && 0 != lengthByte)
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, DgnDisplayUIStrings.ToolTip_EdfError_LengthFormat);
        }
    }

    /// <summary>
    /// Validation Rule class for the text content of the textbox.
    /// </summary>
    internal sealed class EdfValueValidationRule : ValidationRule
    {
        //---------------------+---------------+---------------+---------------+---------------+-------
        //  Member Variables
        //---------------------+---------------+---------------+---------------+---------------+-------
        private int m_allowedLength = 0;

        //---------------------+---------------+---------------+---------------+---------------+-------
        //  Public Methods
        //---------------------+---------------+---------------+---------------+---------------+-------
        
        public void SetAllowedLength(int value)
        {
            // Until this is called the limit stays 0, so any non-empty value fails the rule.
            m_allowedLength = value;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (null == value)
            {
                // Null is reported as length 0 in the message.
                return new ValidationResult(false, String.Format(DgnDisplayUIStrings.ToolTip_EdfError_ValueLength, 0));
            }

            string valueString = value.ToString();

            // With a limit of 5, "abcdef" (length 6) fails and the message shows 6. An empty
            // string passes whenever the limit is 0 or more.
            if (valueString.Length > m_allowedLength)
            {
                return new ValidationResult(false, String.Format(DgnDisplayUIStrings.ToolTip_EdfError_ValueLength, valueString.Length));
            }

            return ValidationResult.ValidResult;
        }
    }
}
