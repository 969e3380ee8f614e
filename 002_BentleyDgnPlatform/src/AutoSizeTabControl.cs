using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Defines a tab control that automatically modifies its size to reflect the largest tab.
    /// </summary>
    internal sealed class AutoSizeTabControl : TabControl
    {
        #region Operations

        /// <summary>
        /// Measures the override.
        /// </summary>
        /// <param name="constraint">
        /// The constraint.
        /// </param>
        /// <returns>
        /// Base return value.
        /// </returns>
        protected override Size MeasureOverride (Size constraint)
        {
            // Let the object do its base measurement thing
            Size measurement = base.MeasureOverride (constraint);

            // Figure out the maximum size of the tabs
            Size maxTabSize = new Size ();

            // Figure out the maximum size of the tab body
            Size maxTabBodySize = new Size ();

            // Compute the tab and body sizes
            foreach (TabItem tab in Items)
            {
                // The 10 is a fixed allowance added to each tab header's desired size. It does not
                // come from any property, so changes to the header template will not change it.
                maxTabSize.Height = System.Math.Max (maxTabSize.Height, tab.DesiredSize.Height + 10);
                maxTabSize.Width = System.Math.Max (maxTabSize.Width, tab.DesiredSize.Width + 10);

                // Every tab's content must be a UIElement. Null content or content of any other
                // type makes this cast, or the Measure call after it, throw.
                UIElement child = (UIElement) tab.Content;
                // Every body is measured, not just the selected one. That keeps the control's size
                // the same when the user switches tabs.
                child.Measure (constraint);

                // Padding on both sides plus a fixed 4 is added to each body. For example, a body
                // 200 high with a padding of 2 at the top and bottom counts as 208.
                maxTabBodySize.Height = System.Math.Max (maxTabBodySize.Height,
                    child.DesiredSize.Height + Padding.Top + Padding.Bottom + 4);
                maxTabBodySize.Width = System.Math.Max (maxTabBodySize.Width,
                    child.DesiredSize.Width + Padding.Left + Padding.Right + 4);
            }

            // Adjust based on where the tabs are
            switch (TabStripPlacement)
            {
                case Dock.Top:
                case Dock.Bottom:
                    // With the tabs on top or bottom, the header strip and the body stack
                    // vertically, so their heights add. The result never drops below the base
                    // measurement.
                    measurement.Height = System.Math.Max (measurement.Height, maxTabSize.Height + maxTabBodySize.Height);
                    measurement.Width = System.Math.Max (measurement.Width, maxTabBodySize.Width);
                    break;

                case Dock.Left:
                case Dock.Right:
                    measurement.Height = System.Math.Max (measurement.Height, maxTabBodySize.Height);
                    // With the tabs on the left or right, the header width and body width add
                    // instead.
                    measurement.Width = System.Math.Max (measurement.Width, maxTabSize.Width + maxTabBodySize.Width);
                    break;
            }

            return measurement;
        }

        #endregion // Operations
    }
}
