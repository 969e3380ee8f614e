using System.Windows;
using System.Windows.Media.Effects;
using System.IO;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Defines a shader effect that renders the hue-saturation-value color block.
    /// </summary>
    internal class ColorBlockShaderEffect : ShaderEffect
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="ColorBlockShaderEffect"/> class.
        /// </summary>
        static ColorBlockShaderEffect ()
        {
            // The property is registered here rather than in a field initializer. This guarantees
            // the shader is loaded within the same static constructor. Register 0 passes Hue to
            // the pixel shader's first constant register.
            HueProperty = DependencyProperty.Register ("Hue", typeof (double), typeof (ColorBlockShaderEffect),
                new UIPropertyMetadata (PixelShaderConstantCallback (0)));

            s_shader = new PixelShader ();
            // The resource name must match the embedded shader file's manifest name exactly. If
            // the stream is null, the effect gets no usable shader.
            Stream shaderStream = typeof (ColorBlockShaderEffect).Assembly.GetManifestResourceStream (
                "Bentley.DgnPlatform.BasicRgbPicker.ColorBlockShader.ps");
            s_shader.SetStreamSource (shaderStream);
        }

        #endregion // Constructors

        #region Fields

        /// <summary>
        /// Identifies the <see cref="Hue"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HueProperty;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Overall hue of the shader.
        /// </summary>
        public double Hue
        {
            get { return (double) GetValue (HueProperty); }
            set { SetValue (HueProperty, value); }
        }

        #endregion // Properties

        #region Instance variables

        private static PixelShader s_shader;

        #endregion // Instance variables

        #region Operations

        public ColorBlockShaderEffect ()
        {
            // All instances share one PixelShader loaded once for the type.
            PixelShader = s_shader;
            // The default Hue never triggers the change callback, so it is pushed to the shader
            // register here explicitly.
            UpdateShaderValue (HueProperty);
        }

        #endregion // Operations
    }
}
