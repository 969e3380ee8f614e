namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Numeric helpers used by the color pickers.
    /// </summary>
    internal static class MathUtilities
    {
        #region Operations

        /// <summary>
        /// Limits a value to the range from min to max, both included.
        /// </summary>
        public static double Clamp (double value, double min, double max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        #endregion // Operations
    }
}
