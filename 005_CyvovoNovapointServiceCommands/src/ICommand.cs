using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// abstract interface to "command"(latest version)
    /// </summary>
    public interface ICommand : IStreaming
    {
        /// <summary>
        /// Invoke a command object, by calling the invoker strategy with the command object
        /// </summary>
        /// <param name="invokerStrategy"></param>
        void Invoke(ICommandInvokerStrategy invokerStrategy);

        /// <summary>
        /// ver-of-ver, call after decode
        /// </summary>
        /// <returns></returns>
        bool DecodeVersion(BinaryStream stream, out string msg);

        /// <summary>
        /// Get the command result
        /// </summary>
        ICommandResult Result { get; }

        /// <summary>
        /// Get the command id
        /// </summary>
        CommandIds CommandId { get; }
    }
}
