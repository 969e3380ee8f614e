/*
 * Defines a request naming a task GUID and a query name, plus a result mapping each feature id to
 * a list of attribute name and value pairs, with an error code. The command streams the base
 * header, the GUID as text, the query name and then the result. The result writes its dictionary
 * first and its error code last, unlike most results here. Decode mirrors both layouts.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetQueryFeatureAttributesCommand : NovapointCommandBase
    {
        /// <summary>
        /// The backing fields start at Guid.Empty and an empty name, so a fresh command has values
        /// to encode.
        /// </summary>
        private Guid m_TaskGUID = Guid.Empty;
        private string m_queryName = "";

        /// <summary>
        /// This instance backs Result and is streamed after the query name.
        /// </summary>
        private GetQueryFeatureAttributesCommandResult m_result = new GetQueryFeatureAttributesCommandResult();

        public GetQueryFeatureAttributesCommand()
        {
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_QUERY_FEATURE_ATTRIBUTES;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());
            stream.Write(m_queryName);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string s;
            stream.Read(out s);
            // new Guid(s) throws FormatException if the decoded text isn't a GUID.
            m_TaskGUID = new Guid(s);
            // The name is read directly into the backing field, which has the same effect as the
            // setter.
            stream.Read(out m_queryName);
            m_result.Decode(stream);
        }

        public Guid TaskGUID
        {
            get
            {
                return m_TaskGUID;
            }
            set
            {
                m_TaskGUID = value;
            }
        }
        public string QueryName
        {
            get
            {
                return m_queryName;
            }
            set
            {
                m_queryName = value;
            }
        }
    }

    public class GetQueryFeatureAttributesCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        /// <summary>
        /// The -1 initializer is overwritten with 0 in the constructor, so a freshly built result
        /// reports 0.
        /// </summary>
        private int m_ErrorCode = -1;

        public GetQueryFeatureAttributesCommandResult()
        {
            // The map starts empty, so Encode on a fresh result writes a count of 0.
            FeatureIdAttributes = new System.Collections.Generic.Dictionary<string, List<KeyValuePair<string, string>>>();
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            // For each entry the stream gets the key, the pair count and then the name and value
            // strings. Entries are written in dictionary enumeration order.
            stream.Write(FeatureIdAttributes.Count);
            foreach (var kVPs in FeatureIdAttributes)
            {
                stream.Write(kVPs.Key);
                stream.Write(kVPs.Value.Count);
                foreach (var kvp in kVPs.Value)
                {
                    stream.Write(kvp.Key);
                    stream.Write(kvp.Value);
                }
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // Clearing first makes a decode replace earlier entries.
            FeatureIdAttributes.Clear();
            for (int i = 0; i < count; ++i)
            {
                var list = new List<KeyValuePair<string, string>>();
                string featureId, attributeName, attributeValue;
                stream.Read(out featureId);
                int attrCount;
                stream.Read(out attrCount);
                // Attributes are kept in a list, so repeated attribute names under one feature id
                // are all kept, in stream order.
                for (int j = 0; j < attrCount; ++j)
                {
                    stream.Read(out attributeName);
                    stream.Read(out attributeValue);
                    list.Add(new KeyValuePair<string, string>(attributeName, attributeValue));
                }
                // Dictionary.Add throws ArgumentException if the stream holds the same feature id
                // twice, and ArgumentNullException for a null key.
                FeatureIdAttributes.Add(featureId, list);
            }
            // The error code is read last to match Encode, which writes it after the dictionary.
            stream.Read(out m_ErrorCode);
        }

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
        public Dictionary<String, List<KeyValuePair<string, string>>> FeatureIdAttributes
        {
            get; set;
        }
    }
}
