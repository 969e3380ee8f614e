using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// A strategy is used to "invoke" a command
    /// </summary>
    public interface ICommandInvokerStrategy
    {
        /// <summary>
        /// Invokes a command
        /// </summary>
        /// <param name="commandToInvoke">The command that should be invoked</param>
        /// <returns>true or false</returns>
        bool Invoke(ICommand commandToInvoke);
    }
}
