using System;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command for retreiving the long section features of a task
    /// </summary>
    public class GetLongSectionFeaturesCommand : NovapointCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetLongSectionFeaturesCommand()
            : base()
        {
            // The result must exist before Encode or Decode runs because both touch it after the
            // task id.
            m_result = new GetLongSectionFeaturesCommandResult();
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
            get { return CommandIds.GET_LONG_SECTION_FEATURES; }
        }

        /// <summary>
        /// Encode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public override void Encode(BinaryStream stream)
        {
            // The shared base fields precede the task id on the wire.
            base.Encode(stream);
            // The GUID is sent as a string and parsed back in Decode.
            stream.Write(TaskGUID.ToString());

            // The reply is appended after the arguments in the same stream.
            m_result.Encode(stream);
        }

        /// <summary>
        /// Decode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string tmp;

            stream.Read(out tmp);
            // An invalid GUID string throws here before the result is read.
            TaskGUID = new Guid(tmp);

            m_result.Decode(stream);
        }

        /// <summary>
        /// The task id of the task for which to get long section features
        /// </summary>
        public Guid TaskGUID
        {
            get;
            set;
        }


        private GetLongSectionFeaturesCommandResult m_result;
    }
}
