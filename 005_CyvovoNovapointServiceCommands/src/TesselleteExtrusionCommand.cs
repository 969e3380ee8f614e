/*
 * Asks for an extrusion solid to be tessellated, using a chord height and an end-filling flag, and
 * returns an error code with a triangle set. Encode writes the header, ChordHeight, FillEnds and
 * the extrusion. Decode reads the two values and then rebuilds the extrusion through
 * Geometry.CreateFromStream. The result is not part of this stream and writes its error code and
 * triangles through its own Encode and Decode.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using Cyvovo.Novapoint.Service.Geometry;
    using Cyvovo.Novapoint.Service.Streaming;

    public class TessellateExtrusionCommand : NovapointCommandBase
    {
        #region Member variables and initialization
        private readonly TessellateExtrusionCommandResult m_result = new TessellateExtrusionCommandResult();
        #endregion //Member variables and initialization

        /// <summary>
        /// Starts as an empty solid, so Encode has an object to write on a new command.
        /// </summary>
        public NDAPI_ExtrusionSolid Extrusion { get; set; } = new NDAPI_ExtrusionSolid();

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
            get { return CommandIds.TESSELLATE_EXTRUSION; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(ChordHeight);
            stream.Write(FillEnds);
            Extrusion.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            double localdouble;
            stream.Read(out localdouble);
            ChordHeight = localdouble;

            bool localbool;
            stream.Read(out localbool);
            FillEnds = localbool;
           
            // The as cast leaves Extrusion null when the created geometry is not an
            // NDAPI_ExtrusionSolid, and the earlier instance is replaced either way.
            Extrusion = Geometry.CreateFromStream(stream) as NDAPI_ExtrusionSolid;
        }

        public double ChordHeight { get; set; }
        
        public bool FillEnds { get; set; }
    }

    public class TessellateExtrusionCommandResult: ICommandResult
    {
        public int ErrorCode { get; set; }
        public TriangleSet Triangles { get; set; } = new TriangleSet();

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            Triangles.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            int localint;
            stream.Read(out localint);
            ErrorCode = localint;

            // A fresh TriangleSet is decoded and then assigned, so the previous set is replaced
            // rather than refilled.
            TriangleSet newSet = new TriangleSet();
            newSet.Decode(stream);
            Triangles = newSet;
        }
    }
}
