/*
 * Builds a compact stack panel of justification toggle buttons for the text editor's pop-up. The
 * helper makes one auto-toggling icon button per justification value. It binds the button two ways
 * to the parent editor window's InsertStyle.Justification, through a converter built from that
 * value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Bentley.Exceptions;
using Bentley.DgnPlatformNET.Elements;
using Bentley.DgnDisplay.TextEditor.Native;
using Bentley.DgnPlatform;
using Bentley.UI;
using Bentley.UI.Drawing;
using Bentley.UI.Controls.Wpf;

namespace Bentley.DgnPlatform.TextEditor
    {
    /// <summary>
    /// A compact pop-up window with only justification buttons.
    /// </summary>
    internal sealed class JustificationPopupContent : StackPanel
        {
        private EditorWindowBase m_parentEditorWindow;

        private unsafe static IconToggle CreateIconToggle (sbyte* iconName, int iconSize, HorizontalAlignment hAlign, uint toggleTrueValue, string toolTip)
            {
            IconToggle toggle = new IconToggle ();
            toggle.AutoToggle = true;
            toggle.ButtonImage = DgnDisplayUIUtilities.CreateImageSourceForDgnViewIcon (iconName, (uint) iconSize);
            toggle.HorizontalAlignment = hAlign;
            // The binding runs both ways, so clicking writes the justification and outside changes
            // update the toggle state.
            toggle.SetBinding (IconToggle.ToggleStateProperty, EditorBindingFactory.CreateToEditorWindowParent ("InsertStyle.Justification", BindingMode.TwoWay, new BooleanFromValueConverter<uint> (toggleTrueValue, toggleTrueValue)));
            ToolTipService.SetToolTip (toggle, toolTip);
            return toggle;
            }
        }
    }
