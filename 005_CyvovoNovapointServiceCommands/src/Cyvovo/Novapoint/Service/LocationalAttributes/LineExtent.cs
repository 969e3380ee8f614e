/*
 * Describes a stretch along a net element, between start and end positions and stations, with
 * direction, side, height level, lane and measurement details. It streams these after the base
 * class's extent-type tag. Encode and Decode handle the same fields in the same order, so a change
 * to one must be mirrored in the other.
 */
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service.LocationalAttributes
{
    public class LineExtent : LocationalAttributeBase
    {
        public LineExtent()
        {
            TypeOfExtent = ExtentType.LINE_EXTENT;
        }

        public double StartPosition { get; set; }

        public double EndPosition { get; set; }

        public int NetElementId { get; set; }

        /// <summary>
        /// Defaults to WITH_T, while a new PointExtent starts at the zero value DIRECTION_NULL_T.
        /// </summary>
        public DirectionEnum Direction { get; set; } = DirectionEnum.WITH_T;

        public SidePositionEnum SidePos { get; set; }

        public HeightLevelEnum HeightLevel { get; set; }

        public string Lane { get; set; }

        public int MeasurementMethod { get; set; }

        public System.Guid AlignmentTaskGUID { get; set; }

        public double StartStation { get; set; }

        public double EndStation { get; set; }

        /// <summary>
        /// After the 4-byte tag come two doubles, an int, three 32-bit enum values, the lane as a
        /// length-prefixed string, an int, a 16-byte GUID and two doubles; with an empty lane the
        /// record is 76 bytes in all.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.StartPosition);
            stream.Write(this.EndPosition);
            stream.Write(this.NetElementId);
            stream.Write((uint)this.Direction);
            stream.Write((uint)this.SidePos);
            stream.Write((uint)this.HeightLevel);
            // A null lane is written as length 0 and read back as an empty string, not null.
            stream.Write(this.Lane);
            stream.Write(this.MeasurementMethod);
            stream.Write(this.AlignmentTaskGUID);
            stream.Write(this.StartStation);
            stream.Write(this.EndStation);
        }

        public override void Decode(BinaryStream stream)
        {
            // The base Decode reads nothing, so the stream must already be past the type tag,
            // where CreateFromStream leaves it.
            base.Decode(stream);
            double startPosition;
            stream.Read(out startPosition);
            this.StartPosition = startPosition;
            double endPosition;
            stream.Read(out endPosition);
            this.EndPosition = endPosition;
            int netElementId;
            stream.Read(out netElementId);
            this.NetElementId = netElementId;
            uint direction;
            stream.Read(out direction);
            this.Direction = (DirectionEnum)direction;
            uint sidePos;
            stream.Read(out sidePos);
            this.SidePos = (SidePositionEnum)sidePos;
            uint level;
            stream.Read(out level);
            this.HeightLevel = (HeightLevelEnum)level;
            string lane;
            stream.Read(out lane);
            this.Lane = lane;
            int measurementMethod;
            stream.Read(out measurementMethod);
            this.MeasurementMethod = measurementMethod;
            System.Guid guid;
            stream.Read(out guid);
            this.AlignmentTaskGUID = guid;
            double startStation;
            stream.Read(out startStation);
            this.StartStation = startStation;
            double endStation;
            stream.Read(out endStation);
            this.EndStation = endStation;
        }
    }
}
