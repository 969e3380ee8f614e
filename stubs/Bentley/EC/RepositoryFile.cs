// Stand-in for the CAD platform's EC repository storage (the DGN file behind a repository connection).
// A repository is kept as a plain XML file: its imported ECSchemas, its instances and relationship
// instances, and (for a DesignSync repository) its committed revisions. See LAYOUT.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Bentley.EC.Persistence;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.Geometry.Common;

namespace Bentley.ECSystem.Repository
{
    /// <summary>One committed revision: its message, major flag, time and the change set it wrote.</summary>
    public class RepositoryRevision
    {
        public int Number;
        public string Message;
        public bool IsMajor;
        public DateTime Time;
        public string User;
        public XmlElement Changes;
    }

    /// <summary>The contents of one repository file, read on open and written back after each change.</summary>
    public class RepositoryFile
    {
        public const string RootName = "Repository";

        public string Path { get; private set; }
        public List<IECSchema> Schemas = new List<IECSchema>();
        public List<ECInstance> Instances = new List<ECInstance>();
        public List<RepositoryRevision> Revisions = new List<RepositoryRevision>();
        public bool HistoryStarted;
        /// <summary>The model's master unit ("m", "ft" or "usft").</summary>
        public string MasterUnit = "m";
        /// <summary>Per application name, the sync keys its user chose to reject always.</summary>
        public Dictionary<string, HashSet<string>> AlwaysRejected = new Dictionary<string, HashSet<string>>();

        /// <summary>A new (unsaved) repository file holding the given schemas and no instances.</summary>
        public static RepositoryFile Create(string path, IEnumerable<IECSchema> schemas, string masterUnit)
        {
            RepositoryFile file = new RepositoryFile { Path = path, MasterUnit = masterUnit };
            file.Schemas.AddRange(schemas);
            return file;
        }

        public static RepositoryFile Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != RootName)
                throw new InvalidDataException(path + " is not a repository file");
            RepositoryFile file = new RepositoryFile { Path = path };
            if (root.HasAttribute("masterUnit"))
                file.MasterUnit = root.GetAttribute("masterUnit");
            foreach (XmlElement s in Children(root, "Schemas", "ECSchema"))
                file.Schemas.Add(ECSchema.FromXml(s));
            XmlElement instances = First(root, "Instances");
            if (instances != null)
                file.Instances = file.ReadInstances(instances, null);
            foreach (XmlElement a in Children(root, "AlwaysRejected", "Key"))
            {
                HashSet<string> keys;
                if (!file.AlwaysRejected.TryGetValue(a.GetAttribute("application"), out keys))
                    file.AlwaysRejected.Add(a.GetAttribute("application"), keys = new HashSet<string>());
                keys.Add(a.InnerText);
            }
            XmlElement history = First(root, "History");
            if (history != null)
            {
                file.HistoryStarted = true;
                foreach (XmlElement r in Children(root, "History", "Revision"))
                    file.Revisions.Add(new RepositoryRevision
                    {
                        Number = int.Parse(r.GetAttribute("number"), CultureInfo.InvariantCulture),
                        Message = r.GetAttribute("message"),
                        IsMajor = r.GetAttribute("major") == "true",
                        Time = DateTime.Parse(r.GetAttribute("time"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                        User = r.GetAttribute("user"),
                        Changes = r,
                    });
            }
            return file;
        }

        public void Save()
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            string temp = Path + ".tmp";
            using (XmlWriter w = XmlWriter.Create(temp, settings))
            {
                w.WriteStartElement(RootName);
                w.WriteAttributeString("masterUnit", MasterUnit);
                w.WriteStartElement("Schemas");
                foreach (IECSchema s in Schemas)
                    s.WriteXml(w);
                w.WriteEndElement();
                w.WriteStartElement("Instances");
                WriteInstances(w, Instances);
                w.WriteEndElement();
                w.WriteStartElement("AlwaysRejected");
                foreach (KeyValuePair<string, HashSet<string>> a in AlwaysRejected)
                    foreach (string key in a.Value)
                    {
                        w.WriteStartElement("Key");
                        w.WriteAttributeString("application", a.Key);
                        w.WriteString(key);
                        w.WriteEndElement();
                    }
                w.WriteEndElement();
                if (HistoryStarted)
                {
                    w.WriteStartElement("History");
                    foreach (RepositoryRevision r in Revisions)
                        r.Changes.WriteTo(w);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            File.Copy(temp, Path, true);
            File.Delete(temp);
        }

        public IECClass FindClass(string schemaName, string className)
        {
            foreach (IECSchema s in Schemas)
                if (schemaName == null || s.Name == schemaName)
                {
                    IECClass c = s.GetClass(className);
                    if (c != null) return c;
                }
            return null;
        }

        public ECInstance Find(string instanceId)
        {
            return Instances.Find(i => i.InstanceId == instanceId);
        }

        /// <summary>Instances (relationships last) as XML elements; relationships name their ends by instance id.</summary>
        public static void WriteInstances(XmlWriter w, IEnumerable<IECInstance> instances)
        {
            foreach (IECInstance i in instances)
                WriteInstance(w, i, null);
        }

        public static void WriteInstance(XmlWriter w, IECInstance instance, string state)
        {
            IECRelationshipInstance rel = instance as IECRelationshipInstance;
            w.WriteStartElement(rel != null ? "Relationship" : "Instance");
            if (state != null)
                w.WriteAttributeString("state", state);
            w.WriteAttributeString("schema", instance.ClassDefinition.Schema.Name);
            w.WriteAttributeString("class", instance.ClassDefinition.Name);
            w.WriteAttributeString("id", instance.InstanceId);
            if (rel != null)
            {
                w.WriteAttributeString("source", rel.Source.InstanceId);
                w.WriteAttributeString("target", rel.Target.InstanceId);
            }
            foreach (IECProperty p in instance.ClassDefinition)
                WriteValue(w, instance[p.Name]);
            w.WriteEndElement();
        }

        private static void WriteValue(XmlWriter w, IECPropertyValue value)
        {
            if (value == null || value.IsNull)
                return;
            w.WriteStartElement("P");
            w.WriteAttributeString("name", value.Property.Name);
            WriteValueContent(w, value);
            w.WriteEndElement();
        }

        private static void WriteValueContent(XmlWriter w, IECPropertyValue value)
        {
            if (value is IECArrayValue array)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    w.WriteStartElement("Item");
                    if (!array[i].IsNull)
                        WriteValueContent(w, array[i]);
                    w.WriteEndElement();
                }
            }
            else if (value is IECStructValue s)
            {
                foreach (IECProperty p in s.ClassDefinition)
                {
                    IECPropertyValue member = s[p.Name];
                    if (member.IsNull) continue;
                    w.WriteStartElement("P");
                    w.WriteAttributeString("name", p.Name);
                    WriteValueContent(w, member);
                    w.WriteEndElement();
                }
            }
            else if (value.NativeValue is Bentley.Geometry.Common.GeometryBase g)
                g.WriteXml(w);
            else
                w.WriteString(value.StringValue);
        }

