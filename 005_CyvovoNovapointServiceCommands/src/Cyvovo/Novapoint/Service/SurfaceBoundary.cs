/*
 * Describes a surface boundary made of one outer polyline, any number of inner polylines and a
 * representation point. It also holds two lists that pair a string key with a polyline. Encode
 * writes, in order: the outer polyline, an int count with the inner polylines, the representation
 * point, then the keyed outer list and the keyed inner list. Each keyed list is written as a count
 * followed by key and polyline pairs. Decode reads the same sequence. It reuses the existing outer
 * polyline and point objects and refills or replaces the lists.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class SurfaceBoundary : IStreaming
    {
        /// <summary>
        /// These non-null defaults let Encode be called on a freshly constructed boundary.
        /// </summary>
        private Polyline m_outerPolygon = new Polyline();
        public Polyline OuterPolygon
        {
            get { return m_outerPolygon; }
            set { m_outerPolygon = value; }
        }

        private List<Polyline> m_innerPolygons = new List<Polyline>();
        public List<Polyline> InnerPolygons
        {
            get { return m_innerPolygons; }
            set { m_innerPolygons = value; }
        }

        private Point m_representationPoint = new Point();
        public Point RepresentationPoint
        {
            get { return m_representationPoint; }
            set { m_representationPoint = value; }
        }

        private string m_associatedRepresentationPointID = "";
        public string AssociatedRepresentationPointID
        {
            get { return m_associatedRepresentationPointID; }
            set { m_associatedRepresentationPointID = value; }
        }

        /// <summary>
        /// A list of pairs rather than a dictionary, so repeated keys and their order survive a
        /// round trip.
        /// </summary>
        private List<KeyValuePair<string, Polyline>> m_associatedOuterPolygons = new List<KeyValuePair<string, Polyline>>();
        public List<KeyValuePair<string, Polyline>> AssociatedOuterPolygons
        {
            get { return m_associatedOuterPolygons; }
            set { m_associatedOuterPolygons = value; }
        }

        private List<KeyValuePair<string, Polyline>> m_associatedInnerPolygons = new List<KeyValuePair<string, Polyline>>();
        public List<KeyValuePair<string, Polyline>> AssociatedInnerPolygons
        {
            get { return m_associatedInnerPolygons; }
            set { m_associatedInnerPolygons = value; }
        }

        //////////////////////////////
        // Stream helper...
        //////////////////////////////

        public void Encode(BinaryStream stream)
        {

            // The outer polyline is written with no count in front, because exactly one is always
            // present.
            m_outerPolygon.Encode(stream);
            int innerPolyCount = m_innerPolygons.Count;
            stream.Write(innerPolyCount);
            foreach (Polyline poly in m_innerPolygons)
            {
                poly.Encode(stream);
            }

            m_representationPoint.Encode(stream);
            EncodeAssociated(ref stream, m_associatedOuterPolygons);
            EncodeAssociated(ref stream, m_associatedInnerPolygons);
        }

        /// <summary>
        /// Layout is an int count, then for each pair the key string followed by the polyline's own
        /// encoding. An empty list writes only the 0 count.
        /// </summary>
        void EncodeAssociated(ref BinaryStream stream, List<KeyValuePair<string, Polyline>> associated)
        {
            stream.Write(associated.Count);
            foreach (KeyValuePair<string, Polyline> poly in associated)
            {
                stream.Write(poly.Key);
                poly.Value.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            // Decodes into the existing outer polyline and representation point objects, so any
            // reference to them held elsewhere sees the new values. The inner polylines get a new
            // list instead.
            m_outerPolygon.Decode(stream);
            int innerPolyCount = 0;
            stream.Read(out innerPolyCount);
            m_innerPolygons = new List<Polyline>();
            for (int i = 0; i < innerPolyCount; i++)
            {
                Polyline poly = new Polyline();
                m_innerPolygons.Add(poly);
                poly.Decode(stream);
            }

            // The representation point must be read after the inner polylines and before the keyed
            // lists, matching the order Encode uses.
            m_representationPoint.Decode(stream);
            DecodeAssociated(ref stream, m_associatedOuterPolygons);
            DecodeAssociated(ref stream, m_associatedInnerPolygons);
        }

        void DecodeAssociated(ref BinaryStream stream, List<KeyValuePair<string, Polyline>> associated)
        {
            int associatedCount;
            stream.Read(out associatedCount);
            // The caller's list is cleared and refilled rather than replaced, so the same list
            // instance that the property returns holds the decoded pairs.
            associated.Clear();
            for (int i = 0; i < associatedCount; i++)
            {
                string key;
                stream.Read(out key);
                Polyline poly = new Polyline();
                poly.Decode(stream);
                KeyValuePair<string, Polyline> tmp = new KeyValuePair<string, Polyline>(key, poly);
                associated.Add(tmp);
            }
        }
    }
}
