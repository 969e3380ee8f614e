/*
 * Describes one stacked-fraction menu choice. It pairs a fraction type and alignment, fixed at
 * construction, with an Icon image held as a dependency property so WPF can bind it.
 * CreateForAutoStack supplies the diagonal, auto-aligned preset.
 */
using Bentley.DgnDisplay.TextEditor.Native;
using Bentley.DgnPlatform.TextEditor.FrontEnd;
using Bentley.DgnPlatformNET.Elements;
using System.Windows;
using System.Windows.Controls;

namespace Bentley.DgnPlatform.TextEditor
    {
    /// <summary>
    /// This class is used to keep data related to FractionMenu.
    /// </summary>
    internal sealed class StackFractionParameters : DependencyObject
        {
        /// <summary>
        /// Registered with empty metadata, so Icon reads null until something sets it.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register ("Icon", typeof (Image), typeof (StackFractionParameters), new FrameworkPropertyMetadata ());

        /// <summary>
        /// The type and alignment are plain fields, written only by the constructor and raising no
        /// change notification.
        /// </summary>
        private StackedFractionType         m_fractionType;
        private StackedFractionAlignment    m_fractionAlignment;

        public static StackFractionParameters CreateForAutoStack ()
            {
            // The auto-stack preset is a diagonal fraction with automatic alignment.
            return new StackFractionParameters (StackedFractionType.Diagonal, StackedFractionAlignment.Auto);
            }

        public Image Icon { get => (Image) GetValue (IconProperty); set => SetValue (IconProperty, value); }

        public StackedFractionType GetFractionType ()
            {
            return m_fractionType;
            }

        public StackedFractionAlignment GetFractionAlignment ()
            {
            return m_fractionAlignment;
            }

        public StackFractionParameters (StackedFractionType fractionType, StackedFractionAlignment fractionAlignment)
            {
            m_fractionType = fractionType;
            m_fractionAlignment = fractionAlignment;
            }
        }
    }
