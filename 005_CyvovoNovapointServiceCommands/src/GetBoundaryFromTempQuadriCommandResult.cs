using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result that will be returned when getting boundary from temp quadri
    /// </summary>
    public class GetBoundaryFromTempQuadriCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetBoundaryFromTempQuadriCommandResult()
        {
            // Overrides the -1 field initializer, so a freshly built result reports 0 until Decode
            // or a setter changes it.
            m_ErrorCode = 0;
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            // Wire order is boundary, id count, ids, then error code; Decode reads in exactly this
            // order, so both must change together.
            Boundary.Encode(stream);
            // The count goes ahead of the ids so the reader knows how many 64-bit values follow;
            // an empty list writes only a zero.
            stream.Write(FeatureIds.Count);
            for (int i = 0; i < FeatureIds.Count; i++)
                stream.Write(FeatureIds[i]);

            // The error code trails the payload, so a reader must consume the boundary and every
            // id before it can see whether the operation failed.
            stream.Write(m_ErrorCode); // MUST be last !!
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {

            // Decodes into the existing Boundary instance, so Boundary must not be null when
            // Decode is called.
            Boundary.Decode(stream);
            int count;
            long id;
            stream.Read(out count);
            // Clears the list so that decoding into a reused result replaces the ids rather than
            // appending to them.
            FeatureIds.Clear();
            for (int i = 0; i < count; i++)
            {
                stream.Read(out id);
                FeatureIds.Add(id);
            }

            // Read last to mirror Encode; reading it earlier would misalign every field that
            // follows.
            stream.Read(out m_ErrorCode);
        }

        /// <summary>
        /// Gets or sets the error code of the operation
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// Boundary for the quadri
        /// </summary>
        public SurfaceBoundary Boundary
        {
            get { return m_Boundary; }
            set { m_Boundary = value; }
        }

        /// <summary>
        /// Feature ids for which the property task result holds references for the specified attribute
        /// </summary>
        public List<long> FeatureIds
        {
            get { return m_FeatureIds; }
            set { m_FeatureIds = value; }
        }


        private int m_ErrorCode = -1;
        private SurfaceBoundary m_Boundary = new SurfaceBoundary();
        private List<long> m_FeatureIds = new List<long>();
    }
}
