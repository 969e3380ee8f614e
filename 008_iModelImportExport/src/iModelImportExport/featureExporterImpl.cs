/*
 * Turns host feature layers into Civil schema instances and writes them into an i-model design
 * file through DesignSync. The constructor loads the Civil schema from an embedded resource.
 * ImportLayer is called per layer and adds one LinearEntity3d instance per feature and per zone
 * ring to m_instances. Save then opens or seeds the target file and commits the collected
 * instances as one change set. While Save runs, GetElementForInstance is registered with the
 * plugin to supply graphics for inserted instances, which is why m_repoConnection is kept as a
 * field during the save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Bentley.DesignSync;
using Bentley.DesignSync.Interfaces;
using Bentley.EC.Persistence;
using Bentley.EC.Persistence.Operations;
using Bentley.ECObjects;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.ECObjects.XML;
using Bentley.ECSystem.Operations;
using Bentley.ECSystem.Repository;
using Bentley.ECSystem.Session;
using Bentley.DgnECPlugin;
using Bentley.DgnPlatformNET.Elements;

namespace iModelImportExport
{
    [ComVisible(false)]
    public class featureExporterImpl
    {
        #region Fields

        /// <summary>
        /// Property holding the identifier shared with the host. The same value also becomes each
        /// instance's InstanceId.
        /// </summary>
        public const string SYNC_ID_FIELD_NAME = "SyncId";

        protected IECSchema m_schema;
        protected RepositoryConnection m_repoConnection;
        /// <summary>
        /// Accumulates across ImportLayer calls and is never cleared, so every layer imported
        /// before Save is written by it.
        /// </summary>
        protected List<IECInstance> m_instances = new List<IECInstance>();
        /// <summary>
        /// Built lazily on first use in GetElementForInstance. Only its keys matter, and they are
        /// compared case-insensitively.
        /// </summary>
        private Dictionary<string, string> m_filterGraphicInstances;
        #endregion

        #region Constructor
        public featureExporterImpl()
        {
            //
            // Read in the xml schema.
            //
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("iModelImportExport.Civil.01.01.ecschema.xml"))
            {
                // GetManifestResourceStream returns null when no resource has this exact name, so
                // the name must match the embedded schema file.
                var reader = new ECSchemaXmlStreamReader(s);
                m_schema = reader.Deserialize();
            }
        }

        #endregion

        #region Methods

        private IECClass GetSchemaClass(string className)
        {
            return m_schema.GetClass(className);
        }

        #endregion

        public void ImportLayer(FeatureImporterLib.QtmObjectLayer layer)
        {
            var layerName = layer.GetName();

            for (uint f = 0; f < layer.GetFeatureCount(); ++f)
            {
                var feature = layer.GetFeature(f);
                var featureName = string.Empty;
                try
                {
                    featureName = feature.GetName();

                    // A feature that exposes a property bag may carry a stored "syncid"; otherwise
                    // a fresh GUID is used. So re-exporting the same host object keeps the same id
                    // only when that property exists.
                    var propOwner = feature as COMInterfaces.IQtmPropertyOwner;

                    var syncId = Guid.NewGuid().ToString();

                    if (propOwner != null)
                    {
                        COMInterfaces.IPropertyBag pb = null;
                        try
                        {
                            propOwner.GetProperties(out pb);
                            object id = null;
                            pb.Read("syncid", ref id, null);

                            if (id is string)
                            {
                                // Parsing and reformatting normalises the id, e.g.
                                // "{3F2504E0-4F89-11D3-9A0C-0305E82C3301}" becomes
                                // "3f2504e0-4f89-11d3-9a0c-0305e82c3301". A string that is not a
                                // GUID throws FormatException out of ImportLayer, leaving earlier
                                // instances in m_instances.
                                syncId = Guid.Parse(id as string).ToString();
                            }
                        }
                        finally
                        {
                            // The property bag is released even when Read or Parse throws.
                            if (pb != null) Marshal.ReleaseComObject(pb);
                        }
                    }

                    var schemaClass = GetSchemaClass("LinearEntity3d");

                    // The layer name is stored as "level" extended data on the chain and on each
                    // segment. The importer's GetLayerName reads it back to regroup instances by
                    // layer.
                    var curveChain = new Bentley.Geometry.Common.CurveChain();
                    ((Bentley.Geometry.Common.NullGeometry) curveChain).ExtendedDataValueSetter.Add("level", layerName);

                    // Each host segment becomes its own line string in the chain, so a feature
                    // with three segments gives one instance whose geometry holds three curves.
                    for (uint s = 0; s < feature.GetSegmentCount(); ++s)
                    {
                        var lineSegment = new Bentley.Geometry.Common.LineString();
						((Bentley.Geometry.Common.NullGeometry) lineSegment).ExtendedDataValueSetter.Add("level", layerName);
                        
                        var line = feature.GetSegment(s);

                        try
                        { 
                            for (uint v = 0; v < line.GetVertexCount(); ++v)
                            {
                                double x = double.NaN, y = double.NaN;
                                // The host line gives x and y per vertex and the elevation
                                // separately; both are combined into one 3D point.
                                line.GetVertex(v, out x, out y);
                                var z = line.GetElevation(v);
                                lineSegment.AddPoint(new Bentley.Geometry.DPoint3d(x, y, z));
                            }

                            curveChain.AddCurve(lineSegment);
                        }
                        finally
                        {
                            // Each segment line is released once its vertices are copied, even if
                            // reading them fails.
                            Marshal.ReleaseComObject(line);
                        }
                    }

                    var item = schemaClass.CreateInstance();

                    item["Name"].StringValue = featureName;
                    item["ShortName"].StringValue = featureName;
                    item["FeatureName"].StringValue = string.Empty;
                    item[SYNC_ID_FIELD_NAME].StringValue = syncId;
                    // InstanceId mirrors the SyncId property, so both carry the same string.
                    item.InstanceId = syncId;
                    item["Geometry"].NativeValue = curveChain;

                    m_instances.Add(item);
                }
                finally
                {
                    // The feature reference returned by GetFeature is released whether its
                    // instance was built or building failed.
                    Marshal.ReleaseComObject(feature);
                }
            }

            for (uint z = 0; z < layer.GetZoneCount(); ++z)
            {
                var zone = layer.GetZone(z);
                try
                {
                    var zoneName = zone.GetName();

                    var propOwner = zone as COMInterfaces.IQtmPropertyOwner;

                    var syncId = Guid.NewGuid().ToString();

                    if (propOwner != null)
                    {
                        COMInterfaces.IPropertyBag pb = null;
                        try
                        {
                            propOwner.GetProperties(out pb);
                            object id = null;
                            pb.Read("syncid", ref id, null);

                            if (id is string)
                            {
                                syncId = Guid.Parse(id as string).ToString();
                            }
                        }
                        finally
                        {
                            if (pb != null) Marshal.ReleaseComObject(pb);
                        }
                    }

                    // Zones use the same LinearEntity3d class as features. Only the geometry type,
                    // a polygon rather than a curve chain, tells them apart on import.
                    var schemaClass = GetSchemaClass("LinearEntity3d");

                    for (uint r = 0; r < zone.GetRingCount(); ++r)
                    {
                        // Only single-ring zones are accepted. The first ring's instance is
                        // already in m_instances when a second ring throws, and the exception
                        // leaves ImportLayer, skipping the rest of the layer.
                        if (r > 0)
                        {
                            throw new ApplicationException(StringTable.GISExport_ZoneHasTooManyRings);
                        }

                        var polygon = new Bentley.Geometry.Common.Polygon();
						((Bentley.Geometry.Common.NullGeometry)polygon).ExtendedDataValueSetter.Add("level", layerName);

                        var line = zone.GetRing(r);
                        try
                        {
                            for (uint v = 0; v < line.GetVertexCount(); ++v)
                            {
                                double x = double.NaN, y = double.NaN;
                                line.GetVertex(v, out x, out y);
                                var z1 = line.GetElevation(v);
                                polygon.AddPoint(new Bentley.Geometry.DPoint3d(x, y, z1));
                            }

                            var item = schemaClass.CreateInstance();

                            item["Name"].StringValue = zoneName;
                            item["ShortName"].StringValue = zoneName;
                            item["FeatureName"].StringValue = string.Empty;
                            item[SYNC_ID_FIELD_NAME].StringValue = syncId;
                            item.InstanceId = syncId;
                            item["Geometry"].NativeValue = polygon;

                            m_instances.Add(item);
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(line);
                        }
                    }
                }
                finally
                {
                    Marshal.ReleaseComObject(zone);
                }
            }
        }

        /// <summary>
        /// Registered in Save as the plugin's element-for-instance delegate. It returns a graphic
        /// element only for inserts of Alignment or LinearEntity3d instances whose class has a
        /// Geometry property; every other case returns null, meaning no graphic.
        /// </summary>
        private Element GetElementForInstance(IECInstance instance, ECOperation instanceOperation)
        {
            DgnRepositoryConnection connection;
            // Relies on m_repoConnection, which Save sets before registering this delegate and
            // clears after closing the connection.
            DgnRepositoryConnectionAccessor.TryGetFrom(m_repoConnection, out connection);

            // We need to send back a DgnModel in the element returned
            var dgnModel = connection.DgnModel;

            // Quick exit if instance does not provide a geometry class property.
            if (null == instance.ClassDefinition["Geometry"])
            {
                return null;
            }

            if(m_filterGraphicInstances == null)
            {
                // Because the keys are case-insensitive, a class named "alignment" passes the
                // filter as well as "Alignment".
                m_filterGraphicInstances = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                m_filterGraphicInstances.Add("Alignment", string.Empty);
                m_filterGraphicInstances.Add("LinearEntity3d", string.Empty);
            }

            // Only allow alignments and line string instances to output their graphics.
            if (!m_filterGraphicInstances.ContainsKey(instance.ClassDefinition.Name))
            {
                return null;
            }

            // If no operation, probably by the 2d data sync under Bentley View do not handle it.
            if (instanceOperation == null)
            {
                return null;
            }

            // Convert table geometry to gpa and return the GPA as the graphic
            if (null != instanceOperation)
            {
                if (instanceOperation is InsertOperation)
                {
                    // The instance and the target model are handed to ConverterHelper, and the
                    // element it produces becomes the instance's graphic.
                    return ConverterHelper.CopyGeometryToGeometryNET(instance, dgnModel);
                }
                else if (instanceOperation is UpdateOperation)
                {
                    // Updates and any other operation type produce no graphic.
                    return null;
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        public void Save(string filename)
        {
            bool append = true;

            if (!append && File.Exists(filename))
            {
                File.Delete(filename);
            }

            // A missing target file is created from the embedded seed and filled from scratch; an
            // existing file takes the append path.
            if (!File.Exists(filename))
            {
                append = false;

                // We need a seed model to start with so copy our embedded one to the destination.
                using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("iModelImportExport.Exporter.writeSeed.icm.dgn"))
                {
                    if (s != null)
                    {
                        using (var fstream = File.Create(filename))
                        {
                            s.CopyTo(fstream);
                        }
                    }
                }
            }

            var sess = SessionManager.CreateSession();
            // Opens the file with the DgnEC plugin in a new session. The connection is closed in
            // the finally below after the commit.
            m_repoConnection = DesignSyncHelper.Open(sess, "Bentley.DgnECPlugin3", filename, new ConnectionInfo(), true);

            var ds = DesignSyncConnectionServiceFactory.CreateInstance(new HostManagerDSConnection(), m_repoConnection);
            if (null != ds)
            {
                try
                {
                    var del = new GetElementForInstance(GetElementForInstance);
                    // Registered before any change set is committed, so each inserted instance
                    // gets its graphic from GetElementForInstance.
                    DgnECPluginHelper.SetElementForInstanceDelegate(m_repoConnection, del);

                    if (append)
                    {
                        // Make sure the models match up
                        var schemaContext = PersistenceServiceFactory.GetService().GetSchemaContext(ds.Connection);
                        var registeredSchema = ECObjects.LocateSchema("Civil", SchemaMatchType.Latest, null, schemaContext);

                        // The file's latest Civil schema must match the embedded one by full name,
                        // or the append is refused.
                        if (registeredSchema.FullName != m_schema.FullName)
                        {
                            throw new InvalidOperationException();
                        }

                        var begin = ds.QueryAll(new[] { m_schema.FullName }, null);
                        // Except keeps only the collected instances that SyncIDComparer does not
                        // match to one already in the file, and also drops duplicates among them.
                        // For example, 5 collected with 2 already present gives 3 inserts.
                        var changes = m_instances.Except(begin, new SyncIDComparer());

                        // When nothing is new, no change set is committed.
                        if (changes.Count() > 0)
                        {
                            var msg = Common.GetCommitMessage(StringTable.IModelExport_AppendingGISData);

                            using (ChangeSet changeSet = new ChangeSet(true))
                            {
                                changeSet.Add(changes, ChangeSetElementState.Insert);

                                ds.UpdateRepository(changeSet, msg, WriteModifiers.None, null, null, null, null);
                            }
                        }
                    }
                    else
                    {
                        // A fresh file first receives the schema and an initialised design
                        // history, then all collected instances in one commit.
                        DesignSyncHelper.TryImport(m_schema, ds.Connection);

                        ds.Initialize(StringTable.IModelExport_InitialiseDesignHistory);

                        var msg = Common.GetCommitMessage(StringTable.IModelExport_PopulateGISData);

                        using (ChangeSet changeSet = new ChangeSet(true))
                        {
                            //
                            // Finish off by creating our instances.
                            //
                            changeSet.Add(m_instances, ChangeSetElementState.Insert);

                            ds.UpdateRepository(changeSet, msg, WriteModifiers.None, null, null, null, null);
                        }
                    }
                }
                finally
                {
                    // Clearing the field after closing means GetElementForInstance can no longer
                    // reach the connection.
                    DesignSyncHelper.Close(m_repoConnection);
                    m_repoConnection = null;
                }
            }
        }
    }
}
