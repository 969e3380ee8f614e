/*
 * Exposes an iModel alignment importer to a COM host by wrapping an importerImpl worker. The host
 * calls Open with a file name, which creates the worker; it then calls GetCountToImport, Import
 * for each alignment, and finally Close. GetCountToImport and Close use the worker without a null
 * check, so Open must have succeeded first. COM objects passed in are released in finally blocks
 * once they have been used. Registration stores the ProgId under a LocalMachine plugin key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using COMInterfaces;
using qtmCommon;
using System.Windows.Forms;
using Microsoft.Win32;
using olePropertyPages;
using ImportersLib;
using Bentley.DesignSync.Utilities;
using Bentley.Geometry;
using Bentley.Geometry.SymbolIcon;
using Bentley.DesignSync.NwEditorProxyServices.Model;
using Bentley.DesignSync.NwEditorProxyServices.Structures;
using Bentley.DesignSync.Platform;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.ECObjects.XML;

namespace iModelImportExport
{
    #region Importer stuff

    // Importer gubbins


    [ClassInterface(ClassInterfaceType.AutoDispatch), ProgId("Quantm.Importers.iModel"), ComVisible(true)]
    [Guid("448fbcf9-2689-400d-970b-b17a7b92c1e7")]
    public class importAx : IQtmName, IQtmCommonFile, IQtmCommonShellItems, IQtmImporter, IDisposable, ISpecifyPropertyPages
    {
        /// <summary>
        /// Set by Open and reset to null by Close or Dispose. Members that check it for null return
        /// empty results when no file is open.
        /// </summary>
        protected importerImpl worker;
        public importAx()
        {
        }
        ~importAx()
        {
        }
        public void Get(out string descriptiveName)
        {
            descriptiveName = StringTable.IModelImportExport_DataTypeName;
        }
        public void Set(string descriptiveName)
        {
            // 0x80004001 is the standard COM E_NOTIMPL result.
            throw new COMException("Setting the name is not supported.", unchecked((int)0x80004001));
        }
        public void GetFilterExtensions(out string filterExtensions)
        {
            throw new COMException("Filter extensions are not supported.", unchecked((int)0x80004001));
        }
        public void GetSaveDetails(out string defaultExtension, out string defaultName, out string filter)
        {
            defaultExtension = ""; // dummy
            defaultName = ""; // dummy
            // Uses the pipe-separated name|pattern filter format, matching files that end in
            // .icm.dgn.
            filter = $"{StringTable.IModelImportExport_DataTypeName}|*.icm.dgn||";
        }
        public void GetShellItems(out IEnumUnknown shellItems)
        {
            // shellItems refers to the same list object, so the item added below is visible
            // through it.
            EnumUnknownList<object> items = new EnumUnknownList<object>();
            shellItems = items;
            // Creates the COM object registered under this fixed CLSID and adds it as the only
            // shell item.
            object obj = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("{D786D161-07C8-4F78-8288-0EFAEE207BA9}"), true));
            if (obj != null)
            {
                items.Add(obj);
            }
        }
        internal List<IModelAlignment> EnumAlignments()
        {
            // Returns an empty list rather than null when no file is open.
            if (worker != null)
                return worker.ListAlignmentInstances();
            return new List<IModelAlignment>();
        }
        public void Close()
        {
            worker.Dispose();
            worker = null;
        }
        public void GetCountToImport(out int count)
        {
            // Counts only accepted alignments, not every alignment the worker lists.
            count = worker.ListAcceptedAlignments().Count;
        }
        public void Import(object qtmAlignment)
        {
            try
            {
                if (worker != null)
                    worker.Import(qtmAlignment);
            }
            finally
            {
                // Releases the caller's COM wrapper even if the import throws or no worker exists.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(qtmAlignment);
            }
        }
        public void Open(object qtmProject, object multiLib, string fileName)
        {
            try
            {
                // If construction or Open throws, the finally block still releases both COM
                // arguments.
                worker = new importerImpl(fileName);
                worker.Open(qtmProject, multiLib);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(qtmProject);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(multiLib);
            }
        }
        public void GetPages(IntPtr pPages)
        {
            // A default CAUUID reports no pages. With an open worker, exactly one page GUID is
            // reported.
            CAUUID cauuid = new CAUUID();
            if (worker != null)
            {
                cauuid = new CAUUID(typeof(bentley_iModelPropertyPage).GUID);
            }
            // fDeleteOld is false, so the structure is written into caller-owned memory without
            // freeing what was there before.
            System.Runtime.InteropServices.Marshal.StructureToPtr(cauuid, pPages, false);
        }
        public void Dispose()
        {
            // Setting worker to null makes a second call do nothing.
            if (worker != null)
            {
                worker.Dispose();
                worker = null;
            }
        }

        [ComRegisterFunction()]
        public static void RegisterFunction(Type t)
        {
            // CreateSubKey opens the key if it already exists. Writing under LocalMachine needs
            // administrative rights.
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Quantm\Plugins v7\AlignmentImporters\iModel", RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (key != null)
            {
                // The key's default value holds the ProgId used to create the importer.
                key.SetValue(@"", @"Quantm.Importers.iModel");
                key.Close();
            }
            else
            {
                MessageBox.Show(StringTable.IModelImportExport_FailedToRegister);
            }
        }
        [ComUnregisterFunction()]
        public static void UnregisterFunction(Type t)
        {
            // DeleteSubKey throws if the key is already absent.
            Registry.LocalMachine.DeleteSubKey(@"Software\Quantm\Plugins v7\AlignmentImporters\iModel");
        }

        #endregion

    }
}
