/*
 * Pairs a Point position with a bulge value and streams the bulge right after the base point's
 * fields.
 */
using Cyvovo.Novapoint.Service.Attributes;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class PolylineVertex : Point

    {
        double m_bulge;

        /// <summary>
        /// Parameterless construction leaves the bulge at 0 until a setter or Decode fills it.
        /// </summary>
        public PolylineVertex() { }

        public PolylineVertex(double x, double y, double z, double bulge)
            : base(x, y, z)
        {
            m_bulge = bulge;
        }

        //////////////////////////////
        // Stream helper...
        //////////////////////////////
        public override void Encode(BinaryStream stream)
        {
            // The base point's fields go first and the bulge last. Decode reads in the same order,
            // so the two methods must change together or every later value in the stream shifts.
            base.Encode(stream);
            stream.Write(m_bulge);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_bulge);
        }

        [DataMapping("Bulge", "ApiAlignment_BulgeField")]

        public double Bulge
        {
            get { return m_bulge; }
            set { m_bulge = value; }
        }
    }
}
