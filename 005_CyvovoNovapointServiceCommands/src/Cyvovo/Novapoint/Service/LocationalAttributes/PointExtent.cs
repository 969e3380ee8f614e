/*
 * Describes a single position on a net element with direction, side, lane, station and an
 * alignment GUID. It streams these after the base extent-type tag, with Encode and Decode in
 * matching order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.LocationalAttributes
{
    public class PointExtent : LocationalAttributeBase
    {
        public PointExtent()
        {
            TypeOfExtent = ExtentType.POINT_EXTENT;
        }

        public double Position { get; set; }

        public int NetElementId { get; set; }

        public DirectionEnum Direction { get; set; }

        public SidePositionEnum SidePos { get; set; }

        public string Lane { get; set; }

        public double Station { get; set; }

        public System.Guid AlignmentTaskGUID { get; set; }

        /// <summary>
        /// After the 4-byte tag come a double, an int, two 32-bit enum values, the lane string, a
        /// double and a 16-byte GUID; with an empty lane the record is 52 bytes. Here the GUID
        /// comes after the station, the reverse of LineExtent's order.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.Position);
            stream.Write(this.NetElementId);
            stream.Write((uint)this.Direction);
            stream.Write((uint)this.SidePos);
            stream.Write(this.Lane);
            stream.Write(this.Station);
            stream.Write(this.AlignmentTaskGUID);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            double position;
            stream.Read(out position);
            this.Position = position;
            int netElementId;
            stream.Read(out netElementId);
            this.NetElementId = netElementId;
            uint direction;
            stream.Read(out direction);
            this.Direction = (DirectionEnum)direction;
            uint sidePos;
            stream.Read(out sidePos);
            this.SidePos = (SidePositionEnum)sidePos;
            string lane;
            // A lane written from null or empty comes back as an empty string.
            stream.Read(out lane);
            this.Lane = lane;
            double station;
            stream.Read(out station);
            this.Station = station;
            System.Guid guid;
            stream.Read(out guid);
            this.AlignmentTaskGUID = guid;
        }
    }
}
