using System;
using Bentley.ECObjects.Instance;
using Bentley.GeometryNET;

namespace Bentley.Markup
{
    /// <summary>
    /// Reads and writes the property values of a markup data instance. A property the instance's
    /// class lacks, or one that holds no value, reads as empty.
    /// </summary>
    public static class MarkupDataInstanceHelper
    {
        public static string GetStringECValue(IECInstance instance, string propertyName)
        {
            object value = GetNativeValue(instance, propertyName);
            return (null == value) ? string.Empty : value.ToString();
        }

        public static void SetStringECValue(IECInstance instance, string propertyName, string value)
        {
            SetNativeValue(instance, propertyName, value);
        }

        public static void SetDateECValue(IECInstance instance, string propertyName, DateTime value)
        {
            SetNativeValue(instance, propertyName, value);
        }

        /// <summary>
        /// The date in the sortable "s" layout (2010-09-27T14:42:13), or empty when there is none.
        /// DateTime.MinValue stands for no date.
        /// </summary>
        public static string GetStringForDateECValue(IECInstance instance, string propertyName)
        {
            object value = GetNativeValue(instance, propertyName);
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                return (DateTime.MinValue == date) ? string.Empty : date.ToString("s", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            return (null == value) ? string.Empty : value.ToString();
        }

        public static DPoint3d GetDPoint3dECValue(IECInstance instance, string propertyName)
        {
            object value = GetNativeValue(instance, propertyName);
            return (value is DPoint3d) ? (DPoint3d)value : new DPoint3d();
        }

        static object GetNativeValue(IECInstance instance, string propertyName)
        {
            if (null == instance)
                return null;
            IECPropertyValue propertyValue = instance[propertyName];
            return (null == propertyValue) ? null : propertyValue.NativeValue;
        }

        static void SetNativeValue(IECInstance instance, string propertyName, object value)
        {
            IECPropertyValue propertyValue = instance[propertyName];
            if (null == propertyValue)
                throw new ArgumentException("The markup class has no property " + propertyName, "propertyName");
            propertyValue.NativeValue = value;
        }
    }
}
