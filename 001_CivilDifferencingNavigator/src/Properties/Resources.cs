using System.Drawing;
using System.Resources;

namespace CivilDifferencingNavigator.Properties
{
    /// <summary>The program's embedded resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (null == s_resourceManager)
                {
                    s_resourceManager = new ResourceManager("CivilDifferencingNavigator.Properties.Resources", typeof(Resources).Assembly);
                }
                return s_resourceManager;
            }
        }

        /// <summary>The application icon.</summary>
        internal static Icon MicroStationU
        {
            get { return (Icon)ResourceManager.GetObject("ApplicationIcon"); }
        }
    }
}
