// Stands in for the CAD platform's WPF UI framework (Bentley.UI, .Attributes, .Controls.Wpf, .Vendor.Wpf) as the
// text-editor/view UI (003) uses it: the members it calls, doing plain WPF work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Bentley.UI.Attributes
{
    [Flags]
    public enum DialogInformationStatus
    {
        None                    = 0,
        OutsideOfTransactionOK  = 1,
        OfflineReferenceOK      = 2,
        Reviewed                = 8,
    }

    /// <summary>Describes a dialog: its key-ins, English title and source.</summary>
    [AttributeUsage (AttributeTargets.Class, Inherited = false)]
    public sealed class DialogInformationAttribute : Attribute
    {
        public string OpenKeyin { get; set; }
        public string CloseKeyin { get; set; }
        public string EnglishTitle { get; set; }
        public string FeatureTrackingId { get; set; }
        public string SourceFile { get; set; }
        public DialogInformationStatus Status { get; set; }
    }

    /// <summary>Records that a dialog was opened, under its feature-tracking id (or its title), in the trace.</summary>
    public static class DialogInformation
    {
        public static void FeatureTrackOpen (object dialog)
        {
            if (null == dialog)
                return;
            var info = (DialogInformationAttribute) Attribute.GetCustomAttribute (dialog.GetType (), typeof (DialogInformationAttribute));
            System.Diagnostics.Trace.WriteLine ("Dialog opened: " + (info?.FeatureTrackingId ?? info?.EnglishTitle ?? dialog.GetType ().Name));
        }
    }
}

namespace Bentley.UI
{
    /// <summary>A framework element that shows exactly one child element.</summary>
    public class SingleChildFrameworkElement : FrameworkElement
    {
        private UIElement m_child;

        public UIElement Child
        {
            get { return m_child; }
            set
            {
                if (m_child == value)
                    return;
                if (null != m_child)
                {
                    RemoveVisualChild (m_child);
                    RemoveLogicalChild (m_child);
                }
                m_child = value;
                if (null != m_child)
                {
                    AddLogicalChild (m_child);
                    AddVisualChild (m_child);
                }
                InvalidateMeasure ();
            }
        }

        protected override int VisualChildrenCount { get { return null == m_child ? 0 : 1; } }

        protected override Visual GetVisualChild (int index)
        {
            if (null == m_child || 0 != index)
                throw new ArgumentOutOfRangeException ("index");
            return m_child;
        }

        protected override Size MeasureOverride (Size availableSize)
        {
            if (null == m_child)
                return new Size ();
            m_child.Measure (availableSize);
            return m_child.DesiredSize;
        }

        protected override Size ArrangeOverride (Size finalSize)
        {
            m_child?.Arrange (new Rect (finalSize));
            return finalSize;
        }
    }
}

namespace Bentley.UI.Controls.Wpf
{
    /// <summary>A text box that selects all its text when it gets the keyboard focus.</summary>
    public class SelectOnFocusTextBox : TextBox
    {
        protected override void OnGotKeyboardFocus (System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus (e);
            SelectAll ();
        }
    }

    /// <summary>A toggle button that shows an image and keeps its state as a value.</summary>
    public class IconToggle : ToggleButton
    {
        public static readonly DependencyProperty ToggleStateProperty =
            DependencyProperty.Register ("ToggleState", typeof (bool), typeof (IconToggle),
                new FrameworkPropertyMetadata (false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnToggleStateChanged));

        public static readonly DependencyProperty ButtonImageProperty =
            DependencyProperty.Register ("ButtonImage", typeof (ImageSource), typeof (IconToggle), new PropertyMetadata (null, OnButtonImageChanged));

        public bool ToggleState
        {
            get { return (bool) GetValue (ToggleStateProperty); }
            set { SetValue (ToggleStateProperty, value); }
        }

        public ImageSource ButtonImage
        {
            get { return (ImageSource) GetValue (ButtonImageProperty); }
            set { SetValue (ButtonImageProperty, value); }
        }

        /// <summary>Whether a click flips ToggleState.</summary>
        public bool AutoToggle { get; set; } = true;

        /// <summary>
        /// ToggleButton's own OnToggle flips IsChecked. This override does not call it, so
        /// IsChecked follows ToggleState only through OnToggleStateChanged, and with AutoToggle
        /// false a click changes neither.
        /// </summary>
        protected override void OnToggle ()
        {
            if (AutoToggle)
                ToggleState = !ToggleState;
        }

