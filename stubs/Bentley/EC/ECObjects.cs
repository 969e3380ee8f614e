// Stand-in for the CAD platform framework's EC object model (Bentley.ECObjects.*): schemas read from
// ECSchema XML, classes and properties, instances and their property values (primitive, geometry,
// struct, array), relationship instances. Schemas, classes (with base classes) and properties can also be
// built in code, as the markup manager (003 src/Markup) does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Bentley.ECObjects.Instance;
using Bentley.Geometry.Common;

namespace Bentley.ECObjects
{
    public interface IECNamed
    {
        string Name { get; }
    }

    /// <summary>The primitive types properties are declared with.</summary>
    public static partial class ECObjects
    {
        public static readonly Bentley.ECObjects.Schema.IECType StringType = new Bentley.ECObjects.Schema.ECPrimitiveType("string");
    }

    public class ECObjectsException : Exception
    {
        public ECObjectsException(string message) : base(message) { }

        /// <summary>A value that cannot be converted from one type to another.</summary>
        public class CantConvert : ECObjectsException
        {
            public CantConvert(string fromType, string toType)
                : base(string.Format("Cannot convert {0} to {1}", fromType, toType)) { }
        }
    }
}

namespace Bentley.ECObjects.XML
{
    using Bentley.ECObjects.Schema;

    /// <summary>Reads an ECSchema XML document: its classes (domain, struct, relationship) and their properties.</summary>
    public class ECSchemaXmlStreamReader
    {
        private readonly Stream m_stream;

        public ECSchemaXmlStreamReader(Stream stream) { m_stream = stream; }

        public IECSchema Deserialize()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(m_stream);
            return ECSchema.FromXml(doc.DocumentElement);
        }
    }
}

namespace Bentley.ECObjects.Schema
{
    public interface IECType : Bentley.ECObjects.IECNamed
    {
    }

    public interface IECArrayType : IECType
    {
        IECType ElementType { get; }
    }

    public interface IECProperty : Bentley.ECObjects.IECNamed
    {
        IECType Type { get; }
        IECClass ClassDefinition { get; }
    }

    public interface IECClass : IECType, IEnumerable<IECProperty>
    {
        IECSchema Schema { get; }
        /// <summary>The class's own property of that name, else the first base class's; null if none.</summary>
        IECProperty this[string propertyName] { get; }
        bool IsStruct { get; }
        bool IsRelationship { get; }
        IECInstance CreateInstance();
        void Add(IECProperty property);
        void AddBaseClass(IECClass baseClass);
        /// <summary>Own properties, then those of the base classes, each name once.</summary>
        IEnumerable<IECProperty> Properties { get; }
    }

    public partial interface IECSchema : Bentley.ECObjects.IECNamed
    {
        IList<IECClass> Classes { get; }
        IECClass GetClass(string className);
        void AddClass(IECClass ecClass);
        void WriteXml(XmlWriter writer);
    }

    public static class ECTypeHelper
    {
        public static bool IsPrimitiveArray(IECType type)
        {
            return type is IECArrayType a && a.ElementType is ECPrimitiveType;
        }

        public static bool IsGeometry(IECType type)
        {
            return type is ECPrimitiveType p && p.Name.EndsWith("IGeometry", StringComparison.Ordinal);
        }
    }

    /// <summary>A primitive type named as in ECSchema XML (string, int, long, double, boolean, dateTime, and the geometry type).</summary>
    public class ECPrimitiveType : IECType
    {
        public ECPrimitiveType(string name) { Name = name; }

        public string Name { get; private set; }

        public object Parse(string text)
        {
            switch (Name)
            {
                case "int": return int.Parse(text, CultureInfo.InvariantCulture);
                case "long": return long.Parse(text, CultureInfo.InvariantCulture);
                case "double": return double.Parse(text, CultureInfo.InvariantCulture);
                case "boolean": return bool.Parse(text);
                case "dateTime": return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                default: return text;
            }
        }

