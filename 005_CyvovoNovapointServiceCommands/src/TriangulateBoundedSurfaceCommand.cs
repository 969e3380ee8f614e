/*
 * Asks for a bounded surface to be triangulated. Encode writes the header and the surface, and
 * Decode rebuilds the surface through Geometry.CreateFromStream. The result object is not written
 * to this stream.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using Cyvovo.Novapoint.Service.Geometry;
    using Cyvovo.Novapoint.Service.Streaming;

    public class TriangulateBoundedSurfaceCommand : NovapointCommandBase
    {
        #region Member variables and initialization
        private readonly TriangulateBoundedSurfaceCommandResult m_result = new TriangulateBoundedSurfaceCommandResult();
        #endregion //Member variables and initialization

        /// <summary>
        /// Starts as an empty surface, so a new command has something to encode.
        /// </summary>
        public NDAPI_BoundedSurface Surface { get; set; } = new NDAPI_BoundedSurface();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Gets the result of the command invocation
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Get the command ID
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.TRIANGULATE_BOUNDEDSURFACE; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            Surface.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);            
            // The as cast sets Surface to null when the created geometry is not an
            // NDAPI_BoundedSurface, replacing the default instance.
            Surface = Geometry.CreateFromStream(stream) as NDAPI_BoundedSurface;
        }
    }
}
