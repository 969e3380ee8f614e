// Stand-in for the parts of the CAD platform framework's DGN platform and DGN EC plug-in
// (Bentley.DgnPlatformNET, Bentley.DgnECPlugin, Bentley.ECSystem.Operations) that the importer/exporter
// plug-in (008) uses: the model that holds a repository's graphic elements, and the callback through which
// a writer supplies the graphic element of each instance it inserts. Also the namespaces 008 imports
// without using any of their members.
using System.Collections.Generic;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.ECObjects.Instance;
using Bentley.ECSystem.Operations;
using Bentley.ECSystem.Repository;
using Bentley.Geometry.Common;

namespace Bentley.ECSystem.Operations
{
    /// <summary>An operation on one instance of a repository.</summary>
    public abstract class ECOperation
    {
        protected ECOperation(IECInstance instance) { Instance = instance; }

        public IECInstance Instance { get; private set; }
    }
}

namespace Bentley.DgnPlatformNET
{
    /// <summary>The graphic elements of a repository's model.</summary>
    public partial class DgnModel
    {
        private readonly List<Element> m_elements = new List<Element>();

        public IList<Element> Elements { get { return m_elements; } }
    }
}

namespace Bentley.DgnPlatformNET.Elements
{
    /// <summary>A graphic element of a model: the geometry it draws.</summary>
    public class Element
    {
        public Element(DgnModel model, IGeometry geometry)
        {
            DgnModel = model;
            Geometry = geometry;
        }

        public DgnModel DgnModel { get; private set; }

        public IGeometry Geometry { get; private set; }
    }
}

namespace Bentley.DgnECPlugin
{
    /// <summary>Supplies the graphic element of an instance being written (null for none).</summary>
    public delegate Element GetElementForInstance(IECInstance instance, ECOperation operation);

    public static class DgnECPluginHelper
    {
        private static readonly Dictionary<RepositoryConnection, GetElementForInstance> s_delegates = new Dictionary<RepositoryConnection, GetElementForInstance>();

        public static void SetElementForInstanceDelegate(RepositoryConnection connection, GetElementForInstance callback)
        {
            lock (s_delegates)
                s_delegates[connection] = callback;
        }

        /// <summary>
        /// Asks the connection's callback for the graphic element of each instance the change set inserts and
        /// adds the elements it gives to the connection's model.
        /// </summary>
        public static void OnInserted(RepositoryConnection connection, Bentley.EC.Persistence.ChangeSet changeSet)
        {
            GetElementForInstance callback;
            lock (s_delegates)
                if (!s_delegates.TryGetValue(connection, out callback))
                    return;
            DgnRepositoryConnection dgnConnection;
            DgnRepositoryConnectionAccessor.TryGetFrom(connection, out dgnConnection);
            foreach (Bentley.EC.Persistence.ChangeSetEntry entry in changeSet.Entries)
            {
                if (entry.State != Bentley.EC.Persistence.ChangeSetElementState.Created)
                    continue;
                IECInstance instance = entry.Instance;
                Element element = callback(instance, new Bentley.EC.Persistence.Operations.InsertOperation(instance));
                if (element != null)
                    dgnConnection.DgnModel.Elements.Add(element);
            }
        }
    }

    public static class ConverterHelper
    {
        /// <summary>A graphic element in the model drawing the instance's Geometry value (null when it has none).</summary>
        public static Element CopyGeometryToGeometryNET(IECInstance instance, DgnModel model)
        {
            IECPropertyValue value = instance["Geometry"];
            IGeometry geometry = value == null ? null : value.NativeValue as IGeometry;
            return geometry == null ? null : new Element(model, geometry);
        }
    }
}

namespace Bentley.DgnECPlugin3
{
    internal static class DgnECPlugin3Namespace { }
}

namespace Bentley.DgnPlatformNET.DgnEC
{
    internal static class DgnECNamespace { }
}

namespace Bentley.DgnPlatformNET.FileIO
{
    internal static class FileIONamespace { }
}

namespace Bentley.DesignSync.Utilities
{
    internal static class UtilitiesNamespace { }
}

namespace Bentley.DesignSync.Platform
{
    internal static class PlatformNamespace { }
}

namespace Bentley.DesignSync.NwEditorProxyServices.Model
{
    internal static class ModelNamespace { }
}

namespace Bentley.DesignSync.NwEditorProxyServices.Structures
{
    internal static class StructuresNamespace { }
}

namespace Bentley.Geometry.SymbolIcon
{
    internal static class SymbolIconNamespace { }
}
