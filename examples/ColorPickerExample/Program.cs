/*
 * Shows a BasicRgbPicker in a WPF window, with a status bar below it. One handler updates the
 * bar's swatch and its R, G, B text from SelectedColor, both on each ColorSelected event and once
 * at start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Bentley.DgnPlatform;

// Shows the colour picker in a window, with the colour it last selected below it.
static class Program
{
    /// <summary>
    /// WPF requires the UI thread to be single-threaded apartment.
    /// </summary>
    [STAThread]
    static void Main()
    {
        var picker = new BasicRgbPicker { SelectedColor = Colors.SteelBlue, ContrastColor = Colors.White };
        var selection = new TextBlock { Margin = new Thickness(8) };
        var swatch = new Border { Width = 24, Height = 24, Margin = new Thickness(8), BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) };

        RoutedEventHandler show = (sender, args) =>
        {
            Color color = picker.SelectedColor;
            selection.Text = string.Format("Selected: R {0}  G {1}  B {2}", color.R, color.G, color.B);
            swatch.Background = new SolidColorBrush(color);
        };
        picker.ColorSelected += show;
        // Called directly once, with null args, so the bar shows SteelBlue before any selection.
        show(picker, null);

        var status = new StackPanel { Orientation = Orientation.Horizontal };
        status.Children.Add(swatch);
        status.Children.Add(selection);
        var content = new DockPanel();
        // The status bar is added before the picker, so the last child, the picker, fills what the
        // bottom bar leaves.
        DockPanel.SetDock(status, Dock.Bottom);
        content.Children.Add(status);
        content.Children.Add(picker);

        new Application().Run(new Window { Title = "Colour picker", Content = content, SizeToContent = SizeToContent.WidthAndHeight });
    }
}
