/*
 * Supplies the XML element and attribute name strings for favorite symbols: FavoriteSymbols with a
 * Version attribute, and FavoriteSymbol with font type, font face, code point and description
 * attributes.
 */
using Bentley.UI.ConfigurationData;

using System;
using System.ComponentModel;

internal struct FavoriteTextEditorSymbolDataXmlStrings
{
    public static readonly string XMLELEM_FavoriteSymbols = "FavoriteSymbols";
    public static readonly string XMLATTR_FavoriteSymbols_Version = "Version"; 
    public static readonly string XMLELEM_FavoriteSymbol = "FavoriteSymbol";
    public static readonly string XMLATTR_FavoriteSymbol_FontType = "FontType"; 
    public static readonly string XMLATTR_FavoriteSymbol_FontFace = "FontFace"; 
    public static readonly string XMLATTR_FavoriteSymbol_CodePoint = "CodePoint"; 
    public static readonly string XMLATTR_FavoriteSymbol_Description = "Description"; 
};
