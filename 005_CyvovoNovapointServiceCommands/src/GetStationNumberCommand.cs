/*
 * Sends a line string, an alignment task GUID, a tolerance and an alignment geometry description,
 * and carries the reply in an embedded result. Encode always writes a geometry block, even when
 * the property is null. Decode reads the fields in the same order and rebuilds the line string
 * through the geometry factory.
 */
using System;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetStationNumberCommand : NovapointCommandBase
    {
        public Geometry.NDAPI_LineString LineString { get; set; } = new Geometry.NDAPI_LineString();
        private readonly GetStationNumberCommandResult m_result = new GetStationNumberCommandResult();

        public Guid AlignmentTaskGuid { get; set; }
        public AlignmentGeometryDescription AlignmentGeometry { get; set; } = new AlignmentGeometryDescription();
        public double Tolerance { get; set; } = 1e-06;

        #region ICommand Members

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_STATION_NUMBER;
            }
        }
        #endregion

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            LineString.Encode(stream);

            // Unlike several other commands here, the GUID goes through the stream's own Guid
            // overload rather than as text, and Decode reads it back the same way.
            stream.Write(this.AlignmentTaskGuid);
            stream.Write(this.Tolerance);
            // A null description is replaced by a default one, so the stream always holds a
            // geometry block for Decode to read.
            if (this.AlignmentGeometry == null)
            {
                AlignmentGeometryDescription AGD = new AlignmentGeometryDescription();
                AGD.Encode(stream);
            }
            else
            {
                this.AlignmentGeometry.Encode(stream);
            }
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
			// The factory picks the geometry type from the stream, and the as-cast leaves
			// LineString null if that type is not NDAPI_LineString.
			LineString = Cyvovo.Novapoint.Service.Geometry.Geometry.CreateFromStream(stream) as NDAPI_LineString;

            Guid alignmentTaskGuid;
            stream.Read(out alignmentTaskGuid);
            this.AlignmentTaskGuid = alignmentTaskGuid;

            double tolerance;
            stream.Read(out tolerance);
            this.Tolerance = tolerance;

            AlignmentGeometryDescription AGD = new AlignmentGeometryDescription();
            AGD.Decode(stream);
            this.AlignmentGeometry = AGD;
        }
    }
}
