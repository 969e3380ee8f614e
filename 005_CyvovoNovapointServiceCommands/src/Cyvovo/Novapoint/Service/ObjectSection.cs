/*
 * Pairs an object id with the spatial sections cut from it and streams both: first the id, then
 * the section count, then each SpatialSection encoding itself. Decode reads the count before
 * building the list, so the count must match the sections that follow.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// The section through one object: its id and the spatial sections cut from it; streamed id,
    /// count, sections.
    /// </summary>
    public class ObjectSection : IStreaming
    {
        public long ObjectId { get; set; }

        public List<SpatialSection> SpatialSections { get; set; } = new List<SpatialSection>();

        public void Encode(BinaryStream stream)
        {
            stream.Write(ObjectId);
            // The count goes before the sections so Decode knows how many to read back.
            stream.Write(SpatialSections.Count);
            foreach (SpatialSection s in SpatialSections)
            {
                s.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out long objectId);
            ObjectId = objectId;
            stream.Read(out int count);
            // A fresh list replaces the old one, so decoding into a used instance drops its
            // earlier sections instead of appending.
            SpatialSections = new List<SpatialSection>();
            for (int i = 0; i < count; i++)
            {
                SpatialSection s = new SpatialSection();
                s.Decode(stream);
                SpatialSections.Add(s);
            }
        }
    }
}
