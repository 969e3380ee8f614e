/*
 * Defines a request carrying a long reflink id and a double station. Encode writes the base
 * header, ReflinkId, Station and then the result object. Decode reads the same sequence, so the
 * answer travels in the same stream as the request.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetRelativeLengthCommand : NovapointCommandBase
    {
        /// <summary>
        /// This one result instance is what Result returns and what Encode and Decode stream after
        /// Station.
        /// </summary>
        GetRelativeLengthCommandResult m_result = new GetRelativeLengthCommandResult();

        public GetRelativeLengthCommand()
        {
            ReflinkId = 0L;
            Station = 0d;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_RELATIVELENGTH;

        public override void Encode(BinaryStream stream)
        {
            // The long must precede the double, because Decode reads a long and then a double
            // before handing the rest to the result.
            base.Encode(stream);
            stream.Write(ReflinkId);
            stream.Write(Station);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            long id;
            stream.Read(out id);
            ReflinkId = id;
            double v;
            stream.Read(out v);
            Station = v;
            m_result.Decode(stream);
        }

        public long ReflinkId
        {
            get; set;
        }
        public double Station
        {
            get; set;
        }
    }
}
