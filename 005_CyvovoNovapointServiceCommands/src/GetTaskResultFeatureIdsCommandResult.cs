using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for a GetTaskResultFeatureIds command
    /// </summary>
    public class GetTaskResultFeatureIdsCommandResult : ICommandResult
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public GetTaskResultFeatureIdsCommandResult()
        {
            // -100 is also set by the field initializer, so both paths start a result at -100.
            m_ErrorCode = -100;
        }

        /// <summary>
        /// Gets or sets the result of the command
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// Encodes the result
        /// </summary>
        /// <param name="stream">The stream to encode it to</param>
        public void Encode(BinaryStream stream)
        {
            // Layout: error code, group count, then per group the query name, id count and int
            // ids.
            stream.Write(m_ErrorCode);
            stream.Write(m_featureIds.Count);
            foreach (KeyValuePair<string, List<int>> pair in m_featureIds)
            {
                // Each group is keyed by query name; duplicate names are written as separate
                // groups.
                stream.Write(pair.Key);
                stream.Write(pair.Value.Count);
                foreach (int num in pair.Value)
                {
                    stream.Write(num);
                }
            }
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">The stream containing the encoded result</param>
        public void Decode(BinaryStream stream)
        {
            // Read in the same order Encode writes: error code first, then the groups.
            stream.Read(out m_ErrorCode);
            int count;
            stream.Read(out count);
            m_featureIds.Clear();
            for (int i = 0; i < count; i++)
            {
                int featureCount, featureId;
                string queryName;
                stream.Read(out queryName);
                stream.Read(out featureCount);
                // A new list per group, so groups never share id storage.
                List<int> ids = new List<int>();
                for (int j = 0; j < featureCount; j++)
                {
                    stream.Read(out featureId);
                    ids.Add(featureId);
                }
                // A zero-id group still gets an entry with an empty list.
                m_featureIds.Add(new KeyValuePair<string, List<int>>(queryName, ids));
            }
        }

        /// <summary>
        /// Gets or sets the feature ids
        /// </summary>
        public List<KeyValuePair<string, List<int>>> FeatureIds
        {
            get { return m_featureIds; }
            set { m_featureIds = value; }
        }

        private int m_ErrorCode = -100;
        private List<KeyValuePair<string, List<int>>> m_featureIds = new List<KeyValuePair<string, List<int>>>();
    }

}