        private static void OnToggleStateChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IconToggle) d).IsChecked = (bool) e.NewValue;
        }

        private static void OnButtonImageChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IconToggle) d).Content = null == e.NewValue ? null : new Image { Source = (ImageSource) e.NewValue };
        }
    }

    /// <summary>A grid that places children by column and row as they are added.</summary>
    public class BGrid : Grid
    {
        public void AddChild (UIElement child, int column, int row)
        {
            AddChild (child, column, row, 1, 1);
        }

        public void AddChild (UIElement child, int column, int row, int columnSpan, int rowSpan)
        {
            SetRow (child, row);
            SetColumn (child, column);
            SetRowSpan (child, rowSpan);
            SetColumnSpan (child, columnSpan);
            Children.Add (child);
        }

        public ColumnDefinition AddColumnDefinition (GridLength width)
        {
            var definition = new ColumnDefinition { Width = width };
            ColumnDefinitions.Add (definition);
            return definition;
        }

        public RowDefinition AddRowDefinition (GridLength height)
        {
            var definition = new RowDefinition { Height = height };
            RowDefinitions.Add (definition);
            return definition;
        }
    }

    /// <summary>Builds the bindings the dialogs use.</summary>
    public static class WpfBindingFactory
    {
        public static Binding CreateToPropertyOfObject (string path, object source)
        {
            return new Binding (path) { Source = source, Mode = BindingMode.TwoWay };
        }

        public static Binding CreateToPropertyOfObject (string path, object source, IValueConverter converter)
        {
            return new Binding (path) { Source = source, Mode = BindingMode.TwoWay, Converter = converter };
        }

        public static Binding CreateToPropertyOfObject (string path, object source, IValueConverter converter, BindingMode mode)
        {
            return new Binding (path) { Source = source, Mode = mode, Converter = converter };
        }

        /// <summary>A two-way binding whose value must pass the rule, updated as the trigger says.</summary>
        public static Binding CreateToPropertyOfObject (string path, object source, ValidationRule rule, UpdateSourceTrigger trigger)
        {
            var binding = new Binding (path) { Source = source, Mode = BindingMode.TwoWay, UpdateSourceTrigger = trigger };
            binding.ValidationRules.Add (rule);
            return binding;
        }

        public static Binding CreateToSelf (string path)
        {
            return new Binding (path) { RelativeSource = RelativeSource.Self };
        }
    }

    public static class WpfUtilities
    {
        /// <summary>Gives every child of the grid the same margin.</summary>
        public static void ApplyUniformCellMargin (Grid grid, Thickness margin)
        {
            foreach (UIElement child in grid.Children)
                if (child is FrameworkElement element)
                    element.Margin = margin;
        }

        /// <summary>The nearest visual ancestor of the element (or the element itself) of type T, or null.</summary>
        public static T FindFirstParentOfType<T> (DependencyObject element) where T : DependencyObject
        {
            while (null != element && !(element is T))
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent (element) : LogicalTreeHelper.GetParent (element);
            return (T) element;
        }
    }

    /// <summary>Maps each value of one list to the value at the same place in the other list, both ways.</summary>
    public class ValueMapConverter<TFrom, TTo> : IValueConverter
    {
        private readonly IList<TFrom> m_from;
        private readonly IList<TTo> m_to;
        private readonly bool m_throwOnMissing;

        public ValueMapConverter (IList<TFrom> from, IList<TTo> to) : this (from, to, true) { }

        public ValueMapConverter (IList<TFrom> from, IList<TTo> to, bool throwOnMissing)
        {
            m_from = from;
            m_to = to;
            m_throwOnMissing = throwOnMissing;
        }

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index = value is TFrom from ? m_from.IndexOf (from) : -1;
            if (index < 0 || index >= m_to.Count)
                return m_throwOnMissing ? throw new ArgumentException ("value") : DependencyProperty.UnsetValue;
            return m_to[index];
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index = value is TTo to ? m_to.IndexOf (to) : -1;
            if (index < 0 || index >= m_from.Count)
                return m_throwOnMissing ? throw new ArgumentException ("value") : DependencyProperty.UnsetValue;
            return m_from[index];
        }
    }

    /// <summary>True when the value differs from the given one.</summary>
    public class TrueIfNotConverter<T> : IValueConverter
    {
        private readonly T m_value;

        public TrueIfNotConverter (T value) { m_value = value; }

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !Equals (value, m_value);
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException ();
        }
    }

    /// <summary>True when the value equals the given one; true converts back to that value, false to the other.</summary>
    public class BooleanFromValueConverter<T> : IValueConverter
    {
        private readonly T m_trueValue;
        private readonly T m_falseValue;

        public BooleanFromValueConverter (T trueValue) : this (trueValue, default (T)) { }

        public BooleanFromValueConverter (T trueValue, T falseValue)
        {
            m_trueValue = trueValue;
            m_falseValue = falseValue;
        }

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals (value, m_trueValue);
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true.Equals (value) ? m_trueValue : m_falseValue;
        }
    }
}

