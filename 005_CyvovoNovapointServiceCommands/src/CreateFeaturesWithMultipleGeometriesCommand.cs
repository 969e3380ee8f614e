/*
 * Sends a task GUID and a composite geometry-with-attributes object, then the result, over a
 * BinaryStream. The public properties wrap private fields. Decode writes into those fields
 * directly, replacing the task GUID and filling the existing geometry and result objects in place.
 */
using System;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Geometry;


namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateFeaturesWithMultipleGeometriesCommand : NovapointCommandBase
    {
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result => m_result;
       
        public override CommandIds CommandId => CommandIds.CREATES_FEATURE_WITH_MULTIPLE_GEOMETRIES;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_taskGUID.ToString());
            m_geometries.Encode(stream);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string s;
            stream.Read(out s);
            m_taskGUID = new Guid(s);
            m_geometries.Decode(stream);
            m_result.Decode(stream);
        }

        public Guid TaskGUID {
            get { return m_taskGUID; }
            set { m_taskGUID = value; }
        }

        public NDAPI_CompositeGeometryWithAttributes Geometries
        {
            get { return m_geometries; }
            set { m_geometries = value;}
        }

        /// <summary>
        /// Starts as Guid.Empty, so Encode has a value to write when TaskGUID is never set.
        /// </summary>
        private Guid m_taskGUID = Guid.Empty;

        /// <summary>
        /// Encode and Decode call this object directly, so assigning null through Geometries makes
        /// both throw NullReferenceException.
        /// </summary>
        private NDAPI_CompositeGeometryWithAttributes m_geometries = new NDAPI_CompositeGeometryWithAttributes();

        private readonly CreateFeaturesWithMultipleGeometriesCommandResult m_result = new CreateFeaturesWithMultipleGeometriesCommandResult();

    }
}
