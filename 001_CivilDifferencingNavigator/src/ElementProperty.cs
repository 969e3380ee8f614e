/*
 * Holds a named property value together with the key of the formatter meant for it. All three
 * parts are set in the constructor and can be replaced through plain get/set properties.
 */
namespace CivilDifferencingNavigator
{
    class ElementProperty
    {
        private string mName;
        private object mValue;
        private string mFormatKey;

        /// <summary>
        /// Stores the arguments as given, with no checks. Null is accepted for every part, and
        /// formatKey is not compared with the FormatGuid strings.
        /// </summary>
        public ElementProperty(string name, object val, string formatKey)
        {
            mName = name;
            mValue = val;
            mFormatKey = formatKey;
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }

        public string FormatKey
        {
            get
            {
                return mFormatKey;
            }
            set
            {
                mFormatKey = value;
            }
        }
    }
}
