using System.Collections.Generic;
using System.Linq;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// One quantity data, it is a list
    /// </summary>
    public struct QuantityValue
    {
        /// <summary>
        /// The virtual volume.
        /// </summary>
        public double volume;
        /// <summary>
        /// The virtual area.
        /// </summary>
        public double area;
        /// <summary>
        /// The virtual length.
        /// </summary>
        public double length;
        /// <summary>
        /// The solid feature guid.
        /// </summary>
        public string featureId;
    }

    /// <summary>
    /// Quantity value list for specified range of road
    /// </summary>
    public struct QuantityValueList
    {
        /// <summary>
        /// Start station of road.
        /// </summary>
        public double from;
        /// <summary>
        /// end station of road.
        /// </summary>
        public double to;
        /// <summary>
        /// The Quantity Value List.
        /// </summary>
        public List<QuantityValue> quantityValues;
    }
}
