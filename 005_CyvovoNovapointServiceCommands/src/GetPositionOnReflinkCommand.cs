/*
 * Defines a request carrying an alignment id, a position type (Relative, Station or KM) and an X/Y
 * pair, plus a result with an error code and a double Position. Encode writes the base header,
 * AlignmentId, the position type as an int, X, Y and then the result; Decode mirrors that order.
 * The enum travels by its numeric value.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetPositionOnReflinkCommand : NovapointCommandBase
    {
        /// <summary>
        /// This instance backs Result and is streamed after the request fields.
        /// </summary>
        GetPositionOnReflinkCommandResult m_result = new GetPositionOnReflinkCommandResult();

        public GetPositionOnReflinkCommand()
        {
            AlignmentId = 0L;
            // Relative is the first member, so this default equals the enum's zero value.
            PositionType = RefLinkPositionType.Relative;
            X = 0d;
            Y = 0d;
        }

        /// <summary>
        /// Members get 0, 1 and 2 in declared order. Because the number is what is streamed,
        /// reordering them changes what older streams mean.
        /// </summary>
        public enum RefLinkPositionType : uint
        {
            Relative,
            Station,
            KM
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_POSITION_ON_REFLINK;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(AlignmentId);
            // The enum is sent as an int, so KM goes out as 2 and Relative as 0.
            stream.Write((int)PositionType);
            stream.Write(X);
            stream.Write(Y);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int i;
            long l;
            double d;
            stream.Read(out l);
            AlignmentId = l;
            stream.Read(out i);
            // The int is cast back with no range check. A value such as 5 yields a PositionType
            // that has no named member.
            PositionType = (RefLinkPositionType)i;
            stream.Read(out d);
            X = d;
            stream.Read(out d);
            Y = d;
            m_result.Decode(stream);
        }

        public long AlignmentId
        {
            get; set;
        }
        public RefLinkPositionType PositionType
        {
            get; set;
        }
        public double X
        {
            get; set;
        }
        public double Y
        {
            get; set;
        }
    }

    public class GetPositionOnReflinkCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetPositionOnReflinkCommandResult()
        {
            ErrorCode = 0;
            Position = 0d;
        }

        public void Encode(BinaryStream stream)
        {
            // ErrorCode comes before Position, matching Decode's int-then-double reads.
            stream.Write(ErrorCode);
            stream.Write(Position);
        }

        public void Decode(BinaryStream stream)
        {
            int result;
            stream.Read(out result);
            ErrorCode = result;
            double p;
            stream.Read(out p);
            Position = p;
        }

        public double Position
        {
            get; set;
        }
        public int ErrorCode
        {
            get; set;
        }
    }
}
