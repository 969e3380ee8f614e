/*
 * Holds one section point as three doubles: height, distance and profile number. It streams them
 * in that fixed order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class SectionPoint : IStreaming
    {
        private double m_height;
        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        private double m_distance;
        public double Distance
        {
            get { return m_distance; }
            set { m_distance = value; }
        }

        private double m_profileNumber;
        public double ProfileNumber
        {
            get { return m_profileNumber; }
            set { m_profileNumber = value; }
        }

        //////////////////////////////
        // Stream helper...
        //////////////////////////////
        public void Encode(BinaryStream stream)
        {
            // Decode reads the same three doubles in the same order. Reordering either side shifts
            // every value that follows in the stream, for example height would be read as
            // distance.
            stream.Write(m_height);
            stream.Write(m_distance);
            stream.Write(m_profileNumber);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_height);
            stream.Read(out m_distance);
            stream.Read(out m_profileNumber);
        }
    }
}
