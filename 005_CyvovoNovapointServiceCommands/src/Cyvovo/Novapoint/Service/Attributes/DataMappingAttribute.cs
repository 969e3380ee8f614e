using System;

namespace Cyvovo.Novapoint.Service.Attributes
{
    /// <summary>
    /// Names a property for data mapping and gives the resource key of its display text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataMappingAttribute : Attribute
    {
        public DataMappingAttribute(string name, string resourceKey)
        {
            Name = name;
            ResourceKey = resourceKey;
        }

        public string Name { get; }

        public string ResourceKey { get; }
    }
}
