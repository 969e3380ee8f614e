/*
 * Carries a topology calculation outcome through a BinaryStream: a built-surface count, an error
 * code and a sorted map from area ids to lists of boundary ids. Encode writes the two ints, then
 * the map as a pair count followed by each key, its list length and its ids. Decode reads the same
 * sequence back into the same fields, so the two methods must change together. For a map {5: [7,
 * 9]}, the stream holds 1, 5, 2, 7, 9 after the two ints.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CalculateTopologyInTempQuadriCommandResult : ICommandResult , IStreaming
    {
        /// <summary>
        /// Field initializers run before this body, so the error code ends at 0 here while the
        /// surface count stays -1 until it is set.
        /// </summary>
        public CalculateTopologyInTempQuadriCommandResult() : base()
        {
            m_ErrorCode = 0;
            m_NumberOfSurfacesBuilt = -1;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_NumberOfSurfacesBuilt);
            stream.Write(m_ErrorCode);
            stream.Write(m_areaBoundariesMap.Count);
            // SortedDictionary enumerates keys in ascending order, so the pairs are encoded sorted
            // by area id whatever order they were added in.
            foreach (KeyValuePair<long, List<long> > areaBoundaryPair in m_areaBoundariesMap)
            {
                stream.Write(areaBoundaryPair.Key);
                stream.Write(areaBoundaryPair.Value.Count);
                foreach (long boundary in areaBoundaryPair.Value)
                {
                    stream.Write(boundary);
                }
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_NumberOfSurfacesBuilt);
            stream.Read(out m_ErrorCode);
            int numAreaBoundaryPairs;
            stream.Read(out numAreaBoundaryPairs);
            // The map is cleared first. A repeated area key replaces the earlier list.
            m_areaBoundariesMap.Clear();
            for (int i = 0; i < numAreaBoundaryPairs; i++)
            {
                long area;
                stream.Read(out area);
                m_areaBoundariesMap[area] = new List<long>();
                int numBoundaries;
                stream.Read(out numBoundaries);
                for (int j=0; j< numBoundaries; j++)
                {
                    long boundary;
                    stream.Read(out boundary);
                    m_areaBoundariesMap[area].Add(boundary);
                }
            }
        }

        public int NumberOfSurfacesBuilt
        {
            get {return m_NumberOfSurfacesBuilt;}
            set {m_NumberOfSurfacesBuilt = value;}
        }

        public int ErrorCode
        {
            get {return m_ErrorCode;}
            set {m_ErrorCode = value;}
        }

        public SortedDictionary<long, List<long>> AreaBoundariesMap
        {
            get { return m_areaBoundariesMap; }
            // The setter replaces the whole map. Encode reads its Count, so the map must not be
            // set to null before encoding.
            set { m_areaBoundariesMap = value; }
        }

        private int m_ErrorCode = -1;
        private int m_NumberOfSurfacesBuilt = -1;
        private SortedDictionary<long, List<long>> m_areaBoundariesMap = new SortedDictionary<long, List<long>>();
    }
}
