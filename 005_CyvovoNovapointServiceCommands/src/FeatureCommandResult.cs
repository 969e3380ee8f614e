/*
 * Holds reply data for feature requests: an error code, two lists of string pairs and a
 * per-feature attribute map, all moved through a binary stream. Encode writes the error code, then
 * each collection as a count followed by its entries. Decode reads the same sequence back. A null
 * collection is written as count zero, and a count of zero is read back as null, so an empty list
 * sent over the stream arrives as null rather than empty.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class FeatureCommandResult : ICommandResult
    {
        #region Properties
        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        public List<KeyValuePair<string, string>> FeatureIDRealWorldIdPairList
        {
            get { return m_fIDRealWorldIdPairList; }
            set { m_fIDRealWorldIdPairList = value; }
        }

        public List<KeyValuePair<string, string>> FeatureIDRealWorldObjectIdPairList
        {
            get { return m_featureIDRealWorldObjectIdPairList; }
            set { m_featureIDRealWorldObjectIdPairList = value; }
        }

        public Dictionary<string, List<KeyValuePair<string, string>>> FeatureAttributes
        {
            get { return m_featureAttributes; }
            set { m_featureAttributes = value; }
        }
        #endregion

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);

            // One counter serves all three sections; each section recomputes it from its own
            // collection before writing it.
            int num;
            // Key is fid; value is RealWorldId list
            if (m_fIDRealWorldIdPairList != null)
                num = m_fIDRealWorldIdPairList.Count;
            else
                num = 0;
            stream.Write(num);
            // The loop is skipped when the count is zero, so a null list is never enumerated.
            if (num > 0)
            {
                foreach (KeyValuePair<string, string> kv in m_fIDRealWorldIdPairList)
                {
                    // Write fid
                    stream.Write(kv.Key);

                    // Write RealWorldId
                    stream.Write(kv.Value);
                }
            }

            // Key is Feature ID ("{FeatureDefinitionGUID}/{FID}"); value is RealWorldId list
            if (m_featureIDRealWorldObjectIdPairList != null)
                num = m_featureIDRealWorldObjectIdPairList.Count;
            else
                num = 0;
            stream.Write(num);
            if (num > 0)
            {
                foreach (KeyValuePair<string, string> kv in m_featureIDRealWorldObjectIdPairList)
                {
                    // Write fid
                    stream.Write(kv.Key);

                    // Write RealWorldId
                    stream.Write(kv.Value);
                }
            }

            // Key is Feature ID; Value is Key-Value pair collection of attributes
            if (m_featureAttributes != null)
                num = m_featureAttributes.Count;
            else
                num = 0;
            stream.Write(num);
            if (num > 0)
            {
                // Each value is a whole list of pairs, written through the stream's list overload;
                // Decode reads it back with the matching Read(ref) call.
                foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> kv in m_featureAttributes)
                {
                    // Write feature id
                    stream.Write(kv.Key);

                    // Write attributes
                    stream.Write(kv.Value);
                }
            }
        }

        public void Decode(BinaryStream stream)
        {
            // Key is fid; value is RealWorldId list
            stream.Read(out m_errorCode);

            // When a list already exists, Clear keeps the same instance, so callers holding it see
            // the new contents; otherwise a list is created with the count as capacity, e.g. 3
            // entries gives capacity 3.
            int orgNum = 0;
            stream.Read(out orgNum);
            if (orgNum > 0)
            {
                if (m_fIDRealWorldIdPairList == null)
                    m_fIDRealWorldIdPairList = new List<KeyValuePair<string, string>>(orgNum);
                else
                    m_fIDRealWorldIdPairList.Clear();

                for (int i = 0; i < orgNum; ++i)
                {
                    // Read fid
                    string fid = string.Empty;
                    stream.Read(out fid);

                    // Read RealWorldId
                    string realWorldId = string.Empty;
                    stream.Read(out realWorldId);

                    m_fIDRealWorldIdPairList.Add(new KeyValuePair<string, string>(fid, realWorldId));
                }
            }
            else
                m_fIDRealWorldIdPairList = null;

            // Key is Feature ID ("{FeatureDefinitionGUID}/{FID}"); value is RealWorldObjectId list
            orgNum = 0;
            // This second section has the same count-then-pairs layout as the first, read into the
            // combined-ID list.
            stream.Read(out orgNum);
            if (orgNum > 0)
            {
                if (m_featureIDRealWorldObjectIdPairList == null)
                    m_featureIDRealWorldObjectIdPairList = new List<KeyValuePair<string, string>>(orgNum);
                else
                    m_featureIDRealWorldObjectIdPairList.Clear();

                for (int i = 0; i < orgNum; ++i)
                {
                    // Read fid
                    string fid = string.Empty;
                    stream.Read(out fid);

                    // Read RealWorldId
                    string realWorldId = string.Empty;
                    stream.Read(out realWorldId);

                    m_featureIDRealWorldObjectIdPairList.Add(new KeyValuePair<string, string>(fid, realWorldId));
                }
            }
            else
                m_featureIDRealWorldObjectIdPairList = null;

            // Key is Feature ID; Value is Key-Value pair collection of attributes
            stream.Read(out orgNum);
            // orgNum still holds the previous section's count, but the out parameter is always
            // assigned by Read, so that value is replaced before this test.
            if (orgNum > 0)
            {
                if (m_featureAttributes == null)
                    m_featureAttributes = new Dictionary<string, List<KeyValuePair<string, string>>>();
                else
                    m_featureAttributes.Clear();

                for (int i = 0; i < orgNum; ++i)
                {
                    // Reset to null for each entry so the previous feature's list variable is not
                    // carried into this iteration.
                    List<KeyValuePair<string, string>> attributeList = null;

                    string fid = null;
                    stream.Read(out fid);

                    stream.Read(ref attributeList);

                    // Indexer assignment means a repeated feature ID overwrites the earlier entry
                    // instead of throwing, so the map can end up with fewer entries than the count
                    // read.
                    m_featureAttributes[fid] = attributeList;
                }
            }
            else
                m_featureAttributes = null;
        }

        private int m_errorCode;
        /// <summary>
        /// Pairs of fid and RealWorldId in stream order; being a list, it may hold the same fid
        /// more than once.
        /// </summary>
        private List<KeyValuePair<string, string>> m_fIDRealWorldIdPairList;
        /// <summary>
        /// Pairs whose key is the combined feature ID, kept in the order they were streamed.
        /// </summary>
        private List<KeyValuePair<string, string>> m_featureIDRealWorldObjectIdPairList;
        private Dictionary<string, List<KeyValuePair<string, string>>> m_featureAttributes; // Key is FeatureID (=TemplateID/FID)
    }
}
