using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// A named section along a baseline, with its items and a min and max point.
    /// </summary>
    public class GetLongAndCrossSectionsData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetLongAndCrossSectionsData()
        {
            SectionName = "";
            BaseLineID = "";
            Items = new List<GetLongAndCrossSectionsDataItem>();
            // The points are created here because Encode and Decode call them without null checks.
            MaxPoint = new Point();
            MinPoint = new Point();
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            stream.Write(SectionName);
            stream.Write(BaseLineID);
            stream.Write(Items.Count);
            // Items are written in list order; each is self-delimiting, so there is no per-item
            // length.
            foreach (GetLongAndCrossSectionsDataItem list in Items)
                list.Encode(stream);

            // Max is written before min, reversed from the property order, and Decode reads them
            // in the same max-then-min order.
            MaxPoint.Encode(stream);
            MinPoint.Encode(stream);
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {
            string str;
            int count;
            stream.Read(out str);
            SectionName = str;
            stream.Read(out str);
            BaseLineID = str;
            // Clearing replaces items rather than appending them when an instance is decoded more
            // than once.
            Items.Clear();
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                GetLongAndCrossSectionsDataItem item = new GetLongAndCrossSectionsDataItem();
                item.Decode(stream);
                Items.Add(item);
            }
            // Decodes into the existing points, which must not be null.
            MaxPoint.Decode(stream);
            MinPoint.Decode(stream);
        }

        /// <summary>
        /// Gets or sets the section name
        /// </summary>
        public string SectionName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the baseline ID
        /// </summary>
        public string BaseLineID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the query result
        /// </summary>
        public List<GetLongAndCrossSectionsDataItem> Items
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the min point of this section
        /// </summary>
        public Point MinPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the max point of this section
        /// </summary>
        public Point MaxPoint
        {
            get;
            set;
        }

    }
}
