/*
 * Describes a request for the boundary of a temporary quadri at a given location, identified by a
 * GUID string. Encode writes the base header, the GUID, the location point and the embedded
 * result, and Decode reads them back in that order.
 */
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetBoundaryFromTempQuadriCommand : NovapointCommandBase
    {
        public GetBoundaryFromTempQuadriCommand() : base()

        {

        }

        private string m_GUID = string.Empty;
        /// <summary>
        /// Location starts as a new Point, so a command can be encoded without setting it.
        /// </summary>
        private Point m_location = new Point();
        private GetBoundaryFromTempQuadriCommandResult m_result = new GetBoundaryFromTempQuadriCommandResult();

        public string GUID
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        public Point Location
        {
            get { return m_location; }
            set { m_location = value; }
        }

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
            get { return CommandIds.GET_BOUNDARY_FROM_TEMP_QUADRI; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_GUID);
            m_location.Encode(stream);
            m_result.Encode(stream);
        }


        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string sGUID = string.Empty;
            stream.Read(out sGUID);
            m_GUID = sGUID;
            // Decode puts in a fresh Point instead of filling the existing one, so a Point
            // reference a caller held before decoding is not updated.
            m_location = new Point();
            m_location.Decode(stream);
            m_result.Decode(stream);
        }

    }
}
