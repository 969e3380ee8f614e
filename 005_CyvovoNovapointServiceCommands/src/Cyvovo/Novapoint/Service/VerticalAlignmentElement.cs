/*
 * Holds one element of a vertical alignment: a line, arc or parabola between a start and end
 * station, with start and end elevation, start gradient, a convex flag and a constant, plus an
 * ElementsNo. Encode writes the nine fields in declaration order and Decode reads them back in
 * that same order. The field list and both methods must therefore change together. Each field is
 * also exposed as a property tagged with a DataMapping attribute that carries a name and a second
 * identifier string.
 */
using Cyvovo.Novapoint.Service.Attributes;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class VerticalAlignmentElement : IStreaming
    {
        /// <summary>
        /// The values start at 1, so the default 0 held by a new instance matches none of the named
        /// members.
        /// </summary>
        public enum ElementType : uint
        {
            LINE_VERTICAL = 1,
            ARC_VERTICAL = 2,
            PARABOLA_VERTICAL = 3
        }

        /// <summary>
        /// Field order here matches the stream order used by Encode and Decode.
        /// </summary>
        long m_elementsNo = 0;
        ElementType m_type;
        double m_startStation;
        double m_endStation;
        double m_startElevation;
        double m_endElevation;
        double m_startGradient;
        bool m_convex;
        double m_constant;

        //////////////////////////////
        // Stream helper...
        //////////////////////////////
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_elementsNo);
            // The type is written as its uint value. Decode casts it back without checking that it
            // is one of the three members.
            stream.Write((uint)m_type);
            stream.Write(m_startStation);
            stream.Write(m_endStation);
            stream.Write(m_startElevation);
            stream.Write(m_endElevation);
            stream.Write(m_startGradient);
            // The convex flag sits between the gradient and the constant, so a reader must consume
            // it as a bool at this point to stay aligned.
            stream.Write(m_convex);
            stream.Write(m_constant);
        }

        public void Decode(BinaryStream stream)
        {
            // Decode mirrors Encode field by field. For example, reading the start gradient before
            // the end elevation would swap those two values without any error.
            stream.Read(out m_elementsNo);
            uint type;
            stream.Read(out type);
            m_type = (ElementType)type;
            stream.Read(out m_startStation);
            stream.Read(out m_endStation);
            stream.Read(out m_startElevation);
            stream.Read(out m_endElevation);
            stream.Read(out m_startGradient);
            stream.Read(out m_convex);
            stream.Read(out m_constant);
        }

        [DataMapping("ElementsNo", "ApiAlignment_ElementsNo")]
        public long ElementsNo
        {
            get { return m_elementsNo; }
            set { m_elementsNo = value; }
        }

        /// <summary>
        /// The property name differs from its field name, and the DataMapping name follows the
        /// property.
        /// </summary>
        [DataMapping("VerticalElementType", "ApiAlignment_ElementTypeField")]
        public ElementType VerticalElementType
        {
            get { return m_type; }
            set { m_type = value; }
        }

        [DataMapping("StartStation", "ApiVerticalAlignment_StartStationField")]
        public double StartStation
        {
            get { return m_startStation; }
            set { m_startStation = value; }
        }

        [DataMapping("EndStation", "ApiVerticalAlignment_EndStationField")]
        public double EndStation
        {
            get { return m_endStation; }
            set { m_endStation = value; }
        }

        [DataMapping("StartElevation", "ApiVerticalAlignment_StartElevationField")]
        public double StartElevation
        {
            get { return m_startElevation; }
            set { m_startElevation = value; }
        }

        [DataMapping("EndElevation", "ApiVerticalAlignment_EndElevationField")]
        public double EndElevation
        {
            get { return m_endElevation; }
            set { m_endElevation = value; }
        }

        [DataMapping("StartGradient", "ApiVerticalAlignment_StartGradientField")]
        public double StartGradient
        {
            get { return m_startGradient; }
            set { m_startGradient = value; }
        }

        [DataMapping("Convex", "ApiVerticalAlignment_ConvexField")]
        public bool Convex
        {
            get { return m_convex; }
            set { m_convex = value; }
        }

        [DataMapping("Constant", "ApiVerticalAlignment_ConstantField")]
        public double Constant
        {
            get { return m_constant; }
            set { m_constant = value; }
        }
    }
}
