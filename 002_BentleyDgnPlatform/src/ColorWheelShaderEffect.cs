using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Effects;

namespace Bentley.DgnPlatform
    {
    /// <summary>
    /// A shader effect that renders a color wheel.
    /// </summary>
    class ColorWheelShaderEffect : ShaderEffect
        {
        static PixelShader s_shader;

        /// <summary>
        /// Loads the precompiled color wheel shader from the assembly resources.
        /// </summary>
        static ColorWheelShaderEffect()
            {
            s_shader = new PixelShader();
            // The resource name must match the embedded resource exactly; the stream is handed to
            // the shader unchanged.
            Stream shaderStream = typeof(ColorWheelShaderEffect).Assembly.GetManifestResourceStream("Bentley.DgnPlatform.BasicRgbPicker.ColorWheelShader.ps");
            s_shader.SetStreamSource(shaderStream);
            }

        /// <summary>
        /// Constructs a new instance of the ColorWheelShaderEffect class.
        /// </summary>
        public ColorWheelShaderEffect()
            {
            // All instances share one PixelShader loaded once by the static constructor.
            PixelShader = s_shader;
            }
        }

    }
