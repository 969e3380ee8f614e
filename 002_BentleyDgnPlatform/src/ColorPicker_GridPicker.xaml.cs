using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Defines a UI control that allows the user to pick an color from a grid of colors.
    /// </summary>
    public partial class ColorPicker_GridPicker : UserControl
    {
        #region Static object members

        /// <summary>
        /// Identifies the button fill color attached dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonFillColorProperty =
            DependencyProperty.RegisterAttached ("ButtonFillColor", typeof (Color), typeof (ColorPicker_GridPicker));

        /// <summary>
        /// Given a <see cref="DependencyObject"/>, returns the value of the fill color.
        /// </summary>
        /// <param name="obj">
        /// The object whose value is to be queried.
        /// </param>
        /// <returns>
        /// A <see cref="Color"/> value.
        /// </returns>
        public static Color GetButtonFillColor (DependencyObject obj)
        {
            // This getter is used to read the color off any clicked swatch. A swatch that never
            // set this property returns the default Color, which is transparent black.
            return ((Color) (obj.GetValue (ButtonFillColorProperty)));
        }

        /// <summary>
        /// Sets the fill color of a <see cref="DependencyObject"/>,.
        /// </summary>
        /// <param name="obj">
        /// The object whose fill color property is set.
        /// </param>
        /// <param name="value">
        /// The new value of the fill color.
        /// </param>
        public static void SetButtonFillColor (DependencyObject obj, Color value)
        {
            obj.SetValue (ButtonFillColorProperty, value);
        }

        #endregion // Static object operations

        #region Fields

        /// <summary>
        /// Identifies the <see cref="SelectedColorRep"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedColorRepProperty =
            DependencyProperty.Register ("SelectedColorRep", typeof (ColorRep), typeof (ColorPicker_GridPicker),
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Gets or sets the selected color representation.
        /// </summary>
        public ColorRep SelectedColorRep
        {
            get { return (ColorRep) GetValue (SelectedColorRepProperty); }
            set { SetValue (SelectedColorRepProperty, value); }
        }

        #endregion // Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPicker_GridPicker"/> class.
        /// </summary>
        public ColorPicker_GridPicker ()
        {
            InitializeComponent ();
        }

        #endregion // Constructors

        #region Operations

        /// <summary>
        /// Handles the Click event of the swatch control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="args">
        /// The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void OnSwatchClick (object sender, RoutedEventArgs args)
        {
            // The sender must be the DependencyObject that carries ButtonFillColor. The
            // representation is set before the event is raised, so handlers already see the new
            // color.
            SelectedColorRep = ColorRep.FromRgb (GetButtonFillColor ((DependencyObject) sender));

            // The event is raised under the parent picker's routed event ID so that it bubbles to
            // the parent's handler.
            RaiseEvent (new RoutedEventArgs (BasicRgbPicker.ColorSelectedEvent, this));
        }

        #endregion // Operations
    }
}
