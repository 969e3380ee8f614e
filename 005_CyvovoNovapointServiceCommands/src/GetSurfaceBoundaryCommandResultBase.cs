using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Base class for commands returning surface boundaries
    /// </summary>
    public class GetSurfaceBoundaryCommandResultBase : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetSurfaceBoundaryCommandResultBase()
        {
            // Overrides the -1 field initializer, so a new result reports 0.
            m_ErrorCode = 0;
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public virtual void Encode(BinaryStream stream)
        {
            // Here the error code leads, unlike the quadri boundary result where it trails.
            stream.Write(m_ErrorCode);
            stream.Write(m_SurfaceBoundaries.Count);

            foreach (SurfaceBoundary boundary in m_SurfaceBoundaries)
            {
                boundary.Encode(stream);
            }
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public virtual void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
            int count = 0;
            stream.Read(out count);
            // A fresh list replaces the old one, so references to the previous list keep their
            // contents.
            m_SurfaceBoundaries = new List<SurfaceBoundary>();

            for (int i = 0; i < count; i++)
            {
                SurfaceBoundary boundary = new SurfaceBoundary();
                // The boundary is added before it is decoded, so it is already in the list if
                // decoding throws partway.
                m_SurfaceBoundaries.Add(boundary);
                boundary.Decode(stream);
            }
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
        /// The list of surface boundaries in the task
        /// </summary>
        public List<SurfaceBoundary> SurfaceBoundaries
        {
            get { return m_SurfaceBoundaries; }
            set { m_SurfaceBoundaries = value; }
        }

        private int m_ErrorCode = -1;
        private List<SurfaceBoundary> m_SurfaceBoundaries = new List<SurfaceBoundary>();
    }
}