        /// <summary>
        /// Reads instance and relationship elements. Relationship ends are looked up among the elements read
        /// here, then through <paramref name="resolve"/> (for change sets that name instances already stored).
        /// </summary>
        public List<ECInstance> ReadInstances(XmlElement parent, Func<string, ECInstance> resolve)
        {
            List<ECInstance> result = new List<ECInstance>();
            Dictionary<string, ECInstance> byId = new Dictionary<string, ECInstance>();
            List<KeyValuePair<ECRelationshipInstance, XmlElement>> relationships = new List<KeyValuePair<ECRelationshipInstance, XmlElement>>();
            foreach (XmlNode n in parent.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null || (e.Name != "Instance" && e.Name != "Relationship"))
                    continue;
                ECInstance instance = ReadInstance(e);
                result.Add(instance);
                byId[instance.InstanceId] = instance;
                if (instance is ECRelationshipInstance rel)
                    relationships.Add(new KeyValuePair<ECRelationshipInstance, XmlElement>(rel, e));
            }
            foreach (KeyValuePair<ECRelationshipInstance, XmlElement> r in relationships)
            {
                r.Key.Source = Resolve(byId, resolve, r.Value.GetAttribute("source"));
                r.Key.Target = Resolve(byId, resolve, r.Value.GetAttribute("target"));
            }
            return result;
        }

        private static ECInstance Resolve(Dictionary<string, ECInstance> byId, Func<string, ECInstance> resolve, string id)
        {
            ECInstance i;
            if (byId.TryGetValue(id, out i)) return i;
            i = resolve == null ? null : resolve(id);
            if (i == null) throw new InvalidDataException("Relationship end " + id + " is not in the repository");
            return i;
        }

        public ECInstance ReadInstance(XmlElement e)
        {
            IECClass ecClass = FindClass(e.GetAttribute("schema"), e.GetAttribute("class"));
            if (ecClass == null)
                throw new InvalidDataException("Class " + e.GetAttribute("schema") + ":" + e.GetAttribute("class") + " is not in the repository's schemas");
            ECInstance instance = (ECInstance)ecClass.CreateInstance();
            instance.InstanceId = e.GetAttribute("id");
            foreach (XmlElement p in Children(e, "P"))
                ReadValueContent(instance[p.GetAttribute("name")], p);
            return instance;
        }

        private static void ReadValueContent(IECPropertyValue value, XmlElement e)
        {
            if (value == null)
                return;
            if (value is IECArrayValue array)
            {
                foreach (XmlElement item in Children(e, "Item"))
                    ReadValueContent(array.Add(), item);
            }
            else if (value is IECStructValue s)
            {
                foreach (XmlElement p in Children(e, "P"))
                    ReadValueContent(s[p.GetAttribute("name")], p);
            }
            else if (value is IECGeometryPropertyValueProvider g)
            {
                foreach (XmlElement ge in Children(e, null))
                    g.GeometryValue = GeometryBase.ReadXml(ge);
            }
            else if (e.HasChildNodes || e.IsEmpty == false)
                value.StringValue = e.InnerText;
        }

        internal static IEnumerable<XmlElement> Children(XmlElement e, string name)
        {
            foreach (XmlNode n in e.ChildNodes)
                if (n is XmlElement c && (name == null || c.Name == name))
                    yield return c;
        }

        private static IEnumerable<XmlElement> Children(XmlElement e, string parent, string name)
        {
            XmlElement p = First(e, parent);
            return p == null ? new XmlElement[0] : Children(p, name);
        }

        private static XmlElement First(XmlElement e, string name)
        {
            foreach (XmlElement c in Children(e, name))
                return c;
            return null;
        }
    }
}
