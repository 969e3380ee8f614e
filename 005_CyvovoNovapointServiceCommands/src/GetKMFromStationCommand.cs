/*
 * Defines a request carrying two alignment ids as longs and a station as a double, plus a result
 * holding a KM value and an error code. Encode writes the base header, FromAlignmentID,
 * ToAlignmentID, Station, and then the result; Decode reads in the same sequence. The result
 * writes KM before ErrorCode, the reverse of the feature-type result in this namespace, which puts
 * ErrorCode first.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetKMFromStationCommand : NovapointCommandBase
    {

        /// <summary>
        /// This single instance is both what Result returns and what is streamed after the request
        /// fields.
        /// </summary>
        GetKMFromStationCommandResult m_result = new GetKMFromStationCommandResult();

        public GetKMFromStationCommand()
        {
            FromAlignmentID = 0;
            ToAlignmentID = 0;
            Station = 0d;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_KM_FROM_STATION;

        public override void Encode(BinaryStream stream)
        {
            // The two longs must come before the double, because Decode reads long, long, double.
            base.Encode(stream);
            stream.Write(FromAlignmentID);
            stream.Write(ToAlignmentID);
            stream.Write(Station);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            double station;
            // One long local serves both alignment ids, and each is stored before the next read.
            long id;
            stream.Read(out id);
            FromAlignmentID = id;
            stream.Read(out id);
            ToAlignmentID = id;
            stream.Read(out station);
            Station = station;

            m_result.Decode(stream);
        }

        public long FromAlignmentID
        {
            get; set;
        }
        public long ToAlignmentID
        {
            get; set;
        }
        public double Station
        {
            get; set;
        }
    }

    public class GetKMFromStationCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetKMFromStationCommandResult()
        {
            KM = 0d;
            ErrorCode = 0;
        }

        /// <summary>
        /// KM (a double) comes first and ErrorCode (an int) second. Decode reads exactly these
        /// types in this order, so changing either side breaks the other.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(KM);
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int result;
            double km;
            stream.Read(out km);
            KM = km;
            stream.Read(out result);
            ErrorCode = result;
        }

        public double KM
        {
            get; set;
        }
        public int ErrorCode
        {
            get; set;
        }
    }
}
