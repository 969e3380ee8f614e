/*
 * Requests WMS capabilities, streaming only the base header and the pyramid image options; the
 * result is not written to or read from this stream.
 */
namespace Cyvovo.Novapoint.Service.Commands.WMS
{
    public class GetCapabilitiesCommand : NovapointCommandBase
    {
        protected GetCapabilitiesCommandResult m_result = new GetCapabilitiesCommandResult();
        /// <summary>
        /// Default-constructed options are sent unless a derived command changes this protected
        /// field.
        /// </summary>
        protected BuildPyramidImageOptions m_options = new BuildPyramidImageOptions();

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
                return CommandIds.WMS_GET_CAPABILITIES;
            }
        }

        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            m_options.Encode(stream);
        }

        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);

            m_options.Decode(stream);
        }
    }
}
