// Stand-in for the parts of the CAD platform framework's EC object and persistence layers (Bentley.ECObjects,
// Bentley.EC.Persistence) that the importer/exporter plug-in (008) uses beside what the navigator uses:
// schema versions and lookup in a repository, numeric and optional property values, the persistence
// service's schema context and the insert/update operations.
using System;
using System.Collections.Generic;
using System.Globalization;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.ECSystem.Repository;

namespace Bentley.ECObjects.Schema
{
    public partial interface IECSchema
    {
        int VersionMajor { get; }
        int VersionMinor { get; }
        /// <summary>Name and two-digit version, e.g. "Civil.01.01".</summary>
        string FullName { get; }
    }

    public partial class ECSchema
    {
        /// <summary>The version attribute "MM.mm" of the schema XML (01.00 when absent).</summary>
        private string[] Version
        {
            get
            {
                string v = m_xml == null ? "" : m_xml.GetAttribute("version");
                string[] parts = v.Split('.');
                return parts.Length == 2 ? parts : new[] { "01", "00" };
            }
        }

        public int VersionMajor { get { return int.Parse(Version[0], CultureInfo.InvariantCulture); } }

        public int VersionMinor { get { return int.Parse(Version[1], CultureInfo.InvariantCulture); } }

        public string FullName { get { return string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:00}", Name, VersionMajor, VersionMinor); } }
    }
}

namespace Bentley.ECObjects.Instance
{
    public partial interface IECPropertyValue
    {
        double DoubleValue { get; set; }
    }

    public abstract partial class ECPropertyValue
    {
        public double DoubleValue
        {
            get { return Convert.ToDouble(NativeValue, CultureInfo.InvariantCulture); }
            set { NativeValue = value; }
        }
    }

    public static class ECInstanceExtensions
    {
        /// <summary>The value of that property, or null when the class has no such property or it holds none.</summary>
        public static IECPropertyValue GetPropertyValue(this IECInstance instance, string accessString)
        {
            IECPropertyValue value = instance[accessString];
            return value == null || value.IsNull ? null : value;
        }
    }
}

namespace Bentley.ECObjects
{
    public enum SchemaMatchType
    {
        Exact = 0,
        Latest = 1,
    }

    public static partial class ECObjects
    {
        /// <summary>
        /// The schema of that name among those the context knows: with Latest the highest version, with
        /// Exact the one whose full name or name matches. Null when there is none.
        /// </summary>
        public static IECSchema LocateSchema(string schemaName, SchemaMatchType matchType, object schemaLocater, Bentley.EC.Persistence.SchemaContext context)
        {
            IECSchema found = null;
            foreach (IECSchema s in context.Schemas)
            {
                if (matchType == SchemaMatchType.Exact && (s.FullName == schemaName || s.Name == schemaName))
                    return s;
                if (matchType == SchemaMatchType.Latest && s.Name == schemaName
                    && (found == null || s.VersionMajor > found.VersionMajor || (s.VersionMajor == found.VersionMajor && s.VersionMinor > found.VersionMinor)))
                    found = s;
            }
            return found;
        }
    }
}

namespace Bentley.EC.Persistence
{
    /// <summary>The schemas a repository connection holds.</summary>
    public class SchemaContext
    {
        public SchemaContext(IEnumerable<IECSchema> schemas) { Schemas = new List<IECSchema>(schemas); }

        public IList<IECSchema> Schemas { get; private set; }
    }

    public class PersistenceService
    {
        public SchemaContext GetSchemaContext(RepositoryConnection connection)
        {
            return new SchemaContext(connection.File.Schemas);
        }
    }

    public static class PersistenceServiceFactory
    {
        private static readonly PersistenceService s_service = new PersistenceService();

        public static PersistenceService GetService() { return s_service; }
    }

    public static class ChangeSetExtensions
    {
        public static void Add(this ChangeSet changeSet, IEnumerable<IECInstance> instances, ChangeSetElementState state)
        {
            foreach (IECInstance i in instances)
                changeSet.Add(i, state);
        }
    }
}

namespace Bentley.EC.Persistence.Operations
{
    /// <summary>An instance being inserted into a repository.</summary>
    public class InsertOperation : Bentley.ECSystem.Operations.ECOperation
    {
        public InsertOperation(IECInstance instance) : base(instance) { }
    }

    /// <summary>An instance being updated in a repository.</summary>
    public class UpdateOperation : Bentley.ECSystem.Operations.ECOperation
    {
        public UpdateOperation(IECInstance instance) : base(instance) { }
    }
}
