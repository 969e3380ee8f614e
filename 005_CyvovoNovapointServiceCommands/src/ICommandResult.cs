using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Base interface for command results.
    /// </summary>
    public interface ICommandResult : IStreaming
    {
        /// <summary>
        /// The status code; 0 for success.
        /// </summary>
        int ErrorCode { get; set; }
    }
}
