using System;
using System.Runtime.InteropServices;
using FeatureImporterLib;

namespace iModelImportExport
{
    #region FeatureExporter
    /// <summary>
    /// COM entry class of the feature exporter: the host adds its layers, then exports them to a
    /// repository file (a new one, or an existing one that gains the items it lacks).
    /// </summary>
    [ComVisible(true)]
    [Guid("A17EE634-ECB5-4158-97EF-8EAE1832ED8C")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class FeatureExporter : IQtmFeatureExporter
    {
        #region Variables
        protected featureExporterImpl worker = new featureExporterImpl();
        #endregion

        #region IQtmName Members
        public void Get(out string descriptiveName)
        {
            descriptiveName = StringTable.IModelImportExport_DataTypeName;
        }

        public void Set(string descriptiveName)
        {
            throw (new System.NotImplementedException());
        }
        #endregion

        #region IQtmCommonFile Members
        public void GetFilterExtensions(out string filterExtensions)
        {
            throw new System.NotImplementedException();
        }

        public void GetSaveDetails(out string defaultExtension,
        out string defaultName, out string filter)
        {
            defaultExtension = "";
            defaultName = "";
            filter = string.Format("{0}|*.icm.dgn||", StringTable.IModelImportExport_DataTypeName);
        }
        #endregion

        #region IQtmFeatureExporter Members
        public void AddLayer(QtmObjectLayer layer)
        {
            worker.ImportLayer(layer);
        }

        public void Export(string filename)
        {
            worker.Save(filename);
        }
        #endregion
    }
    #endregion
}
