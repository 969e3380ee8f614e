/*
 * Defines seven holder classes, each with one public static FormatGuid string. The strings match
 * the case labels that MyFormattingProvidersManager.FormatValue switches on; GetFormatterID in the
 * differencing control hands out the Distance and Station ones.
 */
using System;

    namespace CivilDifferencingNavigator
    {
        public class ECSlopeTypeConverter
        {
            /// <summary>
            /// The field is public and not readonly. FormatValue compares against literal strings,
            /// so a changed value would no longer select any formatting case.
            /// </summary>
            public static string FormatGuid = "Slope";
        }

        public class ECDoubleTypeConverter
        {
            public static string FormatGuid = "Double";
        }

        public class ECDistanceTypeConverter
        {
            public static string FormatGuid = "Distance";
        }

        public class ECDirectionTypeConverter
        {
            public static string FormatGuid = "Direction";
        }

        public class ECCoordinateTypeConverter
        {
            public static string FormatGuid = "Coordinate";
        }

        public class ECAngleTypeConverter
        {
            public static string FormatGuid = "Angle";
        }

        public class ECStationTypeConverter
        {
            public static string FormatGuid = "Station";
        }
    }
