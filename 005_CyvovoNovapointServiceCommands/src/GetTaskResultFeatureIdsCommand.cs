using System;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command for getting the feature ids of a task result
    /// </summary>
    public class GetTaskResultFeatureIdsCommand : NovapointCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetTaskResultFeatureIdsCommand() : base()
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
            // Ties this class to its handler through the shared command id enumeration.
            get { return CommandIds.GET_TASKRESULT_FEATURE_ID; }
        }

        /// <summary>
        /// Encode the arguments for this command
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public override void Encode(BinaryStream stream)
        {
            // Base header first, then the task GUID string, then the query name; Decode reads them
            // in this order.
            base.Encode(stream);
            // Guid.Empty is sent when no task has been set, because of the field initializer.
            stream.Write(m_TaskGUID.ToString());
            // QueryName has no default and is written as set.
            stream.Write(QueryName);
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
            // Throws if the received string is not a GUID.
            m_TaskGUID = new Guid(tmp);
            stream.Read(out tmp);
            QueryName = tmp;

            // The reply follows the arguments in the same message.
            m_result.Decode(stream);
        }

        /// <summary>
        /// The GUID of the task for which to query 
        /// </summary>
        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        /// <summary>
        /// The name of the query
        /// </summary>
        public string QueryName
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to Guid.Empty until a task is assigned.
        /// </summary>
        private Guid m_TaskGUID = Guid.Empty;
        /// <summary>
        /// Created at field initialization so Encode and Decode can always reach it.
        /// </summary>
        private GetTaskResultFeatureIdsCommandResult m_result = new GetTaskResultFeatureIdsCommandResult();
    }
}
