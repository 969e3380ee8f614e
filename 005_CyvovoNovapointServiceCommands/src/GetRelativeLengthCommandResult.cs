/*
 * Carries the answer to a relative-length query as an error code and a double, written and read in
 * that fixed order so both ends of the stream agree.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{    
    public class GetRelativeLengthCommandResult : ICommandResult
    {
        public GetRelativeLengthCommandResult()
        {
            this.ErrorCode = 0;
            this.RelativeLength = 0;
        }
        public void Encode(BinaryStream stream)
        {
            stream.Write(this.ErrorCode);            
            stream.Write(this.RelativeLength);
        }

        /// <summary>
        /// Reads the Int32 before the Double, the same order Encode writes them; swapping the two
        /// reads would misalign every later field.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            Int32 errorCode;
            stream.Read(out errorCode);
            this.ErrorCode = errorCode;

            Double relativeLength;
            stream.Read(out relativeLength);
            this.RelativeLength = relativeLength;
        }

        public double RelativeLength { get; set; }
        public int ErrorCode { get; set; }
    }
}
