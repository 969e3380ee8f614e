/*
 * Carries a kilometre value together with a from-alignment id and a to-alignment id, both 64-bit,
 * and receives a station in the embedded result. Encode writes the base header, FromAlignmentID,
 * ToAlignmentID and KM in that order, then the result. Decode reads them back in the same order
 * into the same instance.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetStationFromKMCommand : NovapointCommandBase
    {
        /// <summary>
        /// The reply lives inside the command, so Result returns it once Decode has filled it from
        /// the stream.
        /// </summary>
        private GetStationFromKMCommandResult m_result = new GetStationFromKMCommandResult();

        public GetStationFromKMCommand()
        {
            this.FromAlignmentID = 0;
            this.ToAlignmentID = 0;
            this.KM = 0.0;
        }

        #region ICommand Members

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get 
            {
                return CommandIds.GET_STATION_FROM_KM;
            }
        }
        #endregion

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(this.FromAlignmentID);
            stream.Write(this.ToAlignmentID);
            stream.Write(this.KM);
            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            double doubleParam;
            Int64 int64Param;

            // One Int64 local serves both ids, and the read order alone decides which id is which,
            // so swapping Encode's lines would swap the ids.
            stream.Read(out int64Param);
            this.FromAlignmentID = int64Param;
            stream.Read(out int64Param);
            this.ToAlignmentID = int64Param;
            stream.Read(out doubleParam);
            this.KM = doubleParam;

            this.m_result.Decode(stream);
        }

        public Int64 FromAlignmentID { get; set; }
        public Int64 ToAlignmentID { get; set; }
        public double KM { get; set; }

    }
}
