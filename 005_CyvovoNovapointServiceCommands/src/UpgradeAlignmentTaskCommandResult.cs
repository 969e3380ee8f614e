using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Result af commando <see cref="UpgradeAlignmentTaskCommand"/>
    /// </summary>
    public class UpgradeAlignmentTaskCommandResult : ICommandResult
    {
        /// <summary>
        /// Opretter instans.
        /// </summary>
        public UpgradeAlignmentTaskCommandResult()
        {
            // Zero is the starting code until Decode overwrites it with the value read from the
            // stream.
            ErrorCode = 0;
        }

        /// <summary>
        /// Encode result.
        /// </summary>
        /// <param name="stream"></param>
        public void Encode(BinaryStream stream)
        {
            // The result is a single int on the wire, so Decode must read exactly one int to stay
            // aligned with the writer.
            stream.Write(ErrorCode);
        }

        /// <summary>
        /// Decode commando.
        /// </summary>
        /// <param name="stream"></param>
        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);
            ErrorCode = errorCode;
        }
        #region Properties

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public int ErrorCode { get; set; }

        #endregion
    }
}
