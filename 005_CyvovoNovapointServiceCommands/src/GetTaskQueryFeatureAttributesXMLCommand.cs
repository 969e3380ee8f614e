/*
 * Asks for the attributes of a task query, named by task GUID and query name, and carries the
 * answer as XML text. The command encodes the base fields, the GUID as its string form, the name
 * and then its result. Decode reverses this, rebuilding the GUID with the Guid string constructor,
 * which throws FormatException on text that is not a GUID. The result writes the XML string before
 * the error code, unlike most results here, and its Decode follows that order.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskQueryFeatureAttributesXMLCommand : NovapointCommandBase
    {
        private GetTaskQueryFeatureAttributesXMLCommandResult m_result = new GetTaskQueryFeatureAttributesXMLCommandResult();

        public GetTaskQueryFeatureAttributesXMLCommand() : base()
        {
            TaskGUID = Guid.Empty;
            QueryName = "";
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
            get{return CommandIds.GET_TASK_QUERY_FEATURE_ATTRIBUTES_XML;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            stream.Write(QueryName);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string taskGuidStr;
            stream.Read(out taskGuidStr);
            this.TaskGUID = new Guid(taskGuidStr);

            string name;
            stream.Read(out name);
            this.QueryName = name;

            m_result.Decode(stream);
        }

        public System.Guid TaskGUID { get; set; } = new System.Guid();

        public string QueryName { get; set; } = "";
    }

    public class GetTaskQueryFeatureAttributesXMLCommandResult : ICommandResult, IStreaming
    {
        public GetTaskQueryFeatureAttributesXMLCommandResult() : base()
        {
            AttributesAsXML = "";
            // Replaces the -1 from the field initializer, so a fresh result reports 0.
            m_ErrorCode = 0;
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            // Text first, then the code; a reader on the other side must follow this order.
            stream.Write(AttributesAsXML);
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            string strVal;
            stream.Read(out strVal);
            AttributesAsXML = strVal;
            stream.Read(out m_ErrorCode);
        }

        public string AttributesAsXML { get; set;} 

        int m_ErrorCode = -1;
    }
}
