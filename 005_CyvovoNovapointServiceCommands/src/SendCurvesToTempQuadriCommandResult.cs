/*
 * Carries the feature ids produced by sending curves, plus an error code. They are written as a
 * counted list of 64-bit ids followed by the error code.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result for the command <see cref="SendCurvesToTempQuadriCommand"/>.
    /// </summary>
    public class SendCurvesToTempQuadriCommandResult : ICommandResult, IStreaming
    {
        /// <inheritdoc />
        public SendCurvesToTempQuadriCommandResult()
        {
            // The field initializer's -1 runs first and this line then sets 0, so a new result
            // reports 0 until it is decoded.
            m_ErrorCode = 0;
        }

        /// <summary>
        /// Feature ids created.
        /// </summary>
        public List<long> FeatureIds
        {
            get
            {
                // The list is created on first access, so FeatureIds never returns null, even
                // after the setter is given null; Encode and Decode rely on that.
                if (m_featureIds == null)
                {
                    m_featureIds = new List<long>();
                }
                return m_featureIds;
            }
            set => m_featureIds = value;
        }

        /// <summary>
        /// nominal = 0.
        /// </summary>
        public int ErrorCode
        {
            get => m_ErrorCode;
            set => m_ErrorCode = value;
        }
        #region Streaming
        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            // Three ids 10, 11 and 12 are written as 3, 10, 11, 12, followed by the error code.
            stream.Write(FeatureIds.Count);
            for (int i = 0; i < FeatureIds.Count; ++i)
            {
                stream.Write(FeatureIds[i]);
            }
            stream.Write(m_ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            int tmp;
            stream.Read(out tmp);
            FeatureIds.Clear();
            for (int i = 0; i < tmp; ++i)
            {
                long id;
                stream.Read(out id);
                FeatureIds.Add(id);
            }
            // Reads straight into the backing field, after the id list, matching the order Encode
            // uses.
            stream.Read(out m_ErrorCode);
        }
        #endregion Streaming
        #region Fields
        private List<long> m_featureIds;
        private int m_ErrorCode = -1;
        #endregion Fields

    }
}
