/*
 * Carries a request to create one feature: a task id, a feature type id, a spatial type id and a
 * list of points with X, Y and Z values. A CreateObjectCommandResult travels after the request in
 * the same stream. Encode writes the base command data, then the three ids, the point count, each
 * point's coordinates, and finally the result. Decode reads the same sequence back, so any change
 * to one method must be mirrored in the other. Invoke passes this concrete command to the given
 * invoker strategy.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;
	using System.Collections.Generic;

	using Cyvovo.Novapoint.Service.Streaming;
	using Cyvovo.Novapoint.Service.Streaming.Exceptions;

	public class CreateObjectCommand : NovapointCommandBase
    {
        private long m_taskId;
        private long m_featureTypeId;
        private long m_spatialTypeId;
        /// <summary>
        /// Stays null until the Geometry getter first reads it, which creates an empty list.
        /// </summary>
        private List<Point> m_geometry;


        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Created with the command and never replaced here, so Result always returns the same
        /// instance that Encode and Decode serialise.
        /// </summary>
        private CreateObjectCommandResult m_result = new CreateObjectCommandResult();
        public override Service.Commands.ICommandResult Result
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
                return Cyvovo.Novapoint.Service.Commands.CommandIds.CREATE_FEATURE;
            }
        }

        public override void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
			base.Encode(stream);
            
            stream.Write(m_taskId);
            stream.Write(m_featureTypeId);
            stream.Write(m_spatialTypeId);

            // Reading Geometry here makes sure m_geometry is non-null before the foreach below.
            // With two points, the layout after the ids is a count of 2, then X, Y, Z of the first
            // point, then X, Y, Z of the second.
            stream.Write(this.Geometry.Count);
            foreach (Point point in m_geometry)
            {
                stream.Write(point.X);
                stream.Write(point.Y);
                stream.Write(point.Z);
            }

            // The result is written after the request data, so a reader gets both from one stream
            // in this order.
            m_result.Encode(stream);

        }

        public override void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
			base.Decode(stream);

            stream.Read(out m_taskId);
            stream.Read(out m_featureTypeId);
            stream.Read(out m_spatialTypeId);

            int pointCount;
            stream.Read(out pointCount);
            // Clearing first makes Decode replace any existing points rather than append to them.
            // A count of zero or less leaves the list empty.
            this.Geometry.Clear();
            for (int i = 0; i < pointCount; i++)
            {
                double x;
                stream.Read(out x);
                double y;
                stream.Read(out y);
                double z;
                stream.Read(out z);

                Point point = new Point(x,y,z);
                this.Geometry.Add(point);

            }

            m_result.Decode(stream);

        }

        public long TaskID
        {
            get
            {
                return m_taskId;
            }
            set 
            {
                m_taskId = value;
            }
        }

        public long FeatureTypeID
        {
            get
            {
                return m_featureTypeId;
            }
            set
            {
                m_featureTypeId = value;
            }
        }

        public long SpatialTypeID
        {
            get
            {
                return m_spatialTypeId;
            }
            set
            {
                m_spatialTypeId = value;
            }
        }

        /// <summary>
        /// Creates an empty list on first read, and again if the setter was given null, so callers
        /// can add points without creating the list themselves.
        /// </summary>
        public List<Point> Geometry
        { 
            get
            {
                if (m_geometry == null)
                {
                    return m_geometry = new List<Point>();
                }

                return m_geometry;
            }
            set
            {
                m_geometry = value;
            }
        }
    }
}
