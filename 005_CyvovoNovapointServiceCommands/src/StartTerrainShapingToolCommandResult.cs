using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Result of the command <see cref="StartTerrainShapingToolCommand"/>
    /// </summary>
    public class StartTerrainShapingToolCommandResult : ICommandResult, IStreaming
    {
        #region Ctor
        /// <summary>
        /// Constructor for the Result.
        /// </summary>
        public StartTerrainShapingToolCommandResult()
        {
            // A new result reads as no error until a reply overwrites it.
            ErrorCode = 0;
        }
        #endregion Ctor

        #region Properties

        /// <summary>
        /// Error code: 0 = no error.
        /// </summary>
        public int ErrorCode { get; set; }
        #endregion Properties

        #region Streaming

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            // The payload is a single int.
            stream.Write(ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            stream.Read(out int tmp);
            ErrorCode = tmp;
        }
        #endregion Streaming
    }
}
