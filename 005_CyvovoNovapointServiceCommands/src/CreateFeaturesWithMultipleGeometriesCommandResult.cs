/*
 * Reports an error code and the list of created feature ids as strings. Encode writes the code, a
 * count and each id. Decode reads them back in that order into the same backing fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateFeaturesWithMultipleGeometriesCommandResult : ICommandResult
    {
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
            stream.Write(m_createdFeatures.Count);
            foreach (string g in m_createdFeatures)
            {
                stream.Write(g);
            }
        }

        public void Decode(BinaryStream stream)
        {
            // The error code is read straight into the backing field, bypassing the property
            // setter.
            stream.Read(out m_ErrorCode);
            // Clearing first replaces any ids left over from an earlier decode.
            m_createdFeatures.Clear();
            int count;
            stream.Read(out count);
            for (int i = 0; i < count; ++i)
            {
                string featureId;
                stream.Read(out featureId);
                m_createdFeatures.Add(featureId);
            }
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public List<string> CreatedFeatures
        {
            get { return m_createdFeatures; }
            set { m_createdFeatures = value; }
        }

        private List<string> m_createdFeatures = new List<string>();

        private int m_ErrorCode;
    }
}
