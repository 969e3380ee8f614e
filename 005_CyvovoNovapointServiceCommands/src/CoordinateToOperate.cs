namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Coordinate to operate (x, y, z) and operated (adjusted coordinate)
    /// </summary>
    public struct CoordinateToOperate
    {
        /// <summary>
        /// The input coordinate is set by the caller. The three Operated fields hold the same point
        /// after the coordinate operation, in the same axis order.
        /// </summary>
        public double x;
        public double y;
        public double z;
        public double xOperated;
        public double yOperated;
        public double zOperated;
    }
}
