using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;

namespace CivilDifferencingNavigator
{
    /// <summary>The application repository's distance unit, debug output, and user strings of EC values.</summary>
    public static class ECHelper
    {
        private const char ArraySeparator = ';';

        public static Bentley.DgnPlatformNET.UnitDefinition UnitDefinitionApplication { get; set; } =
            Bentley.DgnPlatformNET.UnitDefinition.GetStandardUnit(Bentley.DgnPlatformNET.StandardUnit.MetricMeters);

        /// <summary>Application units per metre.</summary>
        public static double UnitFactorDistance { get; set; } = 1.0;

        public static bool IsMetric { get; set; } = true;

        /// <summary>Writes the message to the trace output and, in debug mode, shows it when asked to.</summary>
        public static void ShowDebugMessage(bool trace, bool showDialog, string message)
        {
            if (trace)
            {
                Trace.WriteLine(message);
            }

            if (showDialog && Program.DEBUG_MODE)
            {
                MessageBox.Show(message, StringLocalizer.Instance.GetLocalizedString("Civil Differencing Navigator"));
            }
        }

        /// <summary>
        /// In debug mode, writes a report of a query (every instance, and whether the prefilter kept it) to
        /// LABEL_instances.txt in the temporary folder.
        /// </summary>
        public static void WriteInstances(IList<IECInstance> allInstances, IList<IECInstance> keptInstances, List<IECInstance> removedInstances,
                                          string label, string applicationFile, string consensusFile, string schemaName)
        {
            if (!Program.DEBUG_MODE)
            {
                return;
            }

            HashSet<IECInstance> kept = new HashSet<IECInstance>(keptInstances);
            using (StreamWriter writer = new StreamWriter(Path.Combine(Path.GetTempPath(), label + "_instances.txt")))
            {
                writer.WriteLine(label + " " + schemaName + " application: " + applicationFile + " consensus: " + consensusFile);
                writer.WriteLine(allInstances.Count + " found, " + kept.Count + " kept, " + removedInstances.Count + " filtered");
                foreach (IECInstance instance in allInstances)
                {
                    string name = null;
                    if (null != instance.ClassDefinition["Name"])
                    {
                        instance["Name"].TryGetStringValue(out name);
                    }
                    writer.WriteLine((kept.Contains(instance) ? "kept     " : "filtered ") + instance.ClassDefinition.Name + " " + instance.InstanceId + " " + name);
                }
            }
        }

        /// <summary>
        /// The value as the user sees it: an array's elements separated by ';', doubles in the application's
        /// distance unit when GetUserUnit gives one.
        /// </summary>
        public static string GetUserValueString(IECPropertyValue propValue)
        {
            if (null == propValue || propValue.IsNull)
            {
                return String.Empty;
            }

            IECArrayValue array = propValue as IECArrayValue;
            if (null == array)
            {
                return UserString(propValue, GetUserUnit(propValue.Property));
            }

            string unit = GetUserUnit(propValue.Property);
            List<string> values = new List<string>();
            for (int i = 0; i < array.Count; i++)
            {
                values.Add(UserString(array[i], unit));
            }
            return String.Join(ArraySeparator.ToString(), values.ToArray());
        }

        private static string UserString(IECPropertyValue value, string unit)
        {
            if (value.NativeValue is double && !String.IsNullOrEmpty(unit))
            {
                return ((double)value.NativeValue * UnitFactorDistance).ToString("0.000", CultureInfo.InvariantCulture);
            }
            return value.StringValue ?? String.Empty;
        }

        public static string[] SplitArrayUserValueString(string userValueString)
        {
            return userValueString.Split(ArraySeparator);
        }

        /// <summary>The application's distance unit for double-valued properties (and arrays of them), else empty.</summary>
        public static string GetUserUnit(IECProperty property)
        {
            if (null == property)
            {
                return String.Empty;
            }

            IECType type = property.Type;
            if (type is IECArrayType)
            {
                type = ((IECArrayType)type).ElementType;
            }
            return type.Name == "double" ? UnitDefinitionApplication.GetLabel() : String.Empty;
        }
    }
}
