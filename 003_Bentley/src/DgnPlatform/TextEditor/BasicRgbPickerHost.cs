/*
 * Wraps a basic RGB picker in a user control and reports its selected color to text editor code as
 * a DgnColor. The constructor binds the picker's SelectedColor one way to this control's
 * TextColor, so each pick calls the TextColor setter. The setter raises PropertyChanged, and
 * listeners then read the getter, which converts the picker's current color.
 */
using Bentley.DgnPlatformNET;
using Bentley.UI;
using Bentley.UI.Drawing;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Bentley.DgnPlatform.TextEditor
    {
    internal class BasicRgbPickerHost : UserControl, IDgnTextEditorColorPicker
        {
        private BasicRgbPicker m_colorPicker;

        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void raise_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args) { System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged; if (handler != null) handler(sender, args); }

        public virtual DgnColor TextColor
            {
            get 
                {
                // Reads the picker's color at call time, so the value is always current rather
                // than cached.
                Color colorAsMediaColor = m_colorPicker.SelectedColor;
                // Only R, G and B are passed on; the media color's alpha is dropped.
                return DgnColor.CreateRGBColor (colorAsMediaColor.R, colorAsMediaColor.G, colorAsMediaColor.B);
                }
            set            //This setter is used as hook for the OneWayToSource binding
                {
                // The value the binding writes is ignored, because the getter re-reads the picker
                // anyway.
                raise_PropertyChanged (this, new System.ComponentModel.PropertyChangedEventArgs ("TextColor"));
                }
            }

        public virtual UIElement AsUIElement ()
            {
            return this;
            }

        public unsafe virtual void SetDgnFile (DgnFile* value)
            {
            }

        public virtual void SetLevelId (UInt32 value)
            {
            }

        public virtual void SetBackgroundColor (byte red, byte green, byte blue)
            {
            Color color = Color.FromRgb (red, green, blue);
            // The editor's background color becomes the picker's contrast color.
            m_colorPicker.ContrastColor = color;
            }

        public virtual void SetSelectedColor (UInt32 colorIndex)
            {
            }

        [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool HasSelectedColor ()
            {
            return false;
            }

        public BasicRgbPickerHost ()
            {
            m_colorPicker = new BasicRgbPicker ();

            Binding colorBinding = new Binding ("TextColor");
            // OneWayToSource makes the picker the side that pushes values, and this control only
            // receives them.
            colorBinding.Mode = BindingMode.OneWayToSource;
            colorBinding.Source = this;
            m_colorPicker.SetBinding (BasicRgbPicker.SelectedColorProperty, colorBinding);

            Content = m_colorPicker;
            }
        }
    }
