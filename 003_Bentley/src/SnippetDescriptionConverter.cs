/*
 * Turns a snippet holder into the text shown for it. An auto snippet shows the part of its label
 * before the last colon, or a fixed auto-snippet label when there is no such text. Anything else
 * shows the saved-snippet label, and conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Bentley.DgnPlatform;
using Bentley.DgnPlatform.TextEditor;

internal class SnippetDescriptionConverter : IValueConverter
    {
    /*---------------------------------------------------------------------------------**//**
    * @bsimethod                                                                      @isa
    +---------------+---------------+---------------+---------------+---------------+------*/
    public virtual object
    Convert
    (
    object          value,
    Type            targetType,
    object          parameter,
    CultureInfo     culture
    )
        {
        var snippetHolder = value as DgnTextSnippetHolder;
        if (null != snippetHolder && snippetHolder.AutoSnippet)
            {
            var label = snippetHolder.Label;
            var labelLength = label.LastIndexOf (':');
            // No colon returns -1, and a leading colon returns 0. In both cases there is no text
            // before it, so the fixed auto-snippet label is used.
            if (0 >= labelLength)
                return DgnDisplayUIStrings.ItemLabel_AutoSnippet;
            
            // For example, "a:b:c" has its last colon at index 3, giving "a:b".
            return label.Substring (0, labelLength);
            }

        // Also reached for null, for any value that is not a DgnTextSnippetHolder, and for a
        // holder that is not an auto snippet.
        return DgnDisplayUIStrings.ItemLabel_SavedSnippet;
        }

    /*---------------------------------------------------------------------------------**//**
    * @bsimethod                                                                      @isa
    +---------------+---------------+---------------+---------------+---------------+------*/
    public virtual object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
        // Returns null, so no value flows back from the target.
        return null;
        }
    }
