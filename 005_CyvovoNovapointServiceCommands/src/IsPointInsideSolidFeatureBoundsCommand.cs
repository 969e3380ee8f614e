/*
 * Asks whether a point lies inside the bounds of a solid feature given by a 64-bit id, and returns
 * an error code with a yes/no answer. The command hands itself to the invoker strategy. Encode
 * writes the header, the feature id, the point and then the result. Decode reads them back in that
 * order, decoding into the existing Point and result objects.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using Cyvovo.Novapoint.Service.Streaming;

    public class IsPointInsideSolidFeatureBoundsCommand : NovapointCommandBase
    {
        #region Private fields
        private IsPointInsideSolidFeatureBoundsCommandResult m_result;
        #endregion //Private fields

        /// <summary>
        /// Both objects are created here because Encode and Decode call into them without creating
        /// new ones.
        /// </summary>
        public IsPointInsideSolidFeatureBoundsCommand()
        {
            m_result = new IsPointInsideSolidFeatureBoundsCommandResult();
            PointToCheck = new Point();
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.ISPOINTINSIDESOLIDFEATUREBOUNDS;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(SolidFeatureId);
            // The point encodes itself, so the layout of this part of the stream is whatever Point
            // writes.
            PointToCheck.Encode(stream);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            long localLong;
            stream.Read(out localLong);
            SolidFeatureId = localLong;

            PointToCheck.Decode(stream);
            m_result.Decode(stream);
        }

        public long SolidFeatureId { get; set; }
        public Point PointToCheck { get; set; }
    }

    public class IsPointInsideSolidFeatureBoundsCommandResult : ICommandResult
    {
        public IsPointInsideSolidFeatureBoundsCommandResult()
        {
            // A new result carries -101 and false until its values are set or decoded.
            ErrorCode = -101;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);

            // IsInside follows the error code, and Decode reads the same two fields in the same
            // order.
            stream.Write(IsInside);
        }

        public void Decode(BinaryStream stream)
        {
            int localErrorCode;
            stream.Read(out localErrorCode);
            ErrorCode = localErrorCode;

            bool localBool;
            stream.Read(out localBool);
            IsInside = localBool;
        }

        public int ErrorCode { get; set; }
        public bool IsInside { get; set; }
    }
}
