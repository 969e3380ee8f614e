/*
 * Asks for the attributes of the features selected by a task GUID and a query name. The answer is
 * a map from feature id string to a list of key/value pairs. The request writes the base header,
 * the GUID as text, the query name and then the whole result, and Decode reads them back in that
 * order. The result writes its dictionary before its error code, so the error code is the last
 * value in the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeaturePropertiesCommand : NovapointCommandBase
    {
        private GetFeaturePropertiesCommandResult m_result = new GetFeaturePropertiesCommandResult();

        /// <summary>
        /// TaskGUID and QueryName start as Guid.Empty and an empty string. Encode always has a GUID
        /// to format and a non-null name to write unless a caller changes them.
        /// </summary>
        public GetFeaturePropertiesCommand ()
        {
            TaskGUID = Guid.Empty;
            QueryName = "";
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result { get { return m_result; } }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_FEATURE_PROPERTIES; }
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
            string s;
            stream.Read(out s);
            // The GUID arrives as text. If it does not parse, new Guid throws FormatException and
            // nothing further is read.
            TaskGUID = new Guid(s);

            stream.Read(out s);
            QueryName = s;

            m_result.Decode (stream);

        }

        
        public Guid TaskGUID
        {
            get;
            set;
        }

        public string QueryName
        {
            get;
            set;
        }
    }

    public class GetFeaturePropertiesCommandResult : ICommandResult
    {
        public GetFeaturePropertiesCommandResult()
        {
            // The field initializer for m_ErrorCode runs before this constructor body, so
            // ErrorCode starts at 0, not -1.
            FeatureIdAttributes = new Dictionary<string, List<KeyValuePair<string, string>>>();
            m_ErrorCode = 0;
        }

        private int m_ErrorCode = -1;

        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }

        /// <summary>
        /// Layout: entry count, then for each feature its id, pair count, and each key and value.
        /// ErrorCode comes last. Example: {"7": [("Name","A")]} with error 0 is written as 1, "7",
        /// 1, "Name", "A", 0.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(FeatureIdAttributes.Count);
            foreach (var pair in FeatureIdAttributes)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value.Count);
                foreach (var value in pair.Value)
                {
                    stream.Write(value.Key);
                    stream.Write(value.Value);
                }
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);

            // Old entries are cleared before refilling. A feature id that appears twice in the
            // stream makes Dictionary.Add throw ArgumentException.
            FeatureIdAttributes.Clear();
            for (int i = 0; i < count; ++i)
            {
                List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();
                string featureId;
                stream.Read(out featureId);
                int count2;
                stream.Read(out count2);
                for (int j = 0; j < count2; ++j)
                {
                    string key;
                    string value;
                    stream.Read(out key);
                    stream.Read(out value);
                    attributes.Add(new KeyValuePair<string, string>(key, value));
                }
                FeatureIdAttributes.Add(featureId, attributes);
            }
            // Reads straight into the backing field, matching Encode, which writes that field
            // last.
            stream.Read(out m_ErrorCode);
        }

        public Dictionary <string, List<KeyValuePair <string, string> > > FeatureIdAttributes
        {
            get;
            set;
        }
    }
}
