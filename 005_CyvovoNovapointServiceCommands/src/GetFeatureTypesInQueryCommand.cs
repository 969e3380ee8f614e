/*
 * Describes a request for the feature types that a query string selects within a task. The stream
 * holds the base header, the task GUID as text, the query text and the embedded result, and Decode
 * reads them in that order.
 */
using System;

using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeatureTypesInQueryCommand : NovapointCommandBase
    {
        public GetFeatureTypesInQueryCommand()
        {
            m_result = new GetFeatureTypesInQueryCommandResult();
        }

        public Guid TaskGUID { get; set; }
        /// <summary>
        /// TaskQuery has no default, so it is null until set.
        /// </summary>
        public string TaskQuery { get; set; }

        private GetFeatureTypesInQueryCommandResult m_result;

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
            get { return CommandIds.GET_FEATURETYPES_IN_QUERY; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            stream.Write(TaskQuery);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string v;
            stream.Read(out v);
            // One string local is reused for both reads. The first is parsed as the task GUID and
            // throws if it is not valid GUID text.
            TaskGUID = new Guid(v);
            stream.Read(out v);
            TaskQuery = v;
            m_result.Decode(stream);
        }

    }
}
