/*
 * Holds the reply to a single-feature query: an ordered list of string key/value attributes and an
 * error code, streamed as a count, each key followed by its value, then the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetSingleFeaturePropertiesCommandResult : ICommandResult
    {
        public GetSingleFeaturePropertiesCommandResult()
        {
            this.FeatureIdAttributes = new List<KeyValuePair<string, string>>();
            // Overrides the -1 field initializer, which runs before this body, so a new result
            // starts at 0.
            m_ErrorCode = 0;
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.FeatureIdAttributes.Count);
            foreach (KeyValuePair<String, String> kv in this.FeatureIdAttributes)
            {
                stream.Write(kv.Key);
                stream.Write(kv.Value);
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int countTag;
            stream.Read(out countTag);

            // Cleared before filling so repeated decodes into the same object do not append
            // duplicates; duplicate keys arriving in the stream are kept as separate entries.
            this.FeatureIdAttributes.Clear();
            for(int i = 0; i < countTag; ++i)
            {
                string key, value;
                stream.Read(out key);
                stream.Read(out value);
                this.FeatureIdAttributes.Add(new KeyValuePair<string, string>(key, value));
            }

            stream.Read(out m_ErrorCode);
        }

        public List<KeyValuePair<string, string>> FeatureIdAttributes { get; set; }
        private int m_ErrorCode = -1;
    }
}