        public static string Format(object value)
        {
            if (value == null) return null;
            if (value is double d) return d.ToString("R", CultureInfo.InvariantCulture);
            if (value is DateTime t) return t.ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class ECArrayType : IECArrayType
    {
        public ECArrayType(IECType elementType) { ElementType = elementType; }

        public IECType ElementType { get; private set; }

        public string Name { get { return ElementType.Name + "[]"; } }
    }

    public class ECProperty : IECProperty
    {
        public ECProperty(string name, IECType type, IECClass owner) { Name = name; Type = type; ClassDefinition = owner; }
        /// <summary>A property for a class built in code; the class it is added to becomes its owner.</summary>
        public ECProperty(string name, IECType type) : this(name, type, null) { }

        public string Name { get; private set; }
        public IECType Type { get; internal set; }
        public IECClass ClassDefinition { get; internal set; }
    }

    public class ECClass : IECClass
    {
        internal readonly List<IECProperty> m_properties = new List<IECProperty>();
        private readonly List<IECClass> m_baseClasses = new List<IECClass>();

        public ECClass(string name, IECSchema schema, bool isStruct) { Name = name; Schema = schema; IsStruct = isStruct; }
        /// <summary>A class built in code; the schema it is added to becomes its schema.</summary>
        public ECClass(string name) : this(name, null, false) { }
        public ECClass(string name, IECClass baseClass) : this(name)
        {
            if (null != baseClass)
                AddBaseClass(baseClass);
        }

        public string Name { get; private set; }
        public IECSchema Schema { get; internal set; }
        public bool IsStruct { get; private set; }
        public virtual bool IsRelationship { get { return false; } }

        public IECProperty this[string propertyName]
        {
            get
            {
                IECProperty own = m_properties.Find(p => p.Name == propertyName);
                if (null != own)
                    return own;
                foreach (IECClass baseClass in m_baseClasses)
                {
                    IECProperty inherited = baseClass[propertyName];
                    if (null != inherited)
                        return inherited;
                }
                return null;
            }
        }

        public void Add(IECProperty property)
        {
            if (null != m_properties.Find(p => p.Name == property.Name))
                throw new Bentley.ECObjects.ECObjectsException("Property " + property.Name + " already exists in class " + Name);
            ECProperty ecProperty = property as ECProperty;
            if (null != ecProperty && null == ecProperty.ClassDefinition)
                ecProperty.ClassDefinition = this;
            m_properties.Add(property);
        }

        public void AddBaseClass(IECClass baseClass)
        {
            if (!m_baseClasses.Contains(baseClass))
                m_baseClasses.Add(baseClass);
        }

        public IEnumerable<IECProperty> Properties
        {
            get
            {
                HashSet<string> seen = new HashSet<string>();
                foreach (IECProperty p in m_properties)
                    if (seen.Add(p.Name))
                        yield return p;
                foreach (IECClass baseClass in m_baseClasses)
                    foreach (IECProperty p in baseClass.Properties)
                        if (seen.Add(p.Name))
                            yield return p;
            }
        }

        public virtual IECInstance CreateInstance() { return new ECInstance(this); }

        public IEnumerator<IECProperty> GetEnumerator() { return Properties.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString() { return (null == Schema ? "" : Schema.Name + ":") + Name; }
    }

    public class ECRelationshipClass : ECClass
    {
        public ECRelationshipClass(string name, IECSchema schema) : base(name, schema, false) { }

        public override bool IsRelationship { get { return true; } }

        public override IECInstance CreateInstance() { return new ECRelationshipInstance(this); }
    }

    public partial class ECSchema : IECSchema
    {
        private readonly List<IECClass> m_classes = new List<IECClass>();
        private XmlElement m_xml;

        public ECSchema(string name) { Name = name; }

        public string Name { get; private set; }

        public IList<IECClass> Classes { get { return m_classes; } }

        public IECClass GetClass(string className) { return m_classes.Find(c => c.Name == className); }

        public void AddClass(IECClass ecClass)
        {
            if (null != GetClass(ecClass.Name))
                throw new Bentley.ECObjects.ECObjectsException("Class " + ecClass.Name + " already exists in schema " + Name);
            ECClass own = ecClass as ECClass;
            if (null != own && null == own.Schema)
                own.Schema = this;
            m_classes.Add(ecClass);
        }

        public void WriteXml(XmlWriter writer) { m_xml.WriteTo(writer); }

        internal static ECSchema FromXml(XmlElement root)
        {
            ECSchema schema = new ECSchema(root.GetAttribute("schemaName"));
            schema.m_xml = root;
            List<KeyValuePair<ECProperty, XmlElement>> pending = new List<KeyValuePair<ECProperty, XmlElement>>();
            foreach (XmlNode n in root.ChildNodes)
            {
                XmlElement c = n as XmlElement;
                if (c == null || (c.LocalName != "ECClass" && c.LocalName != "ECRelationshipClass"))
                    continue;
                ECClass ecClass = c.LocalName == "ECRelationshipClass"
                    ? new ECRelationshipClass(c.GetAttribute("typeName"), schema)
                    : new ECClass(c.GetAttribute("typeName"), schema, string.Equals(c.GetAttribute("isStruct"), "true", StringComparison.OrdinalIgnoreCase));
                schema.m_classes.Add(ecClass);
                foreach (XmlNode pn in c.ChildNodes)
                {
                    XmlElement p = pn as XmlElement;
                    if (p == null || !p.LocalName.StartsWith("EC", StringComparison.Ordinal) || !p.LocalName.EndsWith("Property", StringComparison.Ordinal))
                        continue;
                    ECProperty property = new ECProperty(p.GetAttribute("propertyName"), null, ecClass);
                    ecClass.m_properties.Add(property);
                    pending.Add(new KeyValuePair<ECProperty, XmlElement>(property, p));
                }
            }
            // Types are resolved once every class is known, so struct properties may name later classes.
            foreach (KeyValuePair<ECProperty, XmlElement> p in pending)
            {
                string typeName = p.Value.GetAttribute("typeName");
                IECType type = (IECType)schema.GetClass(typeName) ?? new ECPrimitiveType(typeName);
                p.Key.Type = p.Value.LocalName == "ECArrayProperty" ? new ECArrayType(type) : type;
            }
            return schema;
        }
    }
}

namespace Bentley.ECObjects.Instance
{
    using Bentley.ECObjects.Schema;

    public interface IECInstance
    {
        IECClass ClassDefinition { get; }
        string InstanceId { get; set; }
        /// <summary>The value of that property, or null when the class has no such property.</summary>
        IECPropertyValue this[string accessString] { get; }
    }

    public interface IECRelationshipInstance : IECInstance
    {
        IECInstance Source { get; set; }
        IECInstance Target { get; set; }
    }

    public partial interface IECPropertyValue
    {
        object NativeValue { get; set; }
        string StringValue { get; set; }
        bool TryGetStringValue(out string value);
        bool IsNull { get; }
        string AccessString { get; }
        IECType Type { get; }
        IECProperty Property { get; }
        IECInstance Instance { get; }
        bool IsArray { get; }
    }

    public interface IECArrayValue : IECPropertyValue
    {
        int Count { get; }
        IECPropertyValue this[int index] { get; }
        /// <summary>Appends an element and returns its (null) value.</summary>
        IECPropertyValue Add();
    }

    public interface IECStructArrayValue : IECArrayValue { }

    public interface IECStructValue : IECPropertyValue
    {
        IECClass ClassDefinition { get; }
        IECPropertyValue this[string accessString] { get; }
    }

    public interface IECGeometryPropertyValueProvider
    {
        IGeometry GeometryValue { get; set; }
    }

    /// <summary>The values of a class's properties, made on first access; shared by instances and struct values.</summary>
    public class ECValueContainer
    {
        private readonly Dictionary<string, ECPropertyValue> m_values = new Dictionary<string, ECPropertyValue>();
        private readonly IECClass m_class;
        private readonly IECInstance m_instance;
        private readonly string m_prefix;

        public ECValueContainer(IECClass ecClass, IECInstance instance, string prefix)
        {
            m_class = ecClass;
            m_instance = instance;
            m_prefix = prefix;
        }

        public IECPropertyValue Get(string name)
        {
            ECPropertyValue value;
            if (m_values.TryGetValue(name, out value))
                return value;
            IECProperty property = m_class[name];
            if (property == null)
                return null;
            value = ECPropertyValue.Create(property, property.Type, m_instance, m_prefix + name);
            m_values.Add(name, value);
            return value;
        }

        public void CopyOne(ECValueContainer other, string name)
        {
            m_values.Remove(name);
            IECPropertyValue source = other.Get(name);
            if (source != null && !source.IsNull && Get(name) != null)
                ((ECPropertyValue)Get(name)).CopyFrom((ECPropertyValue)source);
        }

        public void CopyFrom(ECValueContainer other)
        {
            foreach (IECProperty p in m_class)
            {
                IECPropertyValue source = other.Get(p.Name);
                if (source != null && !source.IsNull)
                    ((ECPropertyValue)Get(p.Name)).CopyFrom((ECPropertyValue)source);
            }
        }
    }

    public abstract partial class ECPropertyValue : IECPropertyValue
    {
        protected ECPropertyValue(IECProperty property, IECType type, IECInstance instance, string accessString)
        {
            Property = property;
            Type = type;
            Instance = instance;
            AccessString = accessString;
        }

        public IECProperty Property { get; private set; }
        public IECType Type { get; private set; }
        public IECInstance Instance { get; private set; }
        public string AccessString { get; private set; }
        public virtual bool IsArray { get { return false; } }
        public abstract bool IsNull { get; }
        public abstract object NativeValue { get; set; }

        public virtual string StringValue
        {
            get { return ECPrimitiveType.Format(NativeValue); }
            set { throw new InvalidOperationException(AccessString + " does not take a string"); }
        }

        public bool TryGetStringValue(out string value)
        {
            value = IsNull ? null : StringValue;
            return !IsNull;
        }

        internal abstract void CopyFrom(ECPropertyValue other);

        public override string ToString() { return StringValue; }

        internal static ECPropertyValue Create(IECProperty property, IECType type, IECInstance instance, string accessString)
        {
            if (type is IECArrayType a)
                return a.ElementType is IECClass ? new ECStructArrayValue(property, a, instance, accessString) : new ECArrayValue(property, a, instance, accessString);
            if (type is IECClass c)
                return new ECStructValue(property, c, instance, accessString);
            if (ECTypeHelper.IsGeometry(type))
                return new ECGeometryValue(property, type, instance, accessString);
            return new ECPrimitiveValue(property, type, instance, accessString);
        }
    }

    public class ECPrimitiveValue : ECPropertyValue
    {
        private object m_value;

        public ECPrimitiveValue(IECProperty property, IECType type, IECInstance instance, string accessString) : base(property, type, instance, accessString) { }

        public override bool IsNull { get { return m_value == null; } }

        /// <summary>A string property keeps the object it is given (as the markup manager's date and point values);
        /// the other types convert it to their own.</summary>
        public override object NativeValue
        {
            get { return m_value; }
            set { m_value = value == null || Type.Name == "string" ? value : ((ECPrimitiveType)Type).Parse(ECPrimitiveType.Format(value)); }
        }

        public override string StringValue
        {
            get { return ECPrimitiveType.Format(m_value); }
            set { m_value = value == null ? null : ((ECPrimitiveType)Type).Parse(value); }
        }

        internal override void CopyFrom(ECPropertyValue other) { m_value = other.NativeValue; }
    }

    public class ECGeometryValue : ECPropertyValue, IECGeometryPropertyValueProvider
    {
        private IGeometry m_geometry;

        public ECGeometryValue(IECProperty property, IECType type, IECInstance instance, string accessString) : base(property, type, instance, accessString) { }

        public override bool IsNull { get { return m_geometry == null; } }

        public IGeometry GeometryValue { get { return m_geometry; } set { m_geometry = value; } }

        public override object NativeValue { get { return m_geometry; } set { m_geometry = (IGeometry)value; } }

        public override string StringValue
        {
            get { return m_geometry == null ? null : m_geometry.GetType().Name; }
            set { throw new InvalidOperationException(AccessString + " holds geometry"); }
        }

        internal override void CopyFrom(ECPropertyValue other) { m_geometry = (IGeometry)other.NativeValue; }
    }

    public class ECStructValue : ECPropertyValue, IECStructValue
    {
        private readonly ECValueContainer m_members;

        public ECStructValue(IECProperty property, IECClass structClass, IECInstance instance, string accessString) : base(property, structClass, instance, accessString)
        {
            ClassDefinition = structClass;
            m_members = new ECValueContainer(structClass, instance, accessString + ".");
        }

        public IECClass ClassDefinition { get; private set; }

        public IECPropertyValue this[string accessString] { get { return m_members.Get(accessString); } }

        public override bool IsNull
        {
            get
            {
                foreach (IECProperty p in ClassDefinition)
                    if (!m_members.Get(p.Name).IsNull) return false;
                return true;
            }
        }

        public override object NativeValue { get { return IsNull ? null : this; } set { CopyFrom((ECPropertyValue)value); } }

        public override string StringValue { get { return IsNull ? null : ClassDefinition.Name; } }

        internal override void CopyFrom(ECPropertyValue other) { m_members.CopyFrom(((ECStructValue)other).m_members); }
    }

    public class ECArrayValue : ECPropertyValue, IECArrayValue
    {
        protected readonly List<ECPropertyValue> m_elements = new List<ECPropertyValue>();
        private bool m_set;

        public ECArrayValue(IECProperty property, IECArrayType type, IECInstance instance, string accessString) : base(property, type, instance, accessString) { }

        public override bool IsArray { get { return true; } }

        public override bool IsNull { get { return !m_set && m_elements.Count == 0; } }

        public int Count { get { return m_elements.Count; } }

        public IECPropertyValue this[int index] { get { return m_elements[index]; } }

        public IECPropertyValue Add()
        {
            ECPropertyValue element = Create(Property, ((IECArrayType)Type).ElementType, Instance, AccessString + "[" + m_elements.Count + "]");
            m_elements.Add(element);
            m_set = true;
            return element;
        }

        public override object NativeValue
        {
            get
            {
                if (IsNull) return null;
                List<object> values = new List<object>();
                foreach (ECPropertyValue e in m_elements) values.Add(e.NativeValue);
                return values.ToArray();
            }
            set { throw new InvalidOperationException(AccessString + " is an array"); }
        }

        /// <summary>The elements' strings, comma separated.</summary>
        public override string StringValue
        {
            get
            {
                if (IsNull) return null;
                List<string> values = new List<string>();
                foreach (ECPropertyValue e in m_elements) values.Add(e.StringValue);
                return string.Join(",", values);
            }
        }

        internal override void CopyFrom(ECPropertyValue other)
        {
            m_elements.Clear();
            m_set = true;
            foreach (ECPropertyValue e in ((ECArrayValue)other).m_elements)
                ((ECPropertyValue)Add()).CopyFrom(e);
        }
    }

    public class ECStructArrayValue : ECArrayValue, IECStructArrayValue
    {
        public ECStructArrayValue(IECProperty property, IECArrayType type, IECInstance instance, string accessString) : base(property, type, instance, accessString) { }
    }

    public class ECInstance : IECInstance
    {
        private readonly ECValueContainer m_values;

        public ECInstance(IECClass ecClass)
        {
            if (null == ecClass)
                throw new ArgumentNullException("ecClass");
            ClassDefinition = ecClass;
            InstanceId = Guid.NewGuid().ToString();
            m_values = new ECValueContainer(ecClass, this, "");
        }

        public IECClass ClassDefinition { get; private set; }

        public string InstanceId { get; set; }

        public IECPropertyValue this[string accessString] { get { return m_values.Get(accessString); } }

        /// <summary>Copies the values of the other instance's properties of the same names.</summary>
        public void CopyValuesFrom(IECInstance other)
        {
            m_values.CopyFrom(((ECInstance)other).m_values);
        }

        /// <summary>Gives the named property the other instance's value (null when it has none).</summary>
        public void CopyValueFrom(IECInstance other, string propertyName)
        {
            m_values.CopyOne(((ECInstance)other).m_values, propertyName);
        }

        /// <summary>A copy with the same class, id and values (relationship ends are set by the caller).</summary>
        public virtual ECInstance Clone()
        {
            ECInstance copy = (ECInstance)ClassDefinition.CreateInstance();
            copy.InstanceId = InstanceId;
            copy.m_values.CopyFrom(m_values);
            return copy;
        }

        public override string ToString() { return ClassDefinition.Name + " " + InstanceId; }
    }

    public class ECRelationshipInstance : ECInstance, IECRelationshipInstance
    {
        public ECRelationshipInstance(IECClass relationshipClass) : base(relationshipClass) { }

        public IECInstance Source { get; set; }

        public IECInstance Target { get; set; }
    }

    public class ECInstanceList : List<IECInstance>
    {
    }
}
