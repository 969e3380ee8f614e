/*
 * Exposes the i-model reader to COM as a feature importer and relays progress between the import
 * and the host's visitors. Import builds a featureImportImpl, which reads the whole file in its
 * constructor. While it works, it calls back into SetProgressRange, UpdateMessage, UpdateProgress
 * and UserAborted here. GetLayerCount and GetLayer then read the layers it collected, so they need
 * a successful Import first. Registration adds a named key under the local machine plugin path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using qtmCommon;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;
using Bentley.DgnPlatformNET.FileIO;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.ECSystem;
using Bentley.ECSystem.Session;
using Bentley.Geometry;
using FeatureImporterLib;
using Bentley.Geometry.Common;

namespace iModelImportExport
{
    #region FeatureImporter
    [ComVisible(true)]
    [Guid("38A4AE84-5681-4316-8CBB-71CD297329E1")]
    [ProgId("Quantm.FeatureImporters.iModel")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class BentleyFeature : IQtmFeatureImporter
    {
        #region Variables
        /// <summary>
        /// Null until Import succeeds, and reset to null at the start of each Import.
        /// </summary>
        protected featureImportImpl worker;
        /// <summary>
        /// Progress listeners added by the host, notified by the forwarding methods below in the
        /// order they were added.
        /// </summary>
        protected List<IQtmProgressVisitor> visitors = new List<IQtmProgressVisitor>();
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public BentleyFeature()
        {
        }
        #endregion

        #region Registration Functions
        /// <summary>
        /// This function gets called during COM object registration in order to 
        /// associate this assembly with its COM corrolary.
        /// </summary>
        /// <param name="t">The assembly being registered.</param>
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {
            // CreateSubKey opens the key when it already exists, so registering again just
            // rewrites the default value.
            RegistryKey rk = Registry.LocalMachine.CreateSubKey(
                "Software\\Quantm\\Plugins v7\\FeatureImporters\\iModel",
                RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (null != rk)
            {
                // Associate and name this importer.
                rk.SetValue("", "Quantm.FeatureImporters.iModel");
                rk.Close();
            }
            else
            {
                // When no key could be created, the user is only told by a message box and the
                // registration call itself returns normally.
                MessageBox.Show(
                    StringTable.IModelImportExport_FailedToRegister);
            }
        }

        /// <summary>
        /// This function gets called during COM object unregistration to clear out the COM registry.
        /// </summary>
        /// <param name="t">The assembly being unregistered.</param>
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type t)
        {
            Registry.LocalMachine.DeleteSubKey(
                "Software\\Quantm\\Plugins v7\\FeatureImporters\\iModel");
        }
        #endregion

        #region IQtmName Members
        /// <summary>
        /// Get Function.
        /// </summary>
        public void Get(out string descriptiveName)
        {
            descriptiveName = StringTable.IModelImportExport_DataTypeName;
        }

        /// <summary>
        /// Set function.
        /// </summary>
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
            // Both defaults are empty, so the host gets only a filter that offers files matching
            // *.icm.dgn under the data type name.
            filter = string.Format("{0}|*.icm.dgn||", StringTable.IModelImportExport_DataTypeName);
        }
        #endregion

        #region IQtmCommonShellItems Members
        public void GetShellItems(out COMInterfaces.IEnumUnknown shellItems)
        {
            // Pad out the shell items just to present the UI a little bit more prettily.
            EnumUnknownList<Object> items = new EnumUnknownList<object>();
            // The list is handed out before it is filled. Because the caller holds the same list
            // object, the item added below still reaches it.
            shellItems = items;
            // GetTypeFromCLSID is asked to throw when the class is not registered, so a missing
            // component surfaces as an exception here rather than as an empty list.
            Object o = Activator.CreateInstance(System.Type.GetTypeFromCLSID(
                new Guid("{D786D161-07C8-4F78-8288-0EFAEE207BA9}"), true));

            if (null != o)
            {
                items.Add(o);
            }
        }
        #endregion

        #region IQtmProgressVisitee interface
        /// <summary>
        /// Add a visitor who wants to know about our progress.
        /// </summary>
        public void AddVisitor(IQtmProgressVisitor visitor)
        {
            visitors.Add(visitor);
        }

        public void RemoveVisitor(qtmCommon.IQtmProgressVisitor visitor)
        {
            try
            {
                if (visitors.Remove(visitor))
                {
                    Marshal.ReleaseComObject(visitor);
                }
            }
            finally
            {
                Marshal.ReleaseComObject(visitor);
            }
        }

        /// <summary>
        /// Releases the COM reference held for each visitor before emptying the list.
        /// </summary>
        public void ClearVisitors()
        {
            foreach (var visitor in visitors)
            {
                Marshal.ReleaseComObject(visitor);
            }

            visitors.Clear();
        }

        /// <summary>
        /// This method and the two below forward the call to every registered visitor; with none
        /// registered they do nothing.
        /// </summary>
        internal void SetProgressRange(int lower, int upper)
        {
            foreach (var visitor in visitors)
            {
                visitor.SetProgressRange(lower, upper);
            }
        }

        internal void UpdateProgress(int progress)
        {
            foreach (var visitor in visitors)
            {
                visitor.UpdateProgress(progress);
            }
        }

        internal void UpdateMessage(string message)
        {
            foreach (var visitor in visitors)
            {
                visitor.UpdateMessage(message);
            }
        }

        /// <summary>
        /// Is user abort flag set?
        /// </summary>
        /// <returns>True if aborted, fals otherwise.</returns>
        internal bool UserAborted()
        {
            // Stops at the first visitor that reports an abort, so later visitors are not asked.
            // With no visitors the import is never treated as aborted.
            foreach (var visitor in visitors)
            {
                var aborted = false;

                visitor.UserAborted(out aborted);

                if (aborted == true)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        public void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y)
        {
            throw new System.NotImplementedException();
        }

        public uint GetLayerCount()
        {
            // Both layer accessors go straight to worker, so they fail if Import has not completed
            // successfully.
            return worker.GetLayerCount();
        }

        public QtmObjectLayer GetLayer(uint index)
        {
            return worker.GetLayer(index);
        }

        public void Import(string filename)
        {
            // Clearing first means a failed import, such as a user abort, leaves no layers from a
            // previous file behind.
            this.worker = null;
            this.worker = new featureImportImpl(this, filename);
        }
    }
    #endregion
}
