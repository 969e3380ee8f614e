using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Defines a UI control that allows the user to pick an RGB color value.
    /// </summary>
    public partial class BasicRgbPicker : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicRgbPicker"/> class.
        /// </summary>
        public BasicRgbPicker ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Handles the <see cref="E:ColorSelected" /> event of the child color controls (e.g. color block or color
        /// grid).
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="args">
        /// The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void OnChildColorSelected (object sender, RoutedEventArgs args)
        {
            // Copies the RGB part of the representation that a child control has already written
            // back, so a selection made in the grid or the block becomes the public color. Setting
            // it starts the round trip through OnSelectedColorChanged below.
            SelectedColor = SelectedColorRep.Rgb;
        }

        #endregion // Constructors

        #region Fields

        /// <summary>
        /// Identifies the <see cref="SelectedColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register ("SelectedColor", typeof (Color), typeof (BasicRgbPicker),
            new PropertyMetadata (OnSelectedColorChanged));

        /// <summary>
        /// Identifies the <see cref="SelectedColorRep"/> dependency property.
        /// </summary>
        internal static readonly DependencyProperty SelectedColorRepProperty =
            DependencyProperty.Register ("SelectedColorRep", typeof (ColorRep), typeof (BasicRgbPicker));

        /// <summary>
        /// Identifies the <see cref="ContrastColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ContrastColorProperty =
            DependencyProperty.Register ("ContrastColor", typeof (Color), typeof (BasicRgbPicker));

        /// <summary>
        /// Identifies the <see cref="ColorSelected"/> routed event.
        /// </summary>
        public static readonly RoutedEvent ColorSelectedEvent = EventManager.RegisterRoutedEvent (
            "ColorSelected", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (BasicRgbPicker));

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Gets or sets the selected color.
        /// </summary>
        public Color SelectedColor
        {
            get { return (Color) GetValue (SelectedColorProperty); }
            set { SetValue (SelectedColorProperty, value); }
        }

        /// <summary>
        /// Called when the value of <see cref="SelectedColor"/> changes.
        /// </summary>
        /// <param name="sender">
        /// The source of the value changed event.
        /// </param>
        /// <param name="args">
        /// The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        static void OnSelectedColorChanged (object sender, DependencyPropertyChangedEventArgs args)
        {
            // The change callback is static and is registered on this type, so the sender is the
            // picker whose property changed.
            BasicRgbPicker @this = (BasicRgbPicker) sender;

            // Every change to SelectedColor rebuilds the representation from RGB. So a change made
            // here replaces whatever hue a child control had set. For a gray or black color the
            // hue comes back as 0.
            @this.SelectedColorRep = ColorRep.FromRgb ((Color) args.NewValue);
        }

        /// <summary>
        /// Gets or sets the selected color representation.
        /// </summary>
        internal ColorRep SelectedColorRep
        {
            get { return (ColorRep) GetValue (SelectedColorRepProperty); }
            set { SetValue (SelectedColorRepProperty, value); }
        }

        /// <summary>
        /// Gets or sets the contrast color.
        /// </summary>
        public Color ContrastColor
        {
            get { return (Color) GetValue (ContrastColorProperty); }
            set { SetValue (ContrastColorProperty, value); }
        }

        #endregion // Properties

        #region Events

        /// <summary>
        /// Occurs when a color is selected.
        /// </summary>
        public event RoutedEventHandler ColorSelected
        {
            // Handlers go through the routed event system rather than a delegate field. That lets
            // the ColorSelected events raised by child controls under
            // BasicRgbPicker.ColorSelectedEvent bubble up to listeners on this picker.
            add { AddHandler (ColorSelectedEvent, value); }
            remove { RemoveHandler (ColorSelectedEvent, value); }
        }

        #endregion // Events
    }
}
