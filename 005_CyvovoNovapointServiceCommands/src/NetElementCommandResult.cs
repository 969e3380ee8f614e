/*
 * Carries the answer to a NetElementCommand: an error code, an element id, a port number, a
 * geometry and a list of integer pairs. Encode writes the three ints, the geometry and then the
 * list as a count followed by each pair, key first; Decode reads the same sequence and rebuilds
 * the list. A null list and an empty list are written the same way, and both come back as null.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class NetElementCommandResult : ICommandResult
    {
        //----------------------------------------------------------------------------
        #region fields
        //----------------------------------------------------------------------------
        private int m_errorCode;
        private int m_netElementId;
        private int m_portNumber;
        private Geometry.Geometry m_geo;
        /// <summary>
        /// Pairs are kept in list order, and each one is written and read as two ints, key before
        /// value.
        /// </summary>
        private List<KeyValuePair<int,int>> m_netElementList;
        //----------------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        #region properties
        //----------------------------------------------------------------------------
        public int ErrorCode
        {
            get { return (m_errorCode); }
            set { m_errorCode = value; }
        }
        //----------------------------------------------------------------------------
        public int NetElementId
        {
            get { return m_netElementId; }
            set { m_netElementId = value; }
        }
        //----------------------------------------------------------------------------
        public int PortNumber
        {
            get { return m_portNumber; }
            set { m_portNumber = value; }
        }
        //----------------------------------------------------------------------------
        public Geometry.Geometry Spatial
        {
            get { return m_geo; }
            set { m_geo = value; }
        }
        //----------------------------------------------------------------------------
        public List<KeyValuePair<int,int>> NetElementList
        {
            get { return m_netElementList; }
            set { m_netElementList = value;}
        }
        //----------------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        #region IStreaming implementation
        //----------------------------------------------------------------------------
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
            stream.Write(m_netElementId);
            stream.Write(m_portNumber);
            Geometry.Geometry.SaveToStream(stream, m_geo);

            // A null list is sent as count 0, so the stream needs no separate null marker.
            int count = m_netElementList == null ? 0 : m_netElementList.Count;
            stream.Write(count);
            // For the list [(5,2),(7,0)] the stream gets 2, then 5, 2, 7, 0.
            for (int i = 0; i < count; i++)
            {
                KeyValuePair<int, int> kvp = m_netElementList[i];
                stream.Write(kvp.Key);
                stream.Write(kvp.Value);
            }
        }
        //----------------------------------------------------------------------------
        public void Decode(BinaryStream stream)
        {
            int count = 0;
            stream.Read(out m_errorCode);
            stream.Read(out m_netElementId);
            stream.Read(out m_portNumber);
            m_geo = Geometry.Geometry.CreateFromStream(stream);

            stream.Read(out count);
            // Count 0 drops any existing list and returns at once, so after an empty list is
            // decoded, NetElementList is null rather than an empty list.
            if(count == 0)
            {
                m_netElementList = null;
                return;
            }
            // An existing list is cleared and refilled in place instead of being replaced, so code
            // that holds a reference to it sees the new pairs.
            if (m_netElementList == null)
                m_netElementList = new List<KeyValuePair<int, int>>(count);
            else
            {
                m_netElementList.Clear();
                // Setting Capacity right after Clear is valid because Count is then 0, and the
                // read count here is above 0.
                m_netElementList.Capacity = count;
            }

            for (int i = 0; i < count; i++)
            {
                int first;
                // The key is read before the value, in the order Encode wrote them.
                stream.Read(out first);
                int second;
                stream.Read(out second);
                m_netElementList.Add(new KeyValuePair<int,int>(first,second));
            }
        }
        //----------------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------------
    }
}
