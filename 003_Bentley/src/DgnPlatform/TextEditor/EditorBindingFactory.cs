/*
 * Builds WPF bindings whose source is the nearest enclosing EditorWindowBaseUserControl, so a
 * control inside an editor window can bind to a property of that window by path. Of the
 * two-argument overloads, one sets a converter and the other sets a binding mode. The
 * three-argument overload builds on the mode overload and then adds the converter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Bentley.UI.Controls.Wpf;

/// <summary>
/// This namespace contains classes related to Text Editor functionality. 
/// </summary>
namespace Bentley.DgnPlatform.TextEditor
    {
    #region EditorBindingFactory
    /*---------------------------------------------------------------------------------**//**
    * @bsimethod
    +---------------+---------------+---------------+---------------+---------------+------*/
    internal static class EditorBindingFactory
        {
        /*---------------------------------------------------------------------------------**//**
        * @bsimethod
        +---------------+---------------+---------------+---------------+---------------+------*/
        public static Binding
        CreateToEditorWindowParent (string propertyPath, IValueConverter valueConverter)
            {
            var result              = new Binding (propertyPath);
            result.Converter        = valueConverter;
            // FindAncestor with ancestor level 1 walks up from the binding target to the closest
            // EditorWindowBaseUserControl. If the target is not inside one, the binding finds no
            // source.
            result.RelativeSource   = new RelativeSource (RelativeSourceMode.FindAncestor, typeof (EditorWindowBaseUserControl), 1);
            return result;
            }
            
        /*---------------------------------------------------------------------------------**//**
        * @bsimethod
        +---------------+---------------+---------------+---------------+---------------+------*/
        public static Binding
        CreateToEditorWindowParent (string propertyPath, BindingMode mode, IValueConverter valueConverter)
            {
            // Reuses the mode overload for the path, mode and relative source, then adds only the
            // converter.
            var result          = CreateToEditorWindowParent (propertyPath, mode);
            result.Converter    = valueConverter;
            return result;
            }
        
        /*---------------------------------------------------------------------------------**//**
        * @bsimethod
        +---------------+---------------+---------------+---------------+---------------+------*/
        public static Binding
        CreateToEditorWindowParent (string propertyPath, BindingMode mode)
            {
            var result          = new Binding (propertyPath);
            // No converter is set here. The converter-only overload sets no mode, so its binding
            // uses the target property's default mode.
            result.Mode         = mode;
            result.RelativeSource   = new RelativeSource (RelativeSourceMode.FindAncestor, typeof (EditorWindowBaseUserControl), 1);
            return result;
            }        
        }
    #endregion
    }
