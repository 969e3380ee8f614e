/*
 * Requests contour lines for an object identified by a string ID, between a start and an end
 * elevation at a given interval. After the base header, Encode writes the ID and three doubles,
 * then the result. Decode reads the same sequence into the properties and then decodes the result.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetContourLinesCommand : NovapointCommandBase
    {
        #region Methods
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(ObjectId);
            // Elevations and interval are sent as raw doubles; nothing here checks that start is
            // below end or that the interval is positive.
            stream.Write(StartElevation);
            stream.Write(EndElevation);
            stream.Write(Interval);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            {
                // Each braced block keeps its temporary local to one field, so the same name can
                // be reused in the next block.
                string id;
                stream.Read(out id);

                ObjectId = id;
            }

            // StartElevation
            {
                double elevation;
                stream.Read(out elevation);

                StartElevation = elevation;
            }

            // EndElevation
            {
                double elevation;
                stream.Read(out elevation);

                EndElevation = elevation;
            }

            // Interval
            {
                double elevation;
                stream.Read(out elevation);

                Interval = elevation;
            }

            m_result.Decode(stream);
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_CONTOURLINES;
            }
        }
        #endregion

        #region Properties

        public string ObjectId
        {
            get;
            set;
        }

        public double StartElevation
        {
            get;
            set;
        }

        public double EndElevation
        {
            get;
            set;
        }

        public double Interval
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Created with the command, so Encode and Decode always have a result to stream.
        /// </summary>
        private GetContourLinesCommandResult m_result = new GetContourLinesCommandResult();
    }
}
