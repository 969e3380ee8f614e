/*
 * Holds the error code and surface boundary returned for a nearest-boundary request, streamed as
 * the error code followed by the boundary's own encoding.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Resultat af hentning af Novapoint overflade polgonen naermest et givet punkt.
    /// </summary>
    public class GetNearestSurfaceBoundaryCommandResult : ICommandResult
    {
        #region Public methods

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            // The order must match Decode: the error code first, then the boundary.
            stream.Write(m_ErrorCode);
            m_SurfaceBoundary.Encode(stream);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
            // Decode fills the existing boundary instance. SurfaceBoundary must be non-null before
            // Encode or Decode, because both call into it.
            m_SurfaceBoundary.Decode(stream);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts at -1 and keeps that value until a caller sets it or Decode reads one.
        /// </summary>
        private int m_ErrorCode = -1;

        /// <inheritdoc />
        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }

        private SurfaceBoundary m_SurfaceBoundary = new SurfaceBoundary();
        /// <summary>
        /// The surface boundary
        /// </summary>
        public SurfaceBoundary SurfaceBoundary
        {
            get
            {
                return m_SurfaceBoundary;
            }
            set
            {
                m_SurfaceBoundary = value;
            }
        }

        #endregion
    }
}
