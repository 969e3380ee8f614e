using System;
using System.ComponentModel;

namespace iModelImportExport
{
    /// <summary>
    /// Display name looked up in the string table by key, so grid column headers follow the UI language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class LocalisedDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalisedDisplayNameAttribute(string key)
            : base(StringTable.ResourceManager.GetString(key, StringTable.Culture) ?? key)
        {
        }
    }
}
