/*
 * Holds one horizontal alignment element in eleven private fields, exposed one to one through
 * properties that each carry a DataMapping attribute. Encode and Decode move the same fields
 * through a BinaryStream in one fixed order, reading straight into the fields rather than through
 * the properties. The element kind crosses the stream as a uint and is cast back to ElementType.
 */
using Cyvovo.Novapoint.Service.Attributes;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// One horizontal alignment element; eleven fields streamed in a fixed order with no tag, so
    /// Encode and Decode must change together.
    /// </summary>
    public class HorizontalAlignmentElement : IStreaming
    {
        /// <summary>
        /// Streamed as its uint value. A new element's m_type is 0, which names no member, until it
        /// is set or decoded.
        /// </summary>
        public enum ElementType : uint
        {
            LINE_HORIZONTAL = 1,
            ARC_HORIZONTAL = 2,
            CLOTHOID_HORIZONTAL = 3
        }

        /// <summary>
        /// Written first by Encode and read first by Decode; the field order in both methods is the
        /// whole wire layout.
        /// </summary>
        long m_elementNo = 0;
        ElementType m_type;
        double m_fromStation;
        double m_toStation;
        double m_startX;
        double m_startY;
        double m_endX;
        double m_endY;
        double m_fromRadius;
        double m_toRadius;
        double m_param;

        //////////////////////////////
        // Stream helper...
        //////////////////////////////
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_elementNo);
            // The enum goes out as a uint so its width on the stream is fixed; Decode reads it
            // back with the same width.
            stream.Write((uint)m_type);
            stream.Write(m_fromStation);
            stream.Write(m_toStation);
            stream.Write(m_startX);
            stream.Write(m_startY);
            stream.Write(m_endX);
            stream.Write(m_endY);
            stream.Write(m_fromRadius);
            stream.Write(m_toRadius);
            stream.Write(m_param);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_elementNo);
            // An enum field cannot be the out target of the uint read, so the value passes through
            // a local first.
            uint type;
            stream.Read(out type);
            // The cast takes any uint without checking it, so a value other than 1, 2 or 3 gives
            // an ElementType that names no member rather than an error.
            m_type = (ElementType)type;
            // From here on the nine doubles follow in the same order Encode writes them: stations,
            // start point, end point, radii, then m_param.
            stream.Read(out m_fromStation);
            stream.Read(out m_toStation);
            stream.Read(out m_startX);
            stream.Read(out m_startY);
            stream.Read(out m_endX);
            stream.Read(out m_endY);
            stream.Read(out m_fromRadius);
            stream.Read(out m_toRadius);
            stream.Read(out m_param);
        }

        [DataMapping("ElementNo", "ApiAlignment_ElementsNo")]
        public long ElementNo
        {
            get { return m_elementNo; }
            set { m_elementNo = value; }
        }

        [DataMapping("HorizontalElementType", "ApiAlignment_ElementTypeField")]
        public ElementType HorizontalElementType
        {
            get { return m_type; }
            set { m_type = value; }
        }

        [DataMapping("FromStation", "ApiHorizontalAlignment_FromStationField")]
        public double FromStation
        {
            get { return m_fromStation; }
            set { m_fromStation = value; }
        }

        [DataMapping("ToStation", "ApiHorizontalAlignment_ToStationField")]
        public double ToStation
        {
            get { return m_toStation; }
            set { m_toStation = value; }
        }

        [DataMapping("StartX", "ApiHorizontalAlignment_StartXField")]
        public double StartX
        {
            get { return m_startX; }
            set { m_startX = value; }
        }

        [DataMapping("StartY", "ApiHorizontalAlignment_StartYField")]
        public double StartY
        {
            get { return m_startY; }
            set { m_startY = value; }
        }

        [DataMapping("EndX", "ApiHorizontalAlignment_EndXField")]
        public double EndX
        {
            get { return m_endX; }
            set { m_endX = value; }
        }

        [DataMapping("EndY", "ApiHorizontalAlignment_EndYField")]
        public double EndY
        {
            get { return m_endY; }
            set { m_endY = value; }
        }

        [DataMapping("FromRadius", "ApiHorizontalAlignment_FromRadiusField")]
        public double FromRadius
        {
            get { return m_fromRadius; }
            set { m_fromRadius = value; }
        }

        [DataMapping("ToRadius", "ApiHorizontalAlignment_ToRadiusField")]
        public double ToRadius
        {
            get { return m_toRadius; }
            set { m_toRadius = value; }
        }

        [DataMapping("Param", "ApiHorizontalAlignment_ParamField")]
        public double Param
        {
            get { return m_param; }
            set { m_param = value; }
        }
    }
}
