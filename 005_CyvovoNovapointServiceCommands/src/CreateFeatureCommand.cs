using System;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class.
    /// </summary>
    public class CreateFeatureCommand : NovapointCommandBase
    {
        /// <summary>
        /// Defaults to an empty string, not null.
        /// </summary>
        private string m_featureName = "";
        private Guid m_TaskGUID = Guid.Empty;
        private CreateFeatureCommandResult m_result = new CreateFeatureCommandResult();
        private long m_featureTypeId;

        /// <summary>
        /// Invoke command via given invoker.
        /// </summary>
        /// <param name="invokerStrategy">Invoker to use.</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Command result.
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Unique command id.
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.CREATE_FEATURE; }
        }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public override void Encode(BinaryStream stream)
        {
            // Field order is base header, task GUID as text, type id, name, then the result.
            // Decode must read them in exactly this order.
            base.Encode(stream);
            // The GUID is sent as its string form, not as a raw Guid, and Decode parses it back
            // with new Guid(string).
            stream.Write(m_TaskGUID.ToString());
            stream.Write(m_featureTypeId);
            stream.Write(m_featureName);

            // The result travels inside the command, so both request and reply carry the same
            // layout.
            m_result.Encode(stream);
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string guid;
            stream.Read(out guid);
            // new Guid throws if the string is empty or badly formed, so the sender must always
            // write a valid GUID string.
            m_TaskGUID = new Guid(guid);

            stream.Read(out m_featureTypeId);
            stream.Read(out m_featureName);
            m_result.Decode(stream);
        }

        /// <summary>
        /// New feature id. Will be updated by command handler.
        /// </summary>
        public long FeatureTypeId
        {
            get { return m_featureTypeId; }
            set { m_featureTypeId = value; }
        }

        /// <summary>
        /// Feature name.
        /// </summary>
        public string Name
        {
            get { return m_featureName; }
            set { m_featureName = value; }
        }


        /// <summary>
        /// Nova task GUID.
        /// </summary>
        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }
    }
}
