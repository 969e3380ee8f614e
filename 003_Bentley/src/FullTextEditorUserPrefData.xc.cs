/*
 * Supplies the XML element and attribute name strings for the full text editor's user preferences.
 * They cover the versioned root, toolbar item visibilities with a key per item, the last stacked
 * fraction type and alignment, input direction, the symbol selector font type and face, the
 * whitespace and ruler display options, window position and size, and field formatting options
 * held as instance XML.
 */
using System;
using System.ComponentModel;

using Bentley.DgnPlatform.FieldFormatter;
using Bentley.UI.ConfigurationData;
using Bentley.UI.Controls.Wpf;

/// <summary>
/// The fields are static readonly rather than const, so other assemblies read the strings at run
/// time instead of copying them in at compile time.
/// </summary>
internal struct FullTextEditorUserPrefDataXmlStrings
{
    // Full Text Editor Preferences
    public static readonly string XMLELEM_FullEditorPreferences                 = "FullEditorPreferences";
    public static readonly string XMLATTR_FullEditorPreferences_Version         = "Version";
    public static readonly string XMLELEM_ToolBarItemVisibilities               = "ToolBarItemVisibilities";
    public static readonly string XMLELEM_ToolBarItem                           = "ToolBarItem";
    public static readonly string XMLATTR_ToolBarItem_Key                       = "Key";
    public static readonly string XMLELEM_LastStackedFractionSettings           = "LastStackedFractionSettings";
    public static readonly string XMLATTR_LastStackedFractionSettings_Type      = "Type";
    public static readonly string XMLATTR_LastStackedFractionSettings_Alignment = "Alignment";
    public static readonly string XMLELEM_InputDirection                        = "InputDirection";
    public static readonly string XMLELEM_SymbolSelectorSettings                = "SymbolSelectorSettings";
    public static readonly string XMLATTR_SymbolSelectorSettings_FontType       = "FontType";
    public static readonly string XMLATTR_SymbolSelectorSettings_FontFace       = "FontFace";
    public static readonly string XMLELEM_DisplayOptions                        = "DisplayOptions";
    public static readonly string XMLATTR_DisplayOptions_WhiteSpace             = "WhiteSpace";
    public static readonly string XMLATTR_DisplayOptions_Ruler                  = "Ruler";
    public static readonly string XMLELEM_WindowPosition                        = "WindowPosition";
    public static readonly string XMLATTR_WindowPositionX                       = "X";
    public static readonly string XMLATTR_WindowPositionY                       = "Y";
    public static readonly string XMLATTR_WindowPositionWidth                   = "Width";
    public static readonly string XMLATTR_WindowPositionHeight                  = "Height";
    /// <summary>
    /// The constant's name differs from its value; the element is written as
    /// FieldFormattingOptions, and any stored data uses that spelling.
    /// </summary>
    public static readonly string XMLELEM_FieldFormatter                        = "FieldFormattingOptions";
    public static readonly string XMLATTR_FieldFormatterInstanceXml             = "InstanceXml";
}
