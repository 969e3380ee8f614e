using System;
using System.Windows.Media;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Defines a simple color representation with RGB and HSV values.
    /// </summary>
    public struct ColorRep
    {
        #region Properties

        /// <summary>
        /// Gets the color in RGB space.
        /// </summary>
        public Color Rgb
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the hue.
        /// </summary>
        public double Hue
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the saturation.
        /// </summary>
        public double Saturation
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public double Value
        {
            get;
            private set;
        }

        #endregion // Properties

        #region Operations

        /// <summary>
        /// Constructs a color representation from RGB.
        /// </summary>
        /// <param name="rgb">
        /// The RGB value.
        /// </param>
        /// <returns>
        /// A <see cref="ColorRep"/> value.
        /// </returns>
        public static ColorRep FromRgb (Color rgb)
        {
            ColorRep @this = new ColorRep ();

            @this.Rgb = rgb;

            double red = rgb.R / (double) 255;
            double green = rgb.G / (double) 255;
            double blue = rgb.B / (double) 255;

            double min = System.Math.Min (red, System.Math.Min (green, blue));
            double max = System.Math.Max (red, System.Math.Max (green, blue));

            double chroma = max - min;

            // With zero chroma the color is a gray, and hue is undefined. It is set to 0 to avoid
            // dividing by zero.
            if (chroma == 0)
                @this.Hue = 0;
            else if (red == max)
                @this.Hue = (((green - blue) / chroma) + 6) % 6;
            else if (green == max)
                @this.Hue = ((blue - red) / chroma) + 2;
            else
                @this.Hue = ((red - green) / chroma) + 4;

            @this.Hue *= 60;

            // Value is max and lies between 0 and 1. Black has a chroma of 0, so the guard below
            // avoids dividing by a value of 0.
            @this.Value = max;

            if (chroma == 0)
                @this.Saturation = 0;
            else
                @this.Saturation = chroma / @this.Value;

            return @this;
        }

        /// <summary>
        /// Constructs a color representation from HSV.
        /// </summary>
        /// <param name="hue">Color hue (0 - 360).</param>
        /// <param name="saturation">Color saturation (0-1)</param>
        /// <param name="value">Color value (0-1)</param>
        /// <returns>
        /// A <see cref="ColorRep"/> value.
        /// </returns>
        public static ColorRep FromHsv (double hue, double saturation, double value)
        {
            ColorRep @this = new ColorRep ();

            // The HSV inputs are stored as given and are not taken back from the resulting RGB.
            // Hue keeps the 0-360 scale the method expects.
            @this.Hue = hue;
            @this.Saturation = saturation;
            @this.Value = value;

            hue /= 60;

            double chroma = value * saturation;
            // This is the second-largest component. It rises and falls across each 60-degree
            // sector. For example, hue 90 gives a scaled hue of 1.5, so hPrime is 0.5 times
            // chroma.
            double hPrime = chroma * (1 - System.Math.Abs (hue % 2 - 1));
            // m lifts every channel so that the largest channel equals value. It is truncated to a
            // byte before the channels are added, so each channel is rounded down.
            byte m = (byte) ((value - chroma) * 255);

            // The scaled hue picks one of six sectors. Anything 5 or above, including 360, falls
            // into the last branch.
            if (hue < 1)
                @this.Rgb = Color.FromRgb ((byte) (chroma * 255 + m), (byte) (hPrime * 255 + m), m);
            else if (hue < 2)
                @this.Rgb = Color.FromRgb ((byte) (hPrime * 255 + m), (byte) (chroma * 255 + m), m);
            else if (hue < 3)
                @this.Rgb = Color.FromRgb (m, (byte) (chroma * 255 + m), (byte) (hPrime * 255 + m));
            else if (hue < 4)
                @this.Rgb = Color.FromRgb (m, (byte) (hPrime * 255 + m), (byte) (chroma * 255 + m));
            else if (hue < 5)
                @this.Rgb = Color.FromRgb ((byte) (hPrime * 255 + m), m, (byte) (chroma * 255 + m));
            else
                @this.Rgb = Color.FromRgb ((byte) (chroma * 255 + m), m, (byte) (hPrime * 255 + m));

            return @this;
        }

        #endregion // Operations
    }
}
