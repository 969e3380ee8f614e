/*
 * Describes a request that closes a temporary quadri identified by a GUID string. It is serialized
 * as the base command header, then the GUID, then its result object. Invoke hands the command to
 * an invoker strategy, and the result instance created with the command is carried in both
 * directions.
 */
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;



namespace Cyvovo.Novapoint.Service.Commands
{
    public class CloseTempQuadriCommand : NovapointCommandBase
    {
        public CloseTempQuadriCommand() : base()

        {

        }

        private string m_GUID = string.Empty;
        private CloseTempQuadriCommandResult m_result = new CloseTempQuadriCommandResult();

        public string GUID
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.CLOSE_TEMP_QUADRI; }
        }

        /// <summary>
        /// Field order here must match Decode exactly, because the stream carries no tags: header,
        /// GUID, result.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_GUID);
            m_result.Encode(stream);
        }


        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string sGUID = string.Empty;
            stream.Read(out sGUID);
            m_GUID = sGUID;
            m_result.Decode(stream);
        }

    }
}
