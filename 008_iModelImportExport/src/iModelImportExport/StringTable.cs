/*
 * Gives typed access to the plug-in's localised strings. Each property asks one shared
 * ResourceManager for the resource that has the property's own name, in Culture. The manager is
 * built on first use from the embedded resource iModelImportExport.StringTable in this assembly.
 */
using System.Globalization;
using System.Resources;

namespace iModelImportExport
{
    /// <summary>
    /// The plug-in's user-visible strings, read from StringTable.resx.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// Stays null until the first read of ResourceManager; after that every property reuses
        /// this one instance.
        /// </summary>
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the namespace-qualified name of the embedded
                // .resources, or GetString finds nothing.
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("iModelImportExport.StringTable", typeof(StringTable).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Left null, the ResourceManager looks strings up in the thread's current UI culture; set
        /// it to force another language for every property.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null when the key is missing in both the culture and its fallbacks, so
        /// callers can receive null here and in the properties below.
        /// </summary>
        internal static string IModelImportExport_DataTypeName
        {
            get { return ResourceManager.GetString("IModelImportExport_DataTypeName", Culture); }
        }

        internal static string IModelImportExport_FailedToRegister
        {
            get { return ResourceManager.GetString("IModelImportExport_FailedToRegister", Culture); }
        }

        internal static string IModelImport_ImporterTitle
        {
            get { return ResourceManager.GetString("IModelImport_ImporterTitle", Culture); }
        }

        internal static string IModelImport_MainAlignments
        {
            get { return ResourceManager.GetString("IModelImport_MainAlignments", Culture); }
        }

        internal static string IModelImport_OtherAlignments
        {
            get { return ResourceManager.GetString("IModelImport_OtherAlignments", Culture); }
        }

        internal static string IModelImport_DefaultAlignName
        {
            get { return ResourceManager.GetString("IModelImport_DefaultAlignName", Culture); }
        }

        internal static string IModelExport_AlignmentDoesntHaveParent
        {
            get { return ResourceManager.GetString("IModelExport_AlignmentDoesntHaveParent", Culture); }
        }

        internal static string IModelExport_AppendingGISData
        {
            get { return ResourceManager.GetString("IModelExport_AppendingGISData", Culture); }
        }

        internal static string IModelExport_PopulateGISData
        {
            get { return ResourceManager.GetString("IModelExport_PopulateGISData", Culture); }
        }

        internal static string IModelExport_InitialiseDesignHistory
        {
            get { return ResourceManager.GetString("IModelExport_InitialiseDesignHistory", Culture); }
        }

        internal static string GISExport_ZoneHasTooManyRings
        {
            get { return ResourceManager.GetString("GISExport_ZoneHasTooManyRings", Culture); }
        }

        internal static string GeometryImport_GeometryComputeError
        {
            get { return ResourceManager.GetString("GeometryImport_GeometryComputeError", Culture); }
        }
    }
}
