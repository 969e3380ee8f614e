/*
 * Builds in code one ResourceDictionary holding the editor's button and text box defaults, ruler
 * shape styles, item templates and glyph grid styles, and hands out a single lazily created
 * instance of it. Entries keyed by a Type apply implicitly to every Button or SelectOnFocusTextBox
 * in scope. Entries keyed by a string must be looked up by that exact key. The two static getters
 * give grid spacing values without touching the dictionary.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Bentley.UI.Controls.Wpf;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The styles and templates that the editor's dialogs and controls look up by key. Built in
    /// code, as the rest of the editor's WPF is; one instance is shared by all of them.
    /// </summary>
    internal sealed class DgnTextEditorResourceDictionary : ResourceDictionary
    {
        private const double DefaultCellMargin = 3.0;
        private const double DefaultSeparatorCellHeight = 8.0;

        /// <summary>
        /// Built on the first GetSharedInstance call and kept for the process, so every dialog that
        /// uses it shares the same Style and template objects.
        /// </summary>
        private static DgnTextEditorResourceDictionary s_sharedInstance;

        public static DgnTextEditorResourceDictionary GetSharedInstance ()
        {
            if (null == s_sharedInstance)
                s_sharedInstance = new DgnTextEditorResourceDictionary ();
            return s_sharedInstance;
        }

        public static Thickness GetDefaultGridCellMargin ()
        {
            // Returns a new Thickness of 3 on all four sides on each call. Thickness is a struct,
            // so callers can change their copy freely.
            return new Thickness (DefaultCellMargin);
        }

        public static double GetDefaultSeparatorCellHeight ()
        {
            return DefaultSeparatorCellHeight;
        }

        private DgnTextEditorResourceDictionary ()
        {
            // The same padding is also written into the Button style below, so changing this entry
            // does not change the style, and the reverse.
            Add ("buttonPadding", new Thickness (8.0, 2.0, 8.0, 2.0));

            var buttonStyle = new Style (typeof (Button));
            buttonStyle.Setters.Add (new Setter (Control.MinWidthProperty, 75.0));
            buttonStyle.Setters.Add (new Setter (Control.PaddingProperty, new Thickness (8.0, 2.0, 8.0, 2.0)));
            // Keyed by type, so this is the implicit style for every Button under this dictionary:
            // at least 75 wide and padded 8 left and right, 2 top and bottom.
            Add (typeof (Button), buttonStyle);

            var textBoxStyle = new Style (typeof (SelectOnFocusTextBox));
            textBoxStyle.Setters.Add (new Setter (FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            Add (typeof (SelectOnFocusTextBox), textBoxStyle);

            // The four ruler styles differ only in fill, and the two word-wrap styles share
            // DarkGray.
            Add ("EditorRulerIndentShapeStyle", ShapeStyle (Brushes.White));
            Add ("EditorRulerTabShapeStyle", ShapeStyle (Brushes.Black));
            Add ("EditorRulerHorizontalWWShapeStyle", ShapeStyle (Brushes.DarkGray));
            Add ("EditorRulerVerticalWWShapeStyle", ShapeStyle (Brushes.DarkGray));

            var tabStopText = new FrameworkElementFactory (typeof (System.Windows.Controls.TextBlock));
            // An empty Binding binds to the data item itself, so each double in a tab-stop list
            // shows as its default text.
            tabStopText.SetBinding (System.Windows.Controls.TextBlock.TextProperty, new Binding ());
            Add ("TabStopDoubleTemplate", new DataTemplate (typeof (double)) { VisualTree = tabStopText });

            var snippetText = new FrameworkElementFactory (typeof (System.Windows.Controls.TextBlock));
            // Shows a snippet by its Label property; DisplayLabel returns the same value, so
            // either would display the same text.
            snippetText.SetBinding (System.Windows.Controls.TextBlock.TextProperty, new Binding ("Label"));
            Add ("DgnTextSnippetTemplate", new DataTemplate (typeof (DgnTextSnippetHolder)) { VisualTree = snippetText });

            var glyphItemStyle = new Style (typeof (ListBoxItem));
            glyphItemStyle.Setters.Add (new Setter (Control.PaddingProperty, new Thickness (0.0)));
            glyphItemStyle.Setters.Add (new Setter (Control.BorderThicknessProperty, new Thickness (1.0)));
            glyphItemStyle.Setters.Add (new Setter (Control.BorderBrushProperty, SystemColors.ControlDarkBrush));
            Add ("GlyphGridItemContainerStyle", glyphItemStyle);

            // Lists that use this template lay out their items in a GlyphGridItemsPanel instead of
            // the default panel.
            Add ("GlyphGridItemsPanelTemplate", new ItemsPanelTemplate (new FrameworkElementFactory (typeof (GlyphGridItemsPanel))));
        }

        private static Style ShapeStyle (Brush fill)
        {
            var style = new Style (typeof (Shape));
            style.Setters.Add (new Setter (Shape.FillProperty, fill));
            style.Setters.Add (new Setter (Shape.StrokeProperty, Brushes.Black));
            style.Setters.Add (new Setter (Shape.StrokeThicknessProperty, 1.0));
            return style;
        }
    }
}
