// Stand-in for the outside EC objects library (Bentley.ECObjects): only the schema, class, property
// and instance members that the markup manager (003 src/Markup) and its example call. Schemas hold
// classes by name, classes hold properties and base classes, instances hold property values.
using System;
using System.Collections.Generic;
using Bentley.ECObjects.Schema;

namespace Bentley.ECObjects
{
    /// <summary>The primitive types properties are declared with.</summary>
    public static class ECObjects
    {
        public static readonly IECType StringType = new ECPrimitiveType("string");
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

namespace Bentley.ECObjects.Schema
{
    public interface IECType
    {
        string Name { get; }
    }

    public class ECPrimitiveType : IECType
    {
        public ECPrimitiveType(string name) { Name = name; }
        public string Name { get; private set; }
        public override string ToString() { return Name; }
    }

    public interface IECProperty
    {
        string Name { get; }
        IECType Type { get; }
    }

    public class ECProperty : IECProperty
    {
        public ECProperty(string name, IECType type)
        {
            Name = name;
            Type = type;
        }
        public string Name { get; private set; }
        public IECType Type { get; private set; }
    }

    public interface IECClass
    {
        string Name { get; }
        IList<IECClass> BaseClasses { get; }
        void Add(IECProperty property);
        void AddBaseClass(IECClass baseClass);
        /// <summary>The class's own property of that name, else the first base class's; null if none.</summary>
        IECProperty FindProperty(string name);
        /// <summary>Own properties, then those of the base classes, each name once.</summary>
        IEnumerable<IECProperty> Properties { get; }
    }

    public class ECClass : IECClass
    {
        List<IECProperty> m_properties = new List<IECProperty>();
        List<IECClass> m_baseClasses = new List<IECClass>();

        public ECClass(string name) { Name = name; }
        public ECClass(string name, IECClass baseClass) : this(name)
        {
            if (null != baseClass)
                AddBaseClass(baseClass);
        }

        public string Name { get; private set; }
        public IList<IECClass> BaseClasses { get { return m_baseClasses.AsReadOnly(); } }

        public void Add(IECProperty property)
        {
            if (null != m_properties.Find(p => p.Name == property.Name))
                throw new ECObjectsException("Property " + property.Name + " already exists in class " + Name);
            m_properties.Add(property);
        }

        public void AddBaseClass(IECClass baseClass)
        {
            if (!m_baseClasses.Contains(baseClass))
                m_baseClasses.Add(baseClass);
        }

        public IECProperty FindProperty(string name)
        {
            IECProperty own = m_properties.Find(p => p.Name == name);
            if (null != own)
                return own;
            foreach (IECClass baseClass in m_baseClasses)
            {
                IECProperty inherited = baseClass.FindProperty(name);
                if (null != inherited)
                    return inherited;
            }
            return null;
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
    }

    public interface IECSchema
    {
        string Name { get; }
        /// <summary>The class of that name, or null.</summary>
        IECClass GetClass(string name);
        void AddClass(IECClass ecClass);
    }

    public class ECSchema : IECSchema
    {
        List<IECClass> m_classes = new List<IECClass>();

        public ECSchema(string name) { Name = name; }
        public string Name { get; private set; }

        public IECClass GetClass(string name)
        {
            return m_classes.Find(c => c.Name == name);
        }

        public void AddClass(IECClass ecClass)
        {
            if (null != GetClass(ecClass.Name))
                throw new ECObjectsException("Class " + ecClass.Name + " already exists in schema " + Name);
            m_classes.Add(ecClass);
        }
    }
}

namespace Bentley.ECObjects.Instance
{
    public interface IECPropertyValue
    {
        IECProperty Property { get; }
        /// <summary>The value as a .NET object; null when unset.</summary>
        object NativeValue { get; set; }
    }

    public interface IECInstance
    {
        string InstanceId { get; set; }
        IECClass ClassDefinition { get; }
        /// <summary>The value of the class's property of that name; null if the class has no such property.</summary>
        IECPropertyValue this[string propertyName] { get; }
    }

    public class ECInstance : IECInstance
    {
        class PropertyValue : IECPropertyValue
        {
            public PropertyValue(IECProperty property) { Property = property; }
            public IECProperty Property { get; private set; }
            public object NativeValue { get; set; }
        }

        Dictionary<string, PropertyValue> m_values = new Dictionary<string, PropertyValue>();

        public ECInstance(IECClass ecClass)
        {
            if (null == ecClass)
                throw new ArgumentNullException("ecClass");
            ClassDefinition = ecClass;
            InstanceId = Guid.NewGuid().ToString();
        }

        public string InstanceId { get; set; }
        public IECClass ClassDefinition { get; private set; }

        public IECPropertyValue this[string propertyName]
        {
            get
            {
                PropertyValue value;
                if (m_values.TryGetValue(propertyName, out value))
                    return value;
                IECProperty property = ClassDefinition.FindProperty(propertyName);
                if (null == property)
                    return null;
                value = new PropertyValue(property);
                m_values.Add(propertyName, value);
                return value;
            }
        }
    }

    public class ECInstanceList : List<IECInstance>
    {
    }
}
