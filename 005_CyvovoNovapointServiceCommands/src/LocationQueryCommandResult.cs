using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result.
    /// </summary>
    public class LocationQueryCommandResult : ICommandResult
    {
        #region ICommandResult Members

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public void Encode(BinaryStream stream)
        {
            // The error code goes before the query, and Decode reads them in the same order.
            stream.Write(this.ErrorCode);
            this.LocationQuery.Encode(stream);
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);
            this.ErrorCode = errorCode;

            // Each decode builds a fresh LocationQuery rather than reusing the old one.
            var locationQuery = new LocationQuery();
            locationQuery.Decode(stream);
            this.LocationQuery = locationQuery;
        }

        #endregion

        public int ErrorCode { get; set; }
        public LocationQuery LocationQuery { get; set; } = new LocationQuery();
       
    }
}
