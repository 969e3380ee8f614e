/*
 * A validation request with no fields of its own: the stream carries only the base header and the
 * result, and decoding the result brings back a count of invalid features and an error code.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Implementation af ICommnad til validering af projektet.
    /// </summary>
    public class ValidateProjectCommand : NovapointCommandBase
    {
        /// <summary>
        /// Created once; Decode fills this instance in place.
        /// </summary>
        private ValidateProjectCommandResult m_result = new ValidateProjectCommandResult();
        /// <summary>
        /// Opretter instans af <see cref="ValidateProjectCommand"/>.
        /// </summary>
        public ValidateProjectCommand()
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
        public override CommandIds CommandId => CommandIds.VALIDATE_PROJECT;

        /// <inheritdoc />
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // The result follows the header directly, so writer and reader must both expect no
            // request fields in between.
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);

            m_result.Decode(stream);
        }

        #endregion
    }
}
