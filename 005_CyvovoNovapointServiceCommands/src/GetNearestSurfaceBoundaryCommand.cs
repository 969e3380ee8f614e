/*
 * Sends a point, a task GUID and a flag over a binary stream to ask for the surface boundary
 * nearest that point, and carries the result object in the same stream. Encode and Decode mirror
 * each other: base header, X, Y, the task GUID as text, the flag, then the result. Invoke only
 * passes the command to the invoker strategy.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Implementation af ICommand til hentning af Novapoint overfaldegraense der ligger naermest givet punkt.
    /// </summary>
    public class GetNearestSurfaceBoundaryCommand : NovapointCommandBase
    {
        #region Fields

        /// <summary>
        /// Only X and Y are streamed, so after a round trip Z is always 0.0, whatever it was before
        /// Encode.
        /// </summary>
        private Point m_point;
        private System.Guid m_TaskGUID = System.Guid.Empty;
        private bool m_useTempQuadri;

        #endregion

        #region Implementering af IStreaming
        /// <inheritdoc />
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(m_point.X);
            stream.Write(m_point.Y);
            // The GUID travels as its string form and is read back with the Guid(string)
            // constructor, which throws on a malformed string instead of falling back to
            // Guid.Empty.
            stream.Write(m_TaskGUID.ToString());
            stream.Write(m_useTempQuadri);
            // The result follows the request fields in the same stream, so Decode must read them
            // in exactly this order before the result.
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);

            double x, y;
            stream.Read(out x);
            stream.Read(out y);
            // Z is fixed at 0.0 because only X and Y are in the stream.
            Pos = new Point(x, y, 0.0);
            string g;
            stream.Read(out g);
            m_TaskGUID = new System.Guid(g);
            stream.Read(out m_useTempQuadri);
            m_result.Decode(stream);
        }
        #endregion

        /// <summary>
        /// Created once with the command; Decode fills this same instance rather than replacing it,
        /// so Result keeps returning the same object.
        /// </summary>
        private GetNearestSurfaceBoundaryCommandResult m_result = new GetNearestSurfaceBoundaryCommandResult();
        #region Public methods

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        /// <inheritdoc />
        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_NEARESTSURFACEBOUNDARY;
            }
        }

        /// <summary>
        /// Gets or sets the x- and y-coordinate of the point.
        /// </summary>
        public Point Pos
        {
            get
            {
                return m_point;
            }
            set
            {
                m_point = value;
            }
        }

        /// <summary>
        /// Gets or sets the Novapoint guid
        /// </summary>
        public System.Guid TaskGUID
        {
            get
            {
                return m_TaskGUID;
            }
            set
            {
                m_TaskGUID = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to use temporary quadris for requesting
        /// </summary>
        public bool UseTempQuadri
        {
            get
            {
                return m_useTempQuadri;
            }
            set
            {
                m_useTempQuadri = value;
            }
        }

        #endregion
    }
}
