/*
 * Describes a turn from one net element, via a second, to a third, with positions on the first and
 * the last, and streams these after the base extent-type tag.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.LocationalAttributes
{
    public class TurnExtent : LocationalAttributeBase
    {
        public TurnExtent()
        {
            TypeOfExtent = ExtentType.TURN_EXTENT;
        }

        public int FromNetElementId { get; set; }

        public double FromPosition { get; set; }

        public int ViaNetElementId { get; set; }

        public int ToNetElementId { get; set; }

        public double ToPosition { get; set; }

        /// <summary>
        /// The layout after the 4-byte tag is fixed: int, double, int, int, double. Each record is
        /// therefore 32 bytes including the tag, and Decode reads the fields in this same order.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.FromNetElementId);
            stream.Write(this.FromPosition);
            stream.Write(this.ViaNetElementId);
            stream.Write(this.ToNetElementId);
            stream.Write(this.ToPosition);
        }

        public override void Decode(BinaryStream stream)
        {
            // This runs after CreateFromStream has read the tag, so the base call reads nothing.
            base.Decode(stream);
            int fromNetElementId;
            stream.Read(out fromNetElementId);
            this.FromNetElementId = fromNetElementId;
            double fromPosition;
            stream.Read(out fromPosition);
            this.FromPosition = fromPosition;
            int viaNetElementId;
            stream.Read(out viaNetElementId);
            this.ViaNetElementId = viaNetElementId;
            int toNetElementId;
            stream.Read(out toNetElementId);
            this.ToNetElementId = toNetElementId;
            double toPosition;
            stream.Read(out toPosition);
            this.ToPosition = toPosition;
        }
    }
}
