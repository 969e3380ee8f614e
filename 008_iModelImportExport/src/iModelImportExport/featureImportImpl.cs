/*
 * Reads an i-model through DesignSync and rebuilds its Civil LinearEntity3d instances as the
 * host's layer, feature and zone objects. The constructor does the whole read: it checks the Civil
 * schema and queries every instance. It then groups importable instances into ObjectLayer objects
 * by the "level" name found in their geometry, reporting progress and checking for abort through
 * the parent BentleyFeature. ObjectLayer.Import turns polygon geometry into ZoneObject and other
 * geometry into FeatureObject. Each of these holds ObjectLine vertex lists that the host reads
 * back through the getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Bentley.DesignSync;
using Bentley.DesignSync.Interfaces;
using Bentley.EC.Persistence;
using Bentley.ECObjects;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.ECSystem.Repository;
using Bentley.ECSystem.Session;
using Bentley.Geometry;
using Bentley.Geometry.Common;

namespace iModelImportExport
{
    [ComVisible(false)]
    public partial class featureImportImpl
    {
        /// <summary>
        /// Represents an object layer; this is a layer containing objects, features, zones or othewise.
        /// </summary>
        #region ObjectLayer
        private class ObjectLayer : FeatureImporterLib.QtmObjectLayer
        {
            private string m_name;
            /// <summary>
            /// Features and zones are kept in the order their instances were imported into this
            /// layer.
            /// </summary>
            private List<FeatureObject> m_features = new List<FeatureObject>();
            private List<ZoneObject> m_zones = new List<ZoneObject>();

            public ObjectLayer(string name)
            {
                m_name = name;
            }

            public string GetName()
            {
                return m_name;
            }

            public uint GetFeatureCount()
            {
                return (uint)m_features.Count;
            }

            public FeatureImporterLib.QtmFeature GetFeature(uint index)
            {
                return m_features[(int)index];
            }

            public uint GetZoneCount()
            {
                return (uint)m_zones.Count;
            }

            public FeatureImporterLib.QtmZone GetZone(uint index)
            {
                return m_zones[(int)index];
            }

            public uint GetPointCloudCount()
            {
                throw new System.NotImplementedException();
            }

            public FeatureImporterLib.QtmPointCloud GetPointCloud(uint index)
            {
                throw new System.NotImplementedException();
            }
            #region Import
            /// <summary>
            /// Instances of any other class are ignored; the constructor only passes ones that
            /// IsImportable accepts.
            /// </summary>
            public void Import(IECInstance instance)
            {
                if ("LinearEntity3d" == instance.ClassDefinition.Name)
                {
                    var geom = instance["Geometry"].NativeValue as IGeometry;

                    // Polygons become zones, while curve chains and any other geometry are handed
                    // to FeatureObject.
                    if (geom is IPolygon)
                    {
                        var zone = new ZoneObject(instance["Name"].StringValue, geom as IPolygon);
                        m_zones.Add(zone);
                    }
                    else
                    {
                        var feature = new FeatureObject(instance["Name"].StringValue, geom);
                        m_features.Add(feature);
                    }
                }
            }

            public static bool IsImportable(IECInstance instance)
            {
                return "LinearEntity3d" == instance.ClassDefinition.Name;
            }

            /// <summary>
            /// Uses the "level" value written on export. When the geometry itself has none, it
            /// searches a curve chain's members, or a surface patch's exterior loop, recursively,
            /// and returns the first non-empty name.
            /// </summary>
            public static string GetLayerName(IGeometry geom)
            {
                string layerName = null;

                if (!geom.ExtendedData.TryGetValueAs("level", out layerName))
                {
                    // Example: a chain whose first line string has no level and whose second has
                    // "Roads" yields "Roads".
                    var curveChain = geom as ICurveChain;
                    var surface = geom as SurfacePatch;

                    if (null != surface)
                    {
                        curveChain = surface.GetExteriorLoop();
                    }

                    if (null != curveChain)
                    { 
                        foreach (var prim in curveChain.Curves())
                        {
                            layerName = GetLayerName(prim);
                            if(!string.IsNullOrEmpty(layerName))
                            {
                                return layerName;
                            }
                        }
                    }
                }

                // Returns null or an empty value when nothing in the geometry carries a level; the
                // caller then falls back to the file name.
                return layerName;
            }

            #endregion
        }
        #endregion // ObjectLayer

        #region FeatureObject
        private class ObjectLine : FeatureImporterLib.QtmLine
        {
            /// <summary>
            /// Vertices keep their z, so GetVertex gives plan positions and GetElevation gives
            /// heights for the same index.
            /// </summary>
            private List<Bentley.Geometry.DPoint3d> m_vertices = new List<DPoint3d>();

            public ObjectLine()
            {

            }

            public void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y)
            {
                throw new System.NotImplementedException();
            }

            public uint GetVertexCount()
            {
                return (uint)m_vertices.Count;
            }

            /// <summary>
            /// The index is not checked here; an out of range index throws from the list.
            /// </summary>
            public void GetVertex(uint index, out double x, out double y)
            {
                var vertex = m_vertices[(int) index];
                x = vertex.x;
                y = vertex.y;
            }

            public bool HasElevation()
            {
                throw new System.NotImplementedException();
            }

            public double GetElevation(uint index)
            {
                return m_vertices[(int) index].z;
            }

            public void GetElevationExtents(out double min_z, out double max_z)
            {
                throw new System.NotImplementedException();
            }

            public FeatureImporterLib.WidthState HasWidth()
            {
                return FeatureImporterLib.WidthState.NoWidth;
            }

            public double GetWidth(uint index)
            {
                throw new System.NotImplementedException();
            }

            public double GetConstantWidth()
            {
                throw new System.NotImplementedException();
            }

            /// <summary>
            /// First and last vertices closer than Common.Tolerance count as closed. An empty line
            /// throws because First has no element to return.
            /// </summary>
            public bool IsClosed()
            {
                DPoint3d first = m_vertices.First();
                DPoint3d last = m_vertices.Last();

                if (first.Distance(ref last) < Common.Tolerance)
                    return true;

                return false;
            }

            /// <summary>
            /// Vertices are appended in the order the source geometry supplies them.
            /// </summary>
            internal void AddVertex(DPoint3d vertex)
            {
                m_vertices.Add(vertex);
            }
        }

        private partial class FeatureObject : FeatureImporterLib.QtmFeature
        {
            private string m_name;
            private List<ObjectLine> m_segments = new List<ObjectLine>();

            /// <summary>
            ///  Constructor
            /// </summary>
            /// <param name="name">Name of the feature</param>
            public FeatureObject(string name, IGeometry geom)
            {
                m_name = name;

                // Fills m_segments from the geometry when the feature is built, so the segment
                // getters only read stored data.
                PopulateGeometry(geom);
            }

            public string GetName()
            {
                return m_name;
            }

            public void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y)
            {
                throw new System.NotImplementedException();
            }

            public uint GetSegmentCount()
            {
                return (uint) m_segments.Count;
            }

            public FeatureImporterLib.QtmLine GetSegment(uint index)
            {
                return m_segments[(int) index];
            }

            public FeatureImporterLib.FeatureType GetFeatureType()
            {
                throw new System.NotImplementedException();
            }
        }
        #endregion

        #region Zone Object

        private class ZoneObject : FeatureImporterLib.QtmZone
        {
            private string m_name;
            private List<ObjectLine> m_rings = new List<ObjectLine>();

            public ZoneObject(string name, IPolygon poly)
            {
                m_name = name;

                PopulateGeometry(poly);
            }

            public string GetName()
            {
                return m_name;
            }

            public void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y)
            {
                throw new System.NotImplementedException();
            }

            public uint GetRingCount()
            {
                return (uint)m_rings.Count;
            }

            public FeatureImporterLib.QtmLine GetRing(uint index)
            {
                return m_rings[(int)index];
            }

            public FeatureImporterLib.ZoneType GetZoneType()
            {
                throw new System.NotImplementedException();
            }

            private void PopulateGeometry(IPolygon poly)
            {
                var line = new ObjectLine();

                // Every point from PointsWithClosure goes into a single ring. So each zone has
                // exactly one ring, which is also the most the exporter accepts.
                foreach (var pt in poly.PointsWithClosure())
                {
                    line.AddVertex(pt);
                }

                m_rings.Add(line);
            }
        }

        #endregion

        #region Variables
        /// <summary>
        /// Set only at the end of a successful constructor.
        /// </summary>
        private List<ObjectLayer> m_layers;
        #endregion

        #region Constructor
        public featureImportImpl(BentleyFeature parent, string filename)
        {
            DesignSyncConnection ds = null;

            try
            {
                parent.UpdateMessage("Parsing consensus i-model");

                var session = SessionManager.CreateSession();
                var repoConnection = DesignSyncHelper.Open(session, "Bentley.DgnECPlugin3", filename, new ConnectionInfo(), true);

                ds = DesignSyncConnectionServiceFactory.CreateInstance(new HostManagerDSConnection(), repoConnection);

                var schemaContext = PersistenceServiceFactory.GetService().GetSchemaContext(ds.Connection);
                var registeredSchema = ECObjects.LocateSchema("Civil", SchemaMatchType.Latest, null, schemaContext);

                // A missing Civil schema, or one with a major version above 1, is rejected before
                // any instance is read.
                if (null == registeredSchema || registeredSchema.VersionMajor > 1)
                {
                    // If we don't recognise this type of IECModel then stop our export.
                    throw new InvalidOperationException();
                }

                // Every instance of the schema is fetched at once, and the progress range is set
                // to their total count.
                var matches = ds.QueryAll(new [] { registeredSchema.FullName }, null);

                // Update the progress range with the number of instances found.
                parent.SetProgressRange(0, matches.Count);

                // Keyed by layer name with the default case-sensitive comparison, so "Roads" and
                // "roads" form two layers.
                var layers = new Dictionary<string, ObjectLayer>();

                var progress = 0;

                // Pass to return the types we want.
                foreach (var instance in matches)
                {
                    // Did the user abort.
                    if (parent.UserAborted())
                    {
                        // Abort is checked before each instance, and throwing discards all layers
                        // gathered so far.
                        throw new UserAbortedException();
                    }

                    if (ObjectLayer.IsImportable(instance))
                    {
                        // Importable instances are cast to IGeometry; a value of another type
                        // throws InvalidCastException here.
                        var geom = (IGeometry)(((IECInstance) instance)["Geometry"].NativeValue);

                        var layerName = ObjectLayer.GetLayerName(geom);

                        if (string.IsNullOrEmpty(layerName))
                        {
                            // Geometry with no level is put in a layer named after the file path.
                            layerName = filename;
                        }

                        ObjectLayer layer = null;

                        if (!layers.TryGetValue(layerName, out layer))
                        {
                            layer = new ObjectLayer(layerName);

                            layers.Add(layerName, layer);
                        }

                        layer.Import(instance);
                    }

                    // Counts every instance, imported or not, so progress ends at matches.Count.
                    parent.UpdateProgress(++progress);
                }

                // Catches an abort requested after the last instance.
                if (parent.UserAborted())
                {
                    throw new UserAbortedException();
                }

                this.m_layers = new List<ObjectLayer>(layers.Values);
            }
            finally
            {
                // The connection is closed whether the read succeeds, fails or is aborted.
                if (null != ds)
                    {
                        DesignSyncHelper.Close(ds.Connection);
                        ds = null;
                    }
            }
        }
        #endregion

        #region Methods

        public uint GetLayerCount()
        {
            // Needs m_layers, which exists only after the constructor has completed.
            return (uint)this.m_layers.Count;
        }

        public FeatureImporterLib.QtmObjectLayer GetLayer(uint index)
        {
            return this.m_layers[(int)index];
        }

        #endregion
    }
}
