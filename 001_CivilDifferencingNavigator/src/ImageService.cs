/*
 * Provides the application icon from the project's resources. If loading the resource throws, the
 * message is shown through ECHelper and null is returned.
 */
using System;
using System.Drawing;
using Bentley.DesignSync.Interfaces;
using CivilDifferencingNavigator.Properties;

namespace CivilDifferencingNavigator
{
    public class ImageService : IImageService
    {
        public Icon ApplicationIcon
        {
            get
            {
                try
                {
                    return Resources.MicroStationU;
                }
                catch (Exception e)
                {
                ECHelper.ShowDebugMessage(true, false, "Icon Culture Failed - " + e.Message);
            }
                return null;
            }
        }
	}
}
