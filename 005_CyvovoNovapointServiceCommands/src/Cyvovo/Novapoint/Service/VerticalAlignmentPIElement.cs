/*
 * Holds a vertical alignment point given by an ElementsNo, a station, a height and a radius. It
 * streams them as a long followed by three doubles in that order, and exposes each as a
 * DataMapping-tagged property.
 */
using Cyvovo.Novapoint.Service.Attributes;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service

{
   public class VerticalAlignmentPIElement : IStreaming
    {
        long m_elementsNo = 0;
        double m_station;
        double m_height;
        double m_radius;

        //////////////////////////////
        // Constructor...
        //////////////////////////////
        public VerticalAlignmentPIElement()
        {
        }

        /// <summary>
        /// Sets all four values at once. The parameterless constructor leaves each of them at 0
        /// until properties or Decode fill them.
        /// </summary>
        public VerticalAlignmentPIElement(long elementsNo, double station,
                                          double height,
                                          double radius)
        {
            m_elementsNo = elementsNo;
            m_station = station;
            m_height = height;
            m_radius = radius;
        }

        public void Encode(BinaryStream stream)
        {
            // Decode reads the same four values in the same order. Any reordering would assign the
            // height to the station and so on down the line.
            stream.Write(m_elementsNo);
            stream.Write(m_station);
            stream.Write(m_height);
            stream.Write(m_radius);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_elementsNo);
            stream.Read(out m_station);
            stream.Read(out m_height);
            stream.Read(out m_radius);
        }

        /// <summary>
        /// Uses the same ElementsNo mapping identifiers as VerticalAlignmentElement.
        /// </summary>
        [DataMapping("ElementsNo", "ApiAlignment_ElementsNo")]
        public long ElementsNo
        {
            get { return m_elementsNo; }
            set { m_elementsNo = value; }
        }

        [DataMapping("Station", "ApiVerticalAlignment_RadiusPointField")]
        public double Station
        {
            get { return m_station; }
            set { m_station = value; }
        }

        [DataMapping("Height", "ApiVerticalAlignment_HeightField")]
        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        [DataMapping("Radius", "ApiVerticalAlignment_RadiusField")]

        public double Radius
        {
            get { return m_radius; }
            set { m_radius = value; }
        }
    }
}
