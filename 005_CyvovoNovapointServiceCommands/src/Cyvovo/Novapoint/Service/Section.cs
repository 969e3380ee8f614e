/*
 * Holds the object sections found at one station and moves them through a BinaryStream. The stream
 * order is the station, then a flat set of object sections, then groups of object sections listed
 * under a long key. Encode and Decode mirror each other and must keep that order. Each collection
 * is written as an int count followed by its items. The flat dictionary's keys are not written;
 * Decode rebuilds them from each section's ObjectId.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class Section : IStreaming
    {
        //////////////////////////////
        // Stream helper...
        //////////////////////////////
        public void Encode(BinaryStream stream)
        {
            stream.Write(Station);
            EncodeObjectSections(stream, m_objectSections);
            EncodeComposedObjectSections(stream, m_composedObjectSections);
        }

        /// <summary>
        /// Only the values are written, so a dictionary key that differs from its section's
        /// ObjectId comes back as the ObjectId after a round trip.
        /// </summary>
        private static void EncodeObjectSections(BinaryStream stream, Dictionary<long, ObjectSection> objectSections)
        {
            stream.Write(objectSections.Count);
            foreach (var pair in objectSections)
                pair.Value.Encode(stream);
        }

        /// <summary>
        /// Layout for each group is the long key, the int list length, then that many sections. An
        /// empty list is written as its key plus a 0.
        /// </summary>
        private static void EncodeComposedObjectSections(BinaryStream stream, Dictionary<long, List<ObjectSection>> objectSections)
        {
            stream.Write(objectSections.Count);
            foreach (var pair in objectSections)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value.Count);
                foreach (ObjectSection os in pair.Value)
                    os.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_station);
            // Decode assigns new dictionaries instead of filling the current ones, so a dictionary
            // obtained earlier through a property keeps its old content.
            m_objectSections = DecodeObjectSections(stream);
            m_composedObjectSections = DecodeComposedObjectSections(stream);
        }

        private static Dictionary<long, ObjectSection> DecodeObjectSections(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            Dictionary<long, ObjectSection> sections = new Dictionary<long, ObjectSection>();
            for (int i = 0; i < count; i++)
            {
                ObjectSection os = new ObjectSection();
                os.Decode(stream);
                // Indexer assignment means two sections with the same ObjectId leave only the
                // later one. A count of 0 or less yields an empty dictionary.
                sections[os.ObjectId] = os;
            }
            return sections;
        }

        private static Dictionary<long, List<ObjectSection>> DecodeComposedObjectSections(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // The count read from the stream is also used as the initial capacity.
            Dictionary<long, List<ObjectSection>> objectSections = new Dictionary<long, List<ObjectSection>>(count);
            for (int i = 0; i < count; i++)
            {
                long key;
                stream.Read(out key);
                int innerCount;
                stream.Read(out innerCount);
                // A key that repeats in the stream replaces the list built for its earlier
                // occurrence.
                objectSections[key] = new List<ObjectSection>(innerCount);
                for (int ii = 0; ii < innerCount; ii++)
                {
                    ObjectSection os = new ObjectSection();
                    os.Decode(stream);
                    objectSections[key].Add(os);
                }
            }
            return objectSections;
        }

        private double m_station;
        public double Station
        {
            get { return m_station; }
            set { m_station = value; }
        }

        Dictionary<long, ObjectSection> m_objectSections = new Dictionary<long, ObjectSection>();
        public Dictionary<long, ObjectSection> ObjectSections
        {
            get { return m_objectSections; }
            set { m_objectSections = value; }
        }

        Dictionary<long, List<ObjectSection>> m_composedObjectSections = new Dictionary<long, List<ObjectSection>>();
        public Dictionary<long, List<ObjectSection>> ComposedObjectSections
        {
            get { return m_composedObjectSections; }
            set { m_composedObjectSections = value; }
        }
    }
}
