/*
 * Holds a single error code that streams as one int.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// The result of he command <see cref="SetFeaturePropertiesCommand"/>.
    /// </summary>
    public class SetFeaturePropertiesCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SetFeaturePropertiesCommandResult()
        {
            // Starts at -100 and keeps that value until Decode reads the code from the stream.
            ErrorCode = -100;
        }

        /// <summary>Error code.</summary>
        public int ErrorCode { get; set; }
  
        #region Streaming
        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            int tmp;
            stream.Read(out tmp);
            ErrorCode = tmp;
        }
        #endregion Streaming
    }
}
