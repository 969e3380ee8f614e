using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// Helpers shared by the editor's dialogs: text measuring, the host's icons and the host's
    /// message center.
    /// </summary>
    internal static class DgnDisplayUIUtilities
    {
        private const int MessagePriorityInfo = 1;
        private const int MessagePriorityWarning = 10;

        [DllImport ("DgnView2.dll", EntryPoint = "dgnView_createIconFromDgnViewRsc", CharSet = CharSet.Ansi)]
        private static extern unsafe IntPtr CreateIconFromDgnViewRsc (sbyte* iconName, int width, int height);

        [DllImport ("ustation.dll", EntryPoint = "mdlOutput_messageCenter", CharSet = CharSet.Unicode)]
        private static extern void OutputToMessageCenter (int priority, string briefMessage, string detailedMessage, [MarshalAs (UnmanagedType.U1)] bool openAlertBox);

        [DllImport ("user32.dll")]
        private static extern bool DestroyIcon (IntPtr icon);

        /// <summary>
        /// The width the text takes in the control's font, plus the control's padding and border,
        /// so that a box sized by it shows the whole text.
        /// </summary>
        public static double MeasureStringWidth (string text, Control control)
        {
            var typeface = new Typeface (control.FontFamily, control.FontStyle, control.FontWeight, control.FontStretch);
            var formatted = new FormattedText (text ?? string.Empty, CultureInfo.CurrentUICulture, control.FlowDirection, typeface, control.FontSize, Brushes.Black);
            return Math.Ceiling (formatted.WidthIncludingTrailingWhitespace
                                 + control.Padding.Left + control.Padding.Right
                                 + control.BorderThickness.Left + control.BorderThickness.Right);
        }

        /// <summary>
        /// The host's icon of that name, size pixels square, or null when the host has none.
        /// </summary>
        public static unsafe ImageSource CreateImageSourceForDgnViewIcon (sbyte* iconName, uint size)
        {
            IntPtr icon = CreateIconFromDgnViewRsc (iconName, (int) size, (int) size);
            if (IntPtr.Zero == icon)
                return null;
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon (icon, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight ((int) size, (int) size));
            }
            finally
            {
                DestroyIcon (icon);
            }
        }

        public static void OutputMessage (string briefMessage, string detailedMessage)
        {
            OutputToMessageCenter (MessagePriorityInfo, briefMessage, detailedMessage, false);
        }

        public static void OutputWarning (string briefMessage, string detailedMessage)
        {
            OutputToMessageCenter (MessagePriorityWarning, briefMessage, detailedMessage, true);
        }
    }
}
