using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Bentley.UI.Controls.Wpf;

namespace Bentley.DgnPlatform.TextEditor
/*__PUBLISH_SECTION_START__*/
{
/*__PUBLISH_SECTION_END__*/

/// <summary>
/// A grid of available glyphs for a DgnFont.
/// </summary>
internal sealed partial class GlyphGrid : ListBox
{
    #region Public

    #region Methods

    /// <summary>
    /// Create a GlyphGrid.
    /// </summary>
    /// <param name="windowHandle">A HWND that can be used with the GlyphRenderer.</param>
    unsafe public GlyphGrid(HWND__* windowHandle)
    {
        // NOTE: A windowHandle must be passed to the constructor since the resource dictionary must be created
        // on the main thread (to support TaskId pseudo-properties).

        m_windowHandle = windowHandle;
        // The shared dictionary is merged before any FindResource call below, so the item
        // container style and items panel template can be resolved from it.
        Resources.MergedDictionaries.Add(DgnTextEditorResourceDictionary.GetSharedInstance());

        // Set an item template to display the glyph.
        FrameworkElementFactory glyphImageElementFactory = new FrameworkElementFactory(typeof(GlyphImageControl));
        glyphImageElementFactory.SetValue(MarginProperty, new Thickness(0.0));
        // An empty Binding binds to the item itself, so each templated element receives the uint
        // glyph code from ItemsSource.
        glyphImageElementFactory.SetBinding(GlyphImageControl.GlyphCodeProperty, new Binding());
        // Font and renderer are bound to this grid's own properties, so changing GlyphFont or
        // GlyphRenderer updates every realized glyph cell at once.
        glyphImageElementFactory.SetBinding(GlyphImageControl.GlyphFontProperty, WpfBindingFactory.CreateToPropertyOfObject("GlyphFont", this));
        glyphImageElementFactory.SetBinding(GlyphImageControl.GlyphRendererProperty, WpfBindingFactory.CreateToPropertyOfObject("GlyphRenderer", this));

        // The template is keyed to uint because ItemsSource is always a List<uint> of glyph codes.
        DataTemplate itemTemplate = new DataTemplate(typeof(uint));
        itemTemplate.VisualTree = glyphImageElementFactory;

        // Use ListBox resources.
        ItemContainerStyle = (Style)FindResource("GlyphGridItemContainerStyle");
        ItemTemplate = itemTemplate;
        ItemsPanel = (ItemsPanelTemplate)FindResource("GlyphGridItemsPanelTemplate");

        // NOTE: The GlyphGridItemsPanel already limits the vertical scrollbar visibility.  There is nothing to scroll horizontally.
        ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
    }

    #endregion

    #region Properties

    /// <summary>
    /// The DgnFont to be previewed by the GlyphGrid.
    /// </summary>
    public DgnFontHolder GlyphFont
    {
        get { return (DgnFontHolder)GetValue(GlyphFontProperty); }
        set { SetValue(GlyphFontProperty, value); }
    }

    /// <summary>
    /// The handle to the native glyph renderer.
    /// </summary>
    public IntPtr GlyphRenderer
    {
        get { return (IntPtr)GetValue(GlyphRendererProperty); }
        set { SetValue(GlyphRendererProperty, value); }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Dependency Property for GlyphFont
    /// </summary>
    public static readonly DependencyProperty GlyphFontProperty =
        DependencyProperty.Register("GlyphFont", typeof(DgnFontHolder), typeof(GlyphGrid),
            new FrameworkPropertyMetadata(null, OnGlyphFontChanged));

    /// <summary>
    /// Dependency Property for GlyphRenderer
    /// </summary>
    public static readonly DependencyProperty GlyphRendererProperty =
        DependencyProperty.Register("GlyphRenderer", typeof(IntPtr), typeof(GlyphGrid),
            new FrameworkPropertyMetadata(IntPtr.Zero));

    #endregion

    #endregion

    #region Internal

    #region Fields

    /// <summary>
    /// A HWND that can be used with the GlyphRenderer.
    /// </summary>
    unsafe private HWND__* m_windowHandle;

    #endregion

    #region Methods

    #region Dependency Property callback

    /// <summary>
    /// Called when the value of the GlyphFontProperty is changed.
    /// </summary>
    /// <param name="sender">The dependency object on which the value changed.</param>
    /// <param name="args">Information about the changed property.</param>
    unsafe private static void OnGlyphFontChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        // A null new value leaves the previous ItemsSource in place; the grid is repopulated only
        // when a font is supplied.
        if ((null != sender) && (null != args.NewValue))
        {
            GlyphGrid selector = (GlyphGrid)sender;
            DgnFont* newFont = ((DgnFontHolder) args.NewValue).GetFont();

            List<uint> glyphCodes = new List<uint>();

            // An unknown font type asserts in debug builds and still assigns an empty list, so the
            // grid shows no glyphs rather than stale ones from the previous font.
            switch (DgnFontManager.dgnfont_getType(newFont))
            {
                case DgnFontType.Shx:        // fall through
                case DgnFontType.RSC:
                    selector.FillGlyphCodeListForNonTrueTypeFont(glyphCodes, newFont);
                    break;

                case DgnFontType.TrueType:
                    selector.FillGlyphCodeListForTrueTypeFont(glyphCodes, newFont);
                    break;

                default:
                    Debug.Assert(false, "Unknown DgnFontType.");
                    break;
            }

            // A fresh list is assigned each time instead of mutating the old one, so the
            // ItemsControl regenerates all containers for the new font.
            selector.ItemsSource = glyphCodes;
        }
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// Collect the glyph codes that will populate the GlyphGrid for a TrueType font: the Unicode
    /// code points in the font's range that the font has a glyph for.
    /// </summary>
    /// <param name="glyphCodes">The collection into which glyph codes will be accumulated.</param>
    /// <param name="newFont">The font for which glyphs are contained in the GlyphGrid.</param>
    unsafe private void FillGlyphCodeListForTrueTypeFont(List<UInt32> glyphCodes, DgnFont* newFont)
    {
        UInt32 codeMin = DgnFontManager.dgnfont_getIdMin(newFont);
        UInt32 codeMax = DgnFontManager.dgnfont_getIdMax(newFont);

        for (UInt32 code = codeMin; code <= codeMax && code >= codeMin; ++code)
            {
            if (DgnFontManager.dgnfont_hasGlyph(newFont, code))
                glyphCodes.Add(code);
            }

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Collect the glyph codes that will populate the GlyphGrid for a non-TrueType font.
    /// </summary>
    /// <param name="glyphCodes">The collection into which glyph codes will be accumulated.</param>
    /// <param name="newFont">The font for which glyphs are contained in the GlyphGrid.</param>
    unsafe private void FillGlyphCodeListForNonTrueTypeFont(List<UInt32> glyphCodes, DgnFont* newFont)
    {
        // The range is inclusive at both ends; if min exceeds max the loop runs zero times and the
        // list stays empty.
        UInt32 wIdMin = DgnFontManager.dgnfont_getIdMin(newFont);
        UInt32 wIdMax = DgnFontManager.dgnfont_getIdMax(newFont);

        for (UInt32 code = wIdMin; code <= wIdMax; ++code)
            {
            // Codes are truncated to 16 bits, so a range reaching past 0xFFFF would wrap, for
            // example 0x10041 becomes 0x0041.
            UInt16 glyphCode = (UInt16) code;
            if (DgnFontManager.dgnfont_hasGlyph(newFont, glyphCode))
                {
                glyphCodes.Add(glyphCode);
                }
            }

        // Keeps this instance reachable until the native font queries above have finished.
        GC.KeepAlive(this);
        }

    #endregion

    #endregion

    #endregion
}

/*__PUBLISH_SECTION_START__*/
}
/*__PUBLISH_SECTION_END__*/
