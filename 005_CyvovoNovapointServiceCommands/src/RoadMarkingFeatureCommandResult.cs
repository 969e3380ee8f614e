/*
 * Holds what comes back from a road marking feature request and serializes it to and from a
 * BinaryStream. Encode and Decode follow one fixed order: an int error code, three 64-bit ids, a
 * counted list of key/value pairs, a counted list of RoadmarkingData, then the reference line. Any
 * field added to one method must be added to the other at the same position.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Result of a <see cref="RoadMarkingFeatureCommand"/> .
    /// </summary>
    public class RoadMarkingFeatureCommandResult : ICommandResult, IStreaming
    {
        #region Ctor

        /// <inheritdoc />
        public RoadMarkingFeatureCommandResult()
        {
            // Stays at -100 until Decode overwrites it, so a result that was never decoded reports
            // -100 rather than 0.
            ErrorCode = -100;
            Attributes = new List<KeyValuePair<string, string>>();
            ReferenceLine = new Polyline();
            // The collections and the reference line start non-null, so Encode can read counts and
            // Decode can clear and refill them without null checks.
            Polygons = new List<RoadmarkingData>();
        }
        #endregion Ctor

        #region IStreaming

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
            // Each list is written as its count followed by its items, so two attributes stream as
            // 2, key1, value1, key2, value2.
            stream.Write(Attributes.Count);
            foreach (var i in Attributes)
            {
                stream.Write(i.Key);
                stream.Write(i.Value);
            }
            stream.Write(Polygons.Count);
            foreach (var polyline in Polygons)
            {
                polyline.Encode(stream);
            }
            // The reference line has no count prefix and is always written last, after every
            // polygon.
            ReferenceLine.Encode(stream);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            // tmp first carries the error code and is then reused for both list counts.
            int tmp;
            stream.Read(out tmp);
            ErrorCode = tmp;
            long l;
            stream.Read(out l);
            ObjectId = l;
            stream.Read(out l);
            TypeId = l;
            stream.Read(out l);
            Version = l;
            // Clearing first makes Decode replace the list rather than append to it when the same
            // result is decoded again.
            Attributes.Clear();
            stream.Read(out tmp);
            for (var i = 0; i < tmp; i++)
            {
                string key, value;
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }
            Polygons.Clear();
            stream.Read(out tmp);
            for (var i = 0; i < tmp; i++)
            {
                // Each polygon is decoded into a fresh instance, whereas the reference line below
                // is decoded into the existing object.
                var rd = new RoadmarkingData();
                rd.Decode(stream);
                Polygons.Add(rd);
            }
            ReferenceLine.Decode(stream);
        }
        #endregion IStreaming

        #region Properties

        /// <summary>Error code.</summary>
        public int ErrorCode { get; set; }

        /// <summary>Feature object Id.</summary>
        public Int64 ObjectId { get; set; }

        /// <summary>Type id.</summary>
        public Int64 TypeId { get; set; }

        /// <summary>Feature version.</summary>
        public Int64 Version { get; set; }

        /// <summary>List of attributes of the feature.</summary>
        public List<KeyValuePair<string, string> > Attributes { get; set; }

        /// <summary>Reference line.</summary>
        public Polyline ReferenceLine { get; set; }

        /// <summary>Polygons of the roadmarking.</summary>
        public List<RoadmarkingData> Polygons { get; set; }
        #endregion Properties

    }
}
