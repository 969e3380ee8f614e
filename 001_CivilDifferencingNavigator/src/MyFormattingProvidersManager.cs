/*
 * Turns a native numeric value into display text. The text's format is chosen by formatGuid:
 * slope, plain double, distance, direction, coordinate, angle or station. Angles convert from
 * radians to degrees and add a packed degree-minute-second form from DegreeToDegMinSec. Lengths
 * are scaled by ECHelper.UnitFactorDistance first.
 */
using System;
using Bentley.DesignSync.Differencing.Values;

namespace CivilDifferencingNavigator
{
    public class MyFormattingProvidersManager
	{
		/// <summary>
		/// objValue must be a boxed double, because the cast in each case throws on any other type.
		/// An unknown formatGuid falls through the switch and returns the empty string.
		/// </summary>
		public static string FormatValue(string formatGuid, object objValue)
		{
			string strValue = System.String.Empty;	// for empty string
			switch(formatGuid)
			{
				case "Slope":
				{
					double val = (double)objValue;
					strValue = val.ToString("0.000000");

					// The slope ratio is shown again as a percentage, so 0.025 becomes "0.025000
					// (2.50%)".
					double slopePercent = ((double)objValue) * 100.0;
					strValue = strValue + " (" + slopePercent.ToString("0.00") + "%)";
					break;
				}
                case "Double":
                {
                    double val = (double)objValue;
                    strValue = val.ToString("0.00000000");
                    break;
                }
                case "Distance":
                {
                    double val = (double)objValue * ECHelper.UnitFactorDistance;
                    // The unit label from ECHelper.UnitDefinitionApplication is appended directly,
                    // with no space.
                    strValue = val.ToString("0.000000") + ECHelper.UnitDefinitionApplication.GetLabel();
                    break;
                }
                case "Direction":
                {
                    // Radians are converted to degrees. For example, π/2 gives "90.000000
                    // (90.0000)".
                    double val = (double)objValue * 180.0 / Math.PI;
                    strValue = val.ToString("0.000000");

                    double degMinSec = DegreeToDegMinSec(val);
                    strValue = strValue + " (" + degMinSec.ToString("0.0000") + ")";
                    break;
                }
                case "Coordinate":
                {
                    double val = (double)objValue * ECHelper.UnitFactorDistance;
                    strValue = val.ToString("0.000000");
                    break;
                }
                case "Angle":
                {
                    double val = (double)objValue * 180.0 / Math.PI;
                    strValue = val.ToString("0.000000");

                    double degMinSec = DegreeToDegMinSec(val);
                    strValue = strValue + " (" + degMinSec.ToString("0.0000") + ")";
                    break;
                }
                case "Station":
                {
                    double val = (double)objValue * ECHelper.UnitFactorDistance;
                    strValue = val.ToString("0.000000");

                    // Digits before the '+' are three for metric units and two otherwise. After
                    // scaling, 1234.5 metric becomes "1234.500000", with the '.' at index 4 > 3,
                    // so '+' goes at index 1, giving "1+234.500000".
                    int stationSize = ECHelper.IsMetric ? 3 : 2;
                    int decimalSeparatorIndex = (strValue.Contains("."))? strValue.IndexOf(".") : - 1;

                    if (decimalSeparatorIndex > stationSize)
                    {
                        strValue = strValue.Insert(decimalSeparatorIndex - stationSize, "+");
                    }
                    else if (decimalSeparatorIndex != -1) // Handle Station < 100
                    {
                        string prefix = "0+";
                        for (int i = 0; i < stationSize - decimalSeparatorIndex; i++)
                        {
                            prefix += "0";
                        }
                        strValue = prefix + strValue;
                    }
                    break;
                }
            }
			return strValue;
		}

        /// <summary>
        /// Packs an angle in decimal degrees into D.MMSS form. For 30.5125: minutes are 30.75, so
        /// whole minutes are 30 and seconds are 45, giving 30 + 0.30 + 0.0045 = 30.3045. Work is
        /// done on the absolute value, and the sign is put back at the end, so zero stays zero.
        /// </summary>
        public static double DegreeToDegMinSec(double degree)
        {
            double degrees = System.Math.Abs(degree);
            double wholeDegrees = System.Math.Floor(degrees);
            double minutes = (degrees - wholeDegrees) * 60;
            double wholeMinutes = System.Math.Floor(minutes);
            double seconds = (minutes - wholeMinutes) * 60;
            // Seconds are rounded to two places, so they can round up to 60. The checks below
            // carry that into minutes, and 60 minutes into degrees.
            seconds = System.Math.Round(seconds , 2);

            int iDegrees = (int)wholeDegrees;
            int iMinutes = (int)wholeMinutes;
            if (seconds >= 60)
            {
                seconds = seconds - 60;
                iMinutes = iMinutes + 1;
            }
            if (iMinutes == 60)
            {
                iMinutes = 0;
                iDegrees = iDegrees + 1;
            }
            double degreeMinuteSecond = iDegrees + (((double)iMinutes)/100) + (seconds / 10000);
            return (degreeMinuteSecond * System.Math.Sign(degree));
        }
    }
}
