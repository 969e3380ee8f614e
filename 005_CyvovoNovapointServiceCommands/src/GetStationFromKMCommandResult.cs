/*
 * Holds a station value and an error code, streamed as a double followed by an int; Decode must
 * read them in that same order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetStationFromKMCommandResult : ICommandResult
    {
        public GetStationFromKMCommandResult()
        {
            // Both start at zero until Decode or a caller sets them.
            this.Station = 0;
            this.ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.Station);            
            stream.Write(this.ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int sizeofResult;
            double doupleParam;
            stream.Read(out doupleParam);
            this.Station = doupleParam;

            stream.Read(out sizeofResult);
            this.ErrorCode = sizeofResult;
        }

        public double Station { get; set; }
        public int ErrorCode { get; set; }
    }
}
