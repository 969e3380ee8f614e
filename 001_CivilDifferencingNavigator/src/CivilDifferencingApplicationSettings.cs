/*
 * Application settings that can optionally be loaded from a preference file on construction,
 * replacing their defaults with the file's contents.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Bentley.DesignSync;

namespace CivilDifferencingNavigator 
{
    internal class CivilDifferencingApplicationSettings : ApplicationSettings
    {
        public CivilDifferencingApplicationSettings() : base()
        {
        }

        public CivilDifferencingApplicationSettings(FileInfo preferenceFilePath) : this()
        {
            // Sanity
            if (null != preferenceFilePath && preferenceFilePath.Exists)
            {
                using (FileStream fileStream = new FileStream(preferenceFilePath.FullName, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        ReplaceAll(fileStream);
                    }
                    catch (SerializationException)
                    {
                    }
                    catch (XmlException)
                    {
                    }
                }
            }
        }
    }
}
