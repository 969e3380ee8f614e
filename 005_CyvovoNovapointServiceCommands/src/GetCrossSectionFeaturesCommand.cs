using System;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command for retreiving the cross section features of a task
    /// </summary>
    public class GetCrossSectionFeaturesCommand : NovapointCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetCrossSectionFeaturesCommand()
            : base()
        {
            // The result is created up front because Encode and Decode always write or read it
            // after the task id.
            m_result = new GetCrossSectionFeaturesCommandResult();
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
            get { return CommandIds.GET_CROSS_SECTION_FEATURES; }
        }

        /// <summary>
        /// Encode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public override void Encode(BinaryStream stream)
        {
            // The base fields come first so the receiver can read the shared header before the
            // command-specific task id.
            base.Encode(stream);
            // The GUID travels as its string form and is parsed back with new Guid(string) in
            // Decode.
            stream.Write(TaskGUID.ToString());

            // The result is carried in the same message right after the arguments, so one stream
            // holds both request and reply.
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
            // Throws if the string is not a valid GUID; nothing after this point in the stream is
            // read in that case.
            TaskGUID = new Guid(tmp);

            m_result.Decode(stream);
        }

        /// <summary>
        /// The task id of the task for which to get cross section features
        /// </summary>
        public Guid TaskGUID
        {
            get;
            set;
        }


        private GetCrossSectionFeaturesCommandResult m_result;
    }
}
