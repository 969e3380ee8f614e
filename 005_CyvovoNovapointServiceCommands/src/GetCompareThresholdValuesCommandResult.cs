/*
 * Holds four comparison thresholds and an error code, streamed as four doubles and then an int, in
 * that order. The properties wrap the fields directly, so values set by a caller are exactly what
 * Encode writes.
 */
using Cyvovo.Novapoint.Service.Streaming;
namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetCompareThresholdValuesCommandResult : ICommandResult
    {
        #region members
        /// <summary>
        /// -1.0 is the value each threshold keeps until it is set or decoded.
        /// </summary>
        private double m_compareLengthThreshold = -1.0;
        private double m_compareCoordinateThreshold = -1.0;
        private double m_compareHeightThreshold = -1.0;
        private double m_compareDefaultLength = -1.0;
        /// <summary>
        /// This -1 initialiser runs before the constructor body, which then sets 0, so a new result
        /// reports ErrorCode 0.
        /// </summary>
        private int m_ErrorCode = -1;
        #endregion

        #region methods
        public GetCompareThresholdValuesCommandResult()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_compareLengthThreshold);
            stream.Write(m_compareCoordinateThreshold);
            stream.Write(m_compareHeightThreshold);
            stream.Write(m_compareDefaultLength);
            // The error code comes after the thresholds, so Decode must read it last.
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            // Reads straight into the fields, with no validation, in the order Encode wrote them.
            stream.Read(out m_compareLengthThreshold);
            stream.Read(out m_compareCoordinateThreshold);
            stream.Read(out m_compareHeightThreshold);
            stream.Read(out m_compareDefaultLength);
            stream.Read(out m_ErrorCode);
        }
        #endregion

        #region properties
        public double CompareLengthThreshold
        {
            get { return m_compareLengthThreshold; }
            set { m_compareLengthThreshold = value; }
        }

        public double CompareCoordinateThreshold
        {
            get { return m_compareCoordinateThreshold; }
            set { m_compareCoordinateThreshold = value; }
        }

        public double CompareHeightThreshold
        {
            get { return m_compareHeightThreshold; }
            set { m_compareHeightThreshold = value; }
        }

        public double CompareDefaultLength
        {
            get { return m_compareDefaultLength; }
            set { m_compareDefaultLength = value; }
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
        #endregion
    }
}
