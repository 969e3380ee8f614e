/*
 * Requests the Quadri.DLL version number. The payload is the base header followed by the result;
 * decoding the result fills in its four version parts and its error code.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Implementation af ICommnad til at hente versionsnummeret på Quadri.DLL.
    /// </summary>
    public class VersionNumberQuadriDllCommand : NovapointCommandBase
    {
        private VersionNumberQuadriDllCommandResult m_result = null;
        /// <summary>
        /// Opretter instans af <see cref="VersionNumberQuadriDllCommand"/>.
        /// </summary>
        public VersionNumberQuadriDllCommand()
        {
            // The field starts as null and is set only here, so Result is non-null for the
            // command's whole lifetime.
            m_result = new VersionNumberQuadriDllCommandResult();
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
        public override CommandIds CommandId => CommandIds.VERSION_NUMBER_QUADRIDLL;

        /// <inheritdoc />
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // Nothing is written between the header and the result; Decode reads back in the same
            // order.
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
