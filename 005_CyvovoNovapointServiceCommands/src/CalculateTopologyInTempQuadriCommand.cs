/*
 * Carries a request identified by a GUID string, together with its embedded result, through a
 * binary stream. Encode writes the base header, then the GUID, then the result. Decode reads them
 * back in exactly that order, so both sides must keep the same sequence. Invoke passes the command
 * to the strategy with its concrete type, so overload resolution picks the handler for this
 * command.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CalculateTopologyInTempQuadriCommand : NovapointCommandBase
    {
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
                return CommandIds.CALCULATE_TOPOLOGY_TEMP_QUADRI;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_GUID);

            // The result travels inside the same message, after the request fields.
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string strGuid;
            stream.Read(out strGuid);
            m_GUID = strGuid;

            m_result.Decode(stream);
        }

        public string GUID
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        private string m_GUID = string.Empty;
        private CalculateTopologyInTempQuadriCommandResult m_result = new CalculateTopologyInTempQuadriCommandResult();
    }
}
