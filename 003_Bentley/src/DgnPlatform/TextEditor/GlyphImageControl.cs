/*
 * A WPF element that draws one glyph as an image. Any change to its code, font or renderer
 * properties triggers a redraw. Layout always asks for a fixed square. OnRender has the native
 * renderer draw the code in the font as a bitmap, wraps that bitmap for WPF, and then frees the
 * native bitmap. It draws nothing without both a font and a renderer, or when the renderer returns
 * no bitmap.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// One cell of the glyph grid: the glyph of a code in a font, drawn by the native glyph
    /// renderer at the cell's size.
    /// </summary>
    internal sealed class GlyphImageControl : FrameworkElement
    {
        public static readonly DependencyProperty GlyphCodeProperty =
            DependencyProperty.Register ("GlyphCode", typeof (UInt32), typeof (GlyphImageControl), new FrameworkPropertyMetadata ((UInt32) 0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty GlyphFontProperty =
            DependencyProperty.Register ("GlyphFont", typeof (DgnFontHolder), typeof (GlyphImageControl), new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Handle of the native glyph renderer; zero leaves the cell blank. The control reads it
        /// but never releases it.
        /// </summary>
        public static readonly DependencyProperty GlyphRendererProperty =
            DependencyProperty.Register ("GlyphRenderer", typeof (IntPtr), typeof (GlyphImageControl), new FrameworkPropertyMetadata (IntPtr.Zero, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Serves as both the requested layout size and the pixel size passed to the renderer, so
        /// 24 gives a 24 by 24 cell whatever space the parent offers.
        /// </summary>
        private const double CellSize = 24.0;

        public UInt32 GlyphCode
        {
            get { return (UInt32) GetValue (GlyphCodeProperty); }
            set { SetValue (GlyphCodeProperty, value); }
        }

        public DgnFontHolder GlyphFont
        {
            get { return (DgnFontHolder) GetValue (GlyphFontProperty); }
            set { SetValue (GlyphFontProperty, value); }
        }

        public IntPtr GlyphRenderer
        {
            get { return (IntPtr) GetValue (GlyphRendererProperty); }
            set { SetValue (GlyphRendererProperty, value); }
        }

        protected override Size MeasureOverride (Size availableSize)
        {
            return new Size (CellSize, CellSize);
        }

        protected override unsafe void OnRender (DrawingContext drawingContext)
        {
            DgnFontHolder font = GlyphFont;
            if (null == font || IntPtr.Zero == GlyphRenderer)
                return;
            IntPtr bitmap = DgnFontManager.glyphViewport_renderGlyph (GlyphRenderer, font.GetFont (), GlyphCode, (int) CellSize);
            if (IntPtr.Zero == bitmap)
                return;
            try
            {
                BitmapSource image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap (bitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions ());
                // Drawn into the arranged size, so a cell arranged larger than 24 stretches the
                // bitmap.
                drawingContext.DrawImage (image, new Rect (0.0, 0.0, ActualWidth, ActualHeight));
            }
            finally
            {
                // Runs in finally, so the native bitmap is released even if conversion or drawing
                // throws.
                Module1.DeleteObject (bitmap);
            }
        }
    }
}
