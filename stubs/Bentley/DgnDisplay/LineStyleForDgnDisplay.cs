// Stands in for the CAD platform's line style manager (Bentley.LineStyle) and its general helpers (Bentley.General)
// as the text-editor/view UI (003) uses them: converting distances between stored units and display, and the
// edit distance of two strings.
using System;
using System.Globalization;

namespace Bentley.LineStyle
{
    /// <summary>How a line style distance is stored.</summary>
    public enum LineStorageMapping
    {
        /// <summary>Stored in the model's units of resolution.</summary>
        UORs,
        /// <summary>Stored in master units.</summary>
        MasterUnits,
    }

    public static class LineStyleManager
    {
        /// <summary>Units of resolution per master unit of the active model (the host sets it).</summary>
        public static double UorsPerMasterUnit { get; set; } = 1.0;

        /// <summary>The label of the master unit, written after a distance.</summary>
        public static string MasterUnitLabel { get; set; } = "m";

        /// <summary>
        /// Converts a stored distance to master units, or (reverse) master units to the stored form.
        /// </summary>
        public static void ConvertUORCommon (double value, LineStorageMapping mapping, bool reverse, out double converted)
        {
            if (LineStorageMapping.MasterUnits == mapping)
                converted = value;
            else
                converted = reverse ? value * UorsPerMasterUnit : value / UorsPerMasterUnit;
        }

        /// <summary>A master-unit distance as display text.</summary>
        public static string GetStringForDistance (double distance)
        {
            return distance.ToString ("0.####", CultureInfo.CurrentCulture) + MasterUnitLabel;
        }
    }
}

namespace Bentley.General
{
    public static class LevenshteinDistance
    {
        /// <summary>The least number of single-character inserts, deletes and changes that turn one string into the other.</summary>
        public static int Compute (string first, string second)
        {
            first = first ?? string.Empty;
            second = second ?? string.Empty;
            int[] previous = new int[second.Length + 1];
            int[] current = new int[second.Length + 1];
            for (int j = 0; j <= second.Length; ++j)
                previous[j] = j;
            for (int i = 1; i <= first.Length; ++i)
            {
                current[0] = i;
                for (int j = 1; j <= second.Length; ++j)
                {
                    int cost = first[i - 1] == second[j - 1] ? 0 : 1;
                    current[j] = Math.Min (Math.Min (current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            return previous[second.Length];
        }
    }
}
