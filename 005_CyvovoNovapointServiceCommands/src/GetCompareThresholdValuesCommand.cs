/*
 * Asks for the comparison threshold values. The command has no request fields of its own, so its
 * stream layout is the base header followed directly by the result. Encode and Decode differ only
 * in direction.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetCompareThresholdValuesCommand : NovapointCommandBase
    {
        #region methods
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_COMPARE_THRESHOLD_VALUES;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            m_result.Decode(stream);
        }
        #endregion

        /// <summary>
        /// Created with the command, so Result and both stream methods have an instance to work on.
        /// </summary>
        private GetCompareThresholdValuesCommandResult m_result = new GetCompareThresholdValuesCommandResult();
    }
}
