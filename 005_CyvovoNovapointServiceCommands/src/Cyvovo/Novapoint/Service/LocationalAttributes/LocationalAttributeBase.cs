/*
 * Base for four kinds of locational extent, each with a fixed numeric tag. Every extent is written
 * as its 32-bit tag followed by the subclass's fields. CreateFromStream reads the tag, builds the
 * matching subclass and lets it decode the rest, which is why the base Decode reads nothing.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.LocationalAttributes
{
    public abstract class LocationalAttributeBase : IStreaming
    {
        /// <summary>
        /// Each subclass constructor sets this, and its numeric value is the tag that Encode writes
        /// first.
        /// </summary>
        public ExtentType TypeOfExtent { get; internal set; }

        public enum ExtentType : uint
        {
            POINT_EXTENT = 1,
            LINE_EXTENT = 2,
            TURN_EXTENT = 3,
            NODE_EXTENT = 4
        };

        public enum SidePositionEnum : uint
        {
            SIDEPOS_NULL_T = 0,
            SIDEPOS_LEFT_T = 1,
            SIDEPOS_RIGHT_T = 2,
            SIDEPOS_LEFT_AND_RIGHT_T = 3,
            SIDEPOS_MIDDLE_T = 4,
            SIDEPOS_CROSSING_T = 5,
            SIDEPOS_MIDDLE_LEFT_T = 6,
            SIDEPOS_MIDDLE_RIGHT_T = 7,
            SIDEPOS_LEFT_ACCESS_T = 8,
            SIDEPOS_RIGHT_ACCESS_T = 9,
            SIDEPOS_ROUNDABOUT_CENTRE_T = 10,
            SIDEPOS_LONGITUDINAL_T = 11
        }

        public enum HeightLevelEnum : uint
        {
            LEVEL_NULL_T = 0,
            LEVEL_OVER_T = 1,
            LEVEL_ON_T = 2,
            LEVEL_UNDER_T = 3
        };

        public enum DirectionEnum : uint
        {
            DIRECTION_NULL_T = 0x0,
            WITH_T = 0x1,
            TOWARDS_T = 0x2
        };

        public virtual void Encode(BinaryStream stream)
        {
            stream.Write((uint)this.TypeOfExtent);
        }

        public virtual void Decode(BinaryStream stream)
        {

        }

        public static LocationalAttributeBase CreateFromStream(BinaryStream stream){
            LocationalAttributeBase locationalAttribute;
            uint type;
            stream.Read(out type);
            // For example, a tag of 2 yields a LineExtent, whose Decode then reads its fields.
            switch ((ExtentType)type)
            {
                case ExtentType.POINT_EXTENT:
                    locationalAttribute = new PointExtent();
                    break;
                case ExtentType.LINE_EXTENT:
                    locationalAttribute = new LineExtent();
                    break;
                case ExtentType.TURN_EXTENT:
                    locationalAttribute = new TurnExtent();
                    break;
                case ExtentType.NODE_EXTENT:
                    locationalAttribute = new NodeExtent();
                    break;
                default:
                    // An unknown tag returns null after its 4 bytes have been consumed, leaving
                    // the rest of that record unread.
                    return null;
            }
            locationalAttribute.Decode(stream);
            return locationalAttribute;
        }

    }
}
