using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command for opening a temporary quadri
    /// </summary>
    public class OpenTempQuadriCommand : NovapointCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OpenTempQuadriCommand()
            : base()
        {
        }

        /// <summary>
        /// Invoke the command
        /// </summary>
        /// <param name="invokerStrategy">The command invokation strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Gets the command result
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Gets the Id of this command
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.OPEN_TEMP_QUADRI; }
        }

        /// <summary>
        /// Encode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The id is sent as a raw string, not parsed as a Guid, so any text passes through
            // unchecked.
            stream.Write(m_GUID);

            // The reply follows the id in the same message.
            m_result.Encode(stream);
        }

        /// <summary>
        /// Decode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string str;

            stream.Read(out str);
            // Stored as received, without parsing.
            m_GUID = str;

            m_result.Decode(stream);
        }

        /// <summary>
        /// The GUID of the quadri to open
        /// </summary>
        public string GUID
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        /// <summary>
        /// Empty until a quadri id is assigned.
        /// </summary>
        private string m_GUID = string.Empty;
        private OpenTempQuadriCommandResult m_result = new OpenTempQuadriCommandResult();
    }
}
