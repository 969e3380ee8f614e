/*
 * A command with no request fields: the stream holds the base header followed directly by the
 * result's error code. Invoke passes the command to the invoker strategy.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Implementation af ICommand til brug af modul-login.
    /// </summary>
    public class UseModuleLoginCommand : NovapointCommandBase
    {
        /// <summary>
        /// Created with the command; Decode overwrites this instance's error code rather than
        /// building a new result.
        /// </summary>
        private UseModuleLoginCommandResult m_result = new UseModuleLoginCommandResult();
        /// <summary>
        /// Opretter instans.
        /// </summary>
        public UseModuleLoginCommand()
        {
        }

        #region Implementering af ICommand
        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.USE_MODULE_LOGIN;

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // Nothing is written between the base header and the result, so Decode reads them back
            // in this same order.
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            m_result.Decode(stream);
        }
        #endregion
    }
}
