/*
 * A spatial section pairs a geometry kind (point, line string or polygon) with its ordered
 * SectionPoints. It is encoded as the kind as a uint, an int point count, then each point in list
 * order.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class SpatialSection : IStreaming
    {
        /// <summary>
        /// Unknown is 0, which is also the value a new instance holds. The uint base type matches
        /// the cast used when streaming.
        /// </summary>
        public enum SpatialSectionType : uint
        {
            Unknown,
            Point,
            LineString,
            Polygon
        }

        List<SectionPoint> m_points = new List<SectionPoint>();
        public List<SectionPoint> Points
        {
            get { return m_points; }
            set { m_points = value; }
        }

        private SpatialSectionType m_spatialSectionType;
        public SpatialSectionType SectionType
        {
            get { return m_spatialSectionType; }
            set { m_spatialSectionType = value; }
        }

        //////////////////////////////
        // Stream helper...
        //////////////////////////////
        public void Encode(BinaryStream stream)
        {
            stream.Write((uint)m_spatialSectionType);
            stream.Write(m_points.Count);
            foreach (SectionPoint point in m_points)
                point.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            uint spatialSectionType;
            stream.Read(out spatialSectionType);
            // The cast accepts any uint, so a value outside the four named members is kept as it
            // is.
            m_spatialSectionType = (SpatialSectionType)spatialSectionType;

            int count;
            stream.Read(out count);

            // A fresh list replaces the old one, so a list obtained earlier through Points is not
            // touched. A count of 0 or less gives an empty list.
            m_points = new List<SectionPoint>();
            for (int i = 0; i < count; i++)
            {
                SectionPoint point = new SectionPoint();
                m_points.Add(point);
                point.Decode(stream);
            }
        }
    }
}