namespace Bentley.UI.Vendor.Wpf
{
    public enum DisplayMode { Wiremesh, Shaded, Shadedwithedges, Solidfill }

    public enum Rotation { Top, Bottom, Left, Right, Front, Back, Isometric, RightIsometric }

    /// <summary>The preview frame: a host element for the view and the tool buttons around it.</summary>
    public class PreviewControlBase : ContentControl
    {
        public static readonly RoutedEvent ZoomInClickedEvent      = Register ("ZoomInClicked");
        public static readonly RoutedEvent ZoomOutClickedEvent     = Register ("ZoomOutClicked");
        public static readonly RoutedEvent FitClickedEvent         = Register ("FitClicked");
        public static readonly RoutedEvent PanClickedEvent         = Register ("PanClicked");
        public static readonly RoutedEvent RotationChangedEvent    = Register ("RotationChanged");
        public static readonly RoutedEvent DisplayModeChangedEvent = Register ("DisplayModeChanged");

        private static RoutedEvent Register (string name)
        {
            return EventManager.RegisterRoutedEvent (name, RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (PreviewControlBase));
        }

        public event RoutedEventHandler ZoomInClicked      { add { AddHandler (ZoomInClickedEvent, value); } remove { RemoveHandler (ZoomInClickedEvent, value); } }
        public event RoutedEventHandler ZoomOutClicked     { add { AddHandler (ZoomOutClickedEvent, value); } remove { RemoveHandler (ZoomOutClickedEvent, value); } }
        public event RoutedEventHandler FitClicked         { add { AddHandler (FitClickedEvent, value); } remove { RemoveHandler (FitClickedEvent, value); } }
        public event RoutedEventHandler PanClicked         { add { AddHandler (PanClickedEvent, value); } remove { RemoveHandler (PanClickedEvent, value); } }
        public event RoutedEventHandler RotationChanged    { add { AddHandler (RotationChangedEvent, value); } remove { RemoveHandler (RotationChangedEvent, value); } }
        public event RoutedEventHandler DisplayModeChanged { add { AddHandler (DisplayModeChangedEvent, value); } remove { RemoveHandler (DisplayModeChangedEvent, value); } }

        private DisplayMode m_displayMode;
        private Rotation m_rotation;

        /// <summary>The element that shows the view.</summary>
        public FrameworkElement HwndHost
        {
            get { return Content as FrameworkElement; }
            set { Content = value; }
        }

        public DisplayMode SelectedDisplayMode
        {
            get { return m_displayMode; }
            set
            {
                if (m_displayMode == value)
                    return;
                m_displayMode = value;
                RaiseEvent (new RoutedEventArgs (DisplayModeChangedEvent, this));
            }
        }

        public Rotation SelectedRotation
        {
            get { return m_rotation; }
            set
            {
                if (m_rotation == value)
                    return;
                m_rotation = value;
                RaiseEvent (new RoutedEventArgs (RotationChangedEvent, this));
            }
        }

        public bool IsZoomToolsVisible { get; set; } = true;
        public bool IsFitToolVisible { get; set; } = true;
        public bool IsPanToolVisible { get; set; } = true;
        public bool IsRotationToolVisible { get; set; } = true;
        public bool IsDisplayModeToolVisible { get; set; } = true;
        public bool IsViewToolsVisible { get; set; } = true;
    }
}

namespace Bentley.UI.Vendor.Wpf.App
{
    /// <summary>Whether the user runs applications in the dark theme.</summary>
    public static class DarkThemeHelper
    {
        /// <summary>True when the user's Windows setting asks applications for the dark theme.</summary>
        public static bool IsDarkThemeEnabled
        {
            get
            {
                try
                {
                    using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey (@"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize"))
                        return key?.GetValue ("AppsUseLightTheme") is int useLight && 0 == useLight;
                }
                catch (System.Security.SecurityException)
                {
                    return false;
                }
            }
        }
    }
}
