/*
 * Holds two one-way XAML value converters and the code-behind of a color picker whose single
 * two-way SelectedColorRep property is edited in four ways: dragging on a hue wheel, dragging on a
 * saturation/value block, dragging sideways over a red, green or blue label, and typing into a
 * per-channel text editor. Every edit builds a new ColorRep from the current one with only the
 * touched component replaced. Each change of that property runs OnSelectedColorChanged, which
 * closes any open text edit. Drags follow a press-and-capture, move-while-captured, release
 * pattern, and the three channel drags share one last-mouse-position field that is cleared on
 * release. Return or focus loss commits a typed channel value, Escape drops it, and Tab commits
 * and moves red to green to blue, then lets normal tab navigation leave blue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.Runtime.InteropServices;

namespace Bentley.DgnPlatform
    {
    /// <summary>
    /// Converts an icon name to ImageSource that can be applied to an Image control.
    /// </summary>
    class IconToImageSourceConverter : IValueConverter
        {
        /// <summary>
        /// Width and height in pixels of the requested icon; it stays 0 until IconDim is set, and
        /// Convert both requests and crops a square of this size.
        /// </summary>
        private int m_iconDim;
        /// <summary>
        /// Native export that builds an icon from a named DgnView resource at the given size and
        /// returns its handle, which Convert wraps into a WPF bitmap.
        /// </summary>
        [DllImport("DgnView2.dll", EntryPoint = "dgnView_createIconFromDgnViewRsc", CharSet = CharSet.Ansi)]
        static extern IntPtr CreateIconFromDgnViewRsc (string iconName, int width, int height);

        public int IconDim
            {
            get { return m_iconDim;}
            set { m_iconDim = value; }
            }

        /// <summary>
        /// The bound value is ignored; the icon name comes from the converter parameter, which must
        /// be a string or the cast throws. Example: with IconDim 16 the native call yields a 16x16
        /// icon and the rectangle 0,0,16,16 is copied into the BitmapSource.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(CreateIconFromDgnViewRsc((string) parameter, IconDim, IconDim), new System.Windows.Int32Rect(0, 0, IconDim, IconDim), BitmapSizeOptions.FromEmptyOptions());
            }

        /// <summary>
        /// An image cannot be turned back into a name, so this converter only works in one-way
        /// bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
            throw new NotSupportedException();
            }
        }

    /// <summary>
    /// Converts a value to EqualsValue or NotEqualsValue based on whether it equals the value supplied as a converter parameter. The parameter will be run through the TypeConverter for the type of the value if their types do not already match.
    /// </summary>
    class ValueIfEqualsConverter : IValueConverter
        {
        /// <summary>
        /// Returned when the bound value matches the parameter, including when both are null.
        /// </summary>
        public object EqualsValue { get; set; }
        public object NotEqualsValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
            // Special null-ref case where the value or the param is null
            if (null == value)
                return parameter == null ? EqualsValue : NotEqualsValue;
            // A non-null value never matches a null parameter.
            if (null == parameter)
                return NotEqualsValue;

            // Normal Case where we don't need to do any conversions
            if (parameter.GetType().Equals(value.GetType()))
                return value.Equals(parameter) ? EqualsValue : NotEqualsValue;

            // Find the converter for the type of the value and test if the parameter can be converted into its type
            System.ComponentModel.TypeConverter typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(value.GetType());
            // Parameters written in XAML arrive as strings, so when the types differ the value
            // type's TypeConverter parses the parameter first. Example: an int value 3 with
            // parameter "3" is compared as 3 == 3 and yields EqualsValue.
            if (null != typeConverter && typeConverter.CanConvertFrom(parameter.GetType()))
                return value.Equals(typeConverter.ConvertFrom(parameter)) ? EqualsValue : NotEqualsValue;

            // Unable to convert the supplied parameter to the type of the value
            return NotEqualsValue;
            }

        /// <summary>
        /// Many inputs map to the same two outputs, so there is no single value to return.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
            throw new NotSupportedException();
            }
        }

    public partial class ColorPicker_SlidersPicker : UserControl
        {
        /// <summary>
        /// Horizontal drag anchor shared by the red, green and blue label drags; null means no move
        /// has been seen since capture.
        /// </summary>
        Nullable<Point> m_dragValueLastMousePos;

        /// <summary>
        /// Registered to bind two-way by default, so a plain binding in XAML writes picked colors
        /// back to its source; the change callback runs whenever the stored value changes,
        /// whichever handler set it.
        /// </summary>
        public static readonly DependencyProperty SelectedColorRepProperty = DependencyProperty.Register("SelectedColorRep", typeof(ColorRep), typeof(ColorPicker_SlidersPicker), new FrameworkPropertyMetadata(OnSelectedColorChanged) { BindsTwoWayByDefault = true });
        public ColorRep SelectedColorRep { get { return (ColorRep) GetValue(SelectedColorRepProperty); } set { SetValue(SelectedColorRepProperty, value); } }

        /// <summary>
        /// Every color change, from a drag, a commit or an outside binding, closes text editing on
        /// all three channels; code that wants an editor to stay open, as the Tab handlers do, must
        /// set its flag after the color assignment.
        /// </summary>
        static void OnSelectedColorChanged(object sender, DependencyPropertyChangedEventArgs args)
            {
            ColorPicker_SlidersPicker colorPicker = (ColorPicker_SlidersPicker)sender;
            colorPicker.IsEditingBlue = colorPicker.IsEditingGreen = colorPicker.IsEditingRed = false;
            }

        /// <summary>Identifies the <see cref="ContrastColor"/> dependency property.</summary>
        public static readonly DependencyProperty ContrastColorProperty = DependencyProperty.Register("ContrastColor", typeof(Color), typeof(ColorPicker_SlidersPicker), new PropertyMetadata(Colors.Black));
        public Color ContrastColor { get { return (Color) GetValue(ContrastColorProperty); } set { SetValue(ContrastColorProperty, value); } }

        public ColorPicker_SlidersPicker()
            {
            InitializeComponent();
            }

        void OnColorWheelMouseDown(object sender, MouseButtonEventArgs args)
            {
            // Marked handled before the button check, so right or middle presses on the wheel also
            // stop routing to parent elements.
            args.Handled = true;
            if (args.ChangedButton != MouseButton.Left) return;
            ((UIElement)sender).CaptureMouse();
            // Capture is taken first because the move handler ignores uncaptured input; calling it
            // here applies the clicked point at once, without waiting for motion.
            OnColorWheelMouseMove(sender, args);
            }

        void OnColorWheelMouseUp(object sender, MouseButtonEventArgs args)
            {
            if (args.ChangedButton != MouseButton.Left) return;
            ((UIElement)sender).ReleaseMouseCapture();
            }

        void OnColorWheelMouseMove(object sender, MouseEventArgs args)
            {
            Shape wheel = (Shape) sender;
            // Only a drag that began with a left press on this wheel changes the hue; plain
            // hovering does nothing.
            if (!wheel.IsMouseCaptured) return;

            Point mousePos = args.GetPosition(wheel);

            // convert the x,y position of the mouse over the control into a hue
            double hue = Math.Atan2(mousePos.Y - wheel.Height / 2.0, mousePos.X - wheel.Width / 2.0);
            // Atan2 of the offset from the wheel centre lies in -π..π; adding π and converting to
            // degrees maps it to 0..360.
            hue += Math.PI;
            hue *= 180.0 / Math.PI;

            // Example: a point straight right of centre gives atan2 0, so hue 180; a point
            // straight above (negative Y in screen coordinates) gives -π/2, so hue 90. Saturation
            // and value are kept from the current color.
            SelectedColorRep = ColorRep.FromHsv(hue, SelectedColorRep.Saturation, SelectedColorRep.Value);
            }

        void OnColorBlockMouseDown(object sender, MouseButtonEventArgs args)
            {
            // Handled before the button check, as on the wheel, so no press on the block reaches
            // parent elements.
            args.Handled = true;
            if (args.ChangedButton != MouseButton.Left) return;
            ((UIElement)sender).CaptureMouse();
            OnColorBlockMouseMove(sender, args);
            }

        void OnColorBlockMouseUp(object sender, MouseButtonEventArgs args)
            {
            if (args.ChangedButton != MouseButton.Left) return;
            ((UIElement)sender).ReleaseMouseCapture();
            }

        void OnColorBlockMouseMove(object sender, MouseEventArgs args)
            {
            Shape block = (Shape) sender;
            // Ignores moves unless a left press on this block took capture.
            if (!block.IsMouseCaptured) return;

            Point mousePos = args.GetPosition(block);

            // convert the x,y position of the mouse over the control into a saturation and value
            double saturation = MathUtilities.Clamp(mousePos.X / block.Width, 0, 1);
            // Clamping keeps both results in 0..1 while the captured mouse is outside the block.
            double value = MathUtilities.Clamp(mousePos.Y / block.Height, 0, 1);
            // Y is inverted so the top edge is full value and the bottom edge is zero. Example: on
            // a 200x100 block, a point at (50, 25) gives saturation 0.25 and value 0.75.
            value = 1.0f - value;

            // Hue is kept, so dragging here never rotates the color around the wheel.
            SelectedColorRep = ColorRep.FromHsv(SelectedColorRep.Hue, saturation, value);
            }

        /// <summary>Identifies the <see cref="IsEditingRed"/> dependency property.</summary>
        public static readonly DependencyProperty IsEditingRedProperty = DependencyProperty.Register("IsEditingRed", typeof(bool), typeof(ColorPicker_SlidersPicker));
        public bool IsEditingRed { get { return (bool) GetValue(IsEditingRedProperty); } set { SetValue(IsEditingRedProperty, value); } }

        void OnRedValueMouseUp(object sender, MouseButtonEventArgs args)
            {
            if (args.ChangedButton != MouseButton.Left) return;
            // Opening one channel editor closes the other two by a click.
            IsEditingGreen = IsEditingBlue = false;
            IsEditingRed = true;
            // Focus plus SelectAll lets typed digits replace the shown number.
            m_redValueEditor.Focus();
            m_redValueEditor.SelectAll();
            }

        void OnRedDragValueMouseDown(object sender, MouseButtonEventArgs args)
            {
            // The label only takes capture here; the value changes in the move handler.
            args.Handled = true;
            if (args.ChangedButton != MouseButton.Left) return;
            UIElement label = (UIElement)sender;
            label.CaptureMouse();
            }

        void OnRedDragValueMouseUp(object sender, MouseButtonEventArgs args)
            {
            if (args.ChangedButton != MouseButton.Left) return;
            UIElement label = (UIElement)sender;
            label.ReleaseMouseCapture();
            // Clearing the anchor makes the next drag's first move record a position instead of
            // jumping by the distance moved between drags.
            m_dragValueLastMousePos = null;
            }

        void OnRedDragValueMouseMove(object sender, MouseEventArgs args)
            {
            UIElement label = (UIElement)sender;
            if (!label.IsMouseCaptured) return;

            Point mousePos = args.GetPosition(label);
            // The first move after capture only records the anchor, since there is no earlier
            // position to measure from.
            if (!m_dragValueLastMousePos.HasValue)
                {
                m_dragValueLastMousePos = mousePos;
                return;
                }

            // Each move adds the horizontal pixel delta since the previous move to the channel,
            // clamped to 0..255 before the byte cast. Example: red 250 and a move from X 10 to X
            // 25 gives 265, which becomes 255; the cast also drops any fractional part of a
            // sub-pixel delta.
            double red = MathUtilities.Clamp(SelectedColorRep.Rgb.R + (mousePos.X - m_dragValueLastMousePos.Value.X), 0, 255);
            // The anchor advances on every move, so each move adds only its own delta rather than
            // the distance from the press point.
            m_dragValueLastMousePos = mousePos;
            SelectedColorRep = ColorRep.FromRgb(Color.FromRgb((byte) red, SelectedColorRep.Rgb.G, SelectedColorRep.Rgb.B));
            }

        void AcceptRedValue()
            {
            byte value = 0;
            // Text that is not a whole number from 0 to 255, such as "300" or "abc", fails
            // TryParse and leaves the color untouched; the editor still closes.
            if (byte.TryParse(m_redValueEditor.Text, out value))
                {
                if (value >= 0 && value <= 255)
                    SelectedColorRep = ColorRep.FromRgb(Color.FromRgb(value, SelectedColorRep.Rgb.G, SelectedColorRep.Rgb.B));
                }
            // Closes the editor in every case, including a failed parse where no color was
            // assigned and the change callback did not run.
            IsEditingRed = false;
            }

        /// <summary>
        /// Clicking elsewhere commits the typed value rather than discarding it.
        /// </summary>
        void OnRedValueEditorLostFocus(object sender, RoutedEventArgs args)
            {
            AcceptRedValue();
            }

        void OnRedValueEditorKeyDown(object sender, KeyEventArgs args)
            {
            // Assumes the key is consumed; only unrecognised keys, such as digits, go back to the
            // text box.
            args.Handled = true;
            switch (args.Key)
                {
                case Key.Return:
                    AcceptRedValue();
                    break;
                case Key.Tab:
                    AcceptRedValue();

                    // Set after AcceptRedValue because the color assignment there clears every
                    // edit flag; set earlier, green would be closed again at once.
                    IsEditingGreen = true;
                    m_greenValueEditor.Focus();
                    m_greenValueEditor.SelectAll();
                    break;
                case Key.Escape:
                    // Escape closes the editor without parsing, so the color stays as it was.
                    IsEditingRed = false;
                    break;
                default:
                    args.Handled = false;
                    break;
                }
            }

        /// <summary>Identifies the <see cref="IsEditingGreen"/> dependency property.</summary>
        public static readonly DependencyProperty IsEditingGreenProperty = DependencyProperty.Register("IsEditingGreen", typeof(bool), typeof(ColorPicker_SlidersPicker));
        public bool IsEditingGreen { get { return (bool) GetValue(IsEditingGreenProperty); } set { SetValue(IsEditingGreenProperty, value); } }

        void OnGreenValueMouseUp(object sender, MouseButtonEventArgs args)
            {
            if (args.ChangedButton != MouseButton.Left) return;
            // Same pattern as the red label: the click opens only the green editor.
            IsEditingRed = IsEditingBlue = false;
            IsEditingGreen = true;
            m_greenValueEditor.Focus();
            m_greenValueEditor.SelectAll();
            }

        void OnGreenDragValueMouseDown(object sender, MouseButtonEventArgs args)
            {
            args.Handled = true;
            if (args.ChangedButton != MouseButton.Left) return;
            UIElement label = (UIElement)sender;
            label.CaptureMouse();
            }

        void OnGreenDragValueMouseUp(object sender, MouseButtonEventArgs args)
            {
            if (args.ChangedButton != MouseButton.Left) return;
            UIElement label = (UIElement)sender;
            label.ReleaseMouseCapture();
            // Resets the shared anchor, as the red drag does, so a later drag on any channel
            // starts fresh.
            m_dragValueLastMousePos = null;
            }

        void OnGreenDragValueMouseMove(object sender, MouseEventArgs args)
            {
            UIElement label = (UIElement)sender;
            if (!label.IsMouseCaptured) return;

            Point mousePos = args.GetPosition(label);
            if (!m_dragValueLastMousePos.HasValue)
                {
                m_dragValueLastMousePos = mousePos;
                return;
                }

            // Same delta rule as red: green 10 dragged 20 pixels left gives -10, clamped to 0.
            double green = MathUtilities.Clamp(SelectedColorRep.Rgb.G + (mousePos.X - m_dragValueLastMousePos.Value.X), 0, 255);
            m_dragValueLastMousePos = mousePos;
            SelectedColorRep = ColorRep.FromRgb(Color.FromRgb(SelectedColorRep.Rgb.R, (byte) green, SelectedColorRep.Rgb.B));
            }

        void AcceptGreenValue()
            {
            byte value = 0;
            if (byte.TryParse(m_greenValueEditor.Text, out value))
                {
                if (value >= 0 && value <= 255)
                    SelectedColorRep = ColorRep.FromRgb(Color.FromRgb(SelectedColorRep.Rgb.R, value, SelectedColorRep.Rgb.B));
                }
            // Closes the editor even when the text did not parse.
            IsEditingGreen = false;
            }

        void OnGreenValueEditorLostFocus(object sender, RoutedEventArgs args)
            {
            AcceptGreenValue();
            }

        void OnGreenValueEditorKeyDown(object sender, KeyEventArgs args)
            {
            args.Handled = true;
            switch (args.Key)
                {
                case Key.Return:
                    AcceptGreenValue();
                    break;
                case Key.Tab:
                    AcceptGreenValue();

                    // Set after AcceptGreenValue for the same reason as the red Tab case: the
                    // commit clears all edit flags.
                    IsEditingBlue = true;
                    m_blueValueEditor.Focus();
                    m_blueValueEditor.SelectAll();
                    break;
                case Key.Escape:
                    IsEditingGreen = false;
                    break;
                default:
                    args.Handled = false;
                    break;
                }
            }

        /// <summary>Identifies the <see cref="IsEditingBlue"/> dependency property.</summary>
        public static readonly DependencyProperty IsEditingBlueProperty = DependencyProperty.Register("IsEditingBlue", typeof(bool), typeof(ColorPicker_SlidersPicker));
        public bool IsEditingBlue { get { return (bool) GetValue(IsEditingBlueProperty); } set { SetValue(IsEditingBlueProperty, value); } }

        void OnBlueValueMouseUp(object sender, MouseButtonEventArgs args)
            {
            if (args.ChangedButton != MouseButton.Left) return;
            // The click opens only the blue editor.
            IsEditingRed = IsEditingGreen = false;
            IsEditingBlue = true;
            m_blueValueEditor.Focus();
            m_blueValueEditor.SelectAll();
            }

        void OnBlueDragValueMouseDown(object sender, MouseButtonEventArgs args)
            {
            args.Handled = true;
            if (args.ChangedButton != MouseButton.Left) return;
            UIElement label = (UIElement)sender;
            label.CaptureMouse();
            }

        void OnBlueDragValueMouseUp(object sender, MouseButtonEventArgs args)
            {
            if (args.ChangedButton != MouseButton.Left) return;
            UIElement label = (UIElement)sender;
            label.ReleaseMouseCapture();
            // Resets the shared anchor for the next channel drag.
            m_dragValueLastMousePos = null;
            }

        void OnBlueDragValueMouseMove(object sender, MouseEventArgs args)
            {
            UIElement label = (UIElement)sender;
            if (!label.IsMouseCaptured) return;

            Point mousePos = args.GetPosition(label);
            if (!m_dragValueLastMousePos.HasValue)
                {
                m_dragValueLastMousePos = mousePos;
                return;
                }

            // Same delta rule as red and green, applied to blue.
            double blue = MathUtilities.Clamp(SelectedColorRep.Rgb.B + (mousePos.X - m_dragValueLastMousePos.Value.X), 0, 255);
            m_dragValueLastMousePos = mousePos;
            SelectedColorRep = ColorRep.FromRgb(Color.FromRgb(SelectedColorRep.Rgb.R, SelectedColorRep.Rgb.G, (byte) blue));
            }

        void AcceptBlueValue()
            {
            byte value = 0;
            if (byte.TryParse(m_blueValueEditor.Text, out value))
                {
                if (value >= 0 && value <= 255)
                    SelectedColorRep = ColorRep.FromRgb(Color.FromRgb(SelectedColorRep.Rgb.R, SelectedColorRep.Rgb.G, value));
                }
            // Closes the editor even when the text did not parse.
            IsEditingBlue = false;
            }

        void OnBlueValueEditorLostFocus(object sender, RoutedEventArgs args)
            {
            AcceptBlueValue();
            }

        void OnBlueValueEditorKeyDown(object sender, KeyEventArgs args)
            {
            args.Handled = true;
            switch (args.Key)
                {
                case Key.Return:
                    AcceptBlueValue();
                    break;
                case Key.Tab:
                    AcceptBlueValue();
                    // Unlike red and green, blue has no next editor; un-handling the key lets the
                    // normal Tab focus move proceed after the commit.
                    args.Handled = false;
                    break;
                case Key.Escape:
                    // Escape closes the editor without parsing.
                    IsEditingBlue = false;
                    break;
                default:
                    args.Handled = false;
                    break;
                }
            }

        void OnOkClick(object sender, RoutedEventArgs args)
            {
            // Raises the ColorSelectedEvent defined on BasicRgbPicker with this control as source,
            // so listeners registered for that routed event along its route are notified; the args
            // carry no color, so listeners read SelectedColorRep.
            RaiseEvent(new RoutedEventArgs(BasicRgbPicker.ColorSelectedEvent, this));
            }
        }
    }
