#pragma warning disable 1591

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// Define the Localize resource ID used within the MNU format, XF and IDS files.
    /// </summary>
    internal class Constants
    {
        //resource txt file
        public const string LOCALIZABLE_STRINGS_RESOURCES_ROOT = "CivilDifferencingNavigator.LocalizableStrings";
    }
}
