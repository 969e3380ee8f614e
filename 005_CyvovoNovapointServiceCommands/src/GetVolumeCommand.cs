/*
 * Requests the volume of an object identified by a string id and returns that volume with an error
 * code. Encode writes the header, the id and the result, and Decode reads them back in that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using Cyvovo.Novapoint.Service.Streaming;

    public class GetVolumeCommand : NovapointCommandBase
    {
        private GetVolumeCommandResult m_result = new GetVolumeCommandResult();

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(ObjectId);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string localstr;
            stream.Read(out localstr);
            // ObjectId is a string here, unlike the numeric ids of the other commands in these
            // files, so the reader must expect a string at this point.
            ObjectId = localstr;

            m_result.Decode(stream);
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_VOLUME;
            }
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

        public string ObjectId { get; set; }
    }

    public class GetVolumeCommandResult : ICommandResult
    {
        public GetVolumeCommandResult()
        {
            // A new result reports a volume of 0.0 and error code 0 until Decode fills it.
            Volume = 0.0;
            ErrorCode = 0;
        }

        public void Decode(BinaryStream stream)
        {
            int localint;
            double localdouble;

            // Unlike the other results here, Volume comes before ErrorCode on the wire. Encode
            // below writes the same order, and the two must stay in step.
            stream.Read(out localdouble);
            Volume = localdouble;

            stream.Read(out localint);
            ErrorCode = localint;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(Volume);
            stream.Write(ErrorCode);
        }

        public double Volume { get; set; }
        public int ErrorCode { get; set; }
    }
}
