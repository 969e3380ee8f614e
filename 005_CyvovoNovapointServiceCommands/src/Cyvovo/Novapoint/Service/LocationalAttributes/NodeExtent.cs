/*
 * Identifies a node on a net element, with a height level and an optional point, and streams these
 * after the base extent-type tag.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.LocationalAttributes
{
    public class NodeExtent : LocationalAttributeBase
    {
        public NodeExtent()
        {
            TypeOfExtent = ExtentType.NODE_EXTENT;
        }

        public int NetElementId { get; set; }

        public HeightLevelEnum HeightLevel { get; set; }

        public Point Point { get; set; }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.NetElementId);
            stream.Write((uint)this.HeightLevel);
            // A one-byte presence flag precedes the point, so a null point costs a single byte and
            // is restored as null.
            stream.Write(this.Point != null);
            if (this.Point != null)
            {
                this.Point.Encode(stream);
            }
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int netElementId;
            stream.Read(out netElementId);
            this.NetElementId = netElementId;
            uint level;
            stream.Read(out level);
            this.HeightLevel = (HeightLevelEnum)level;
            bool p;
            stream.Read(out p);
            Point point = null;
            // Point data follows only when the flag is true; otherwise nothing more is read for
            // this extent.
            if (p)
            {
                point = new Point();
                point.Decode(stream);
            }
            this.Point = point;
        }
    }
}
