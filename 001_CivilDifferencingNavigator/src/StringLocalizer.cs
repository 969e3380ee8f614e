using System.Resources;

namespace CivilDifferencingNavigator
{
    /// <summary>Looks up the program's strings in LocalizableStrings; a string it lacks is shown as given.</summary>
    public class StringLocalizer
    {
        private static readonly StringLocalizer s_instance = new StringLocalizer();
        private readonly ResourceManager m_resourceManager = new ResourceManager(Constants.LOCALIZABLE_STRINGS_RESOURCES_ROOT, typeof(StringLocalizer).Assembly);

        public static StringLocalizer Instance
        {
            get { return s_instance; }
        }

        public string GetLocalizedString(string key)
        {
            return m_resourceManager.GetString(key) ?? key;
        }
    }
}
