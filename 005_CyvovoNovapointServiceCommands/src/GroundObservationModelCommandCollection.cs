/*
 * Builds a ground observation model and returns the created model's error code, object ids, type
 * id, version and name. The request carries a task GUID, object ids, a name, an outer boundary
 * polyline, and top, middle and bottom surface feature ids. Encode writes the header, Mode, the
 * GUID text, the count-prefixed 64-bit object ids, Name, UpdateMode, the boundary, the top id, the
 * count-prefixed middle ids, the bottom id and finally the result; Decode must read that exact
 * sequence. The constructor creates the lists, the polyline and the result, so Decode can clear
 * and refill them in place.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System;
    using System.Collections.Generic;

    using Cyvovo.Novapoint.Service.Streaming;

    public class GroundObservationModelCommand : NovapointCommandBase
    {
        #region Private fields
        private GroundObservationModelCommandResult m_result;
        #endregion //Private fields

        public GroundObservationModelCommand()
        {
            // Every collection and the polyline are created here, so Encode can read counts and
            // call OuterBoundary.Encode on a new command.
            OuterBoundary = new Polyline();

            MiddleSurfaceFeatureIds = new List<int>();

            m_result = new GroundObservationModelCommandResult();

            Name = string.Empty;

            ObjectIds = new List<Int64>();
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
                return CommandIds.GROUNDOBSERVATIONMODEL;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(Mode);
            stream.Write(TaskGUID.ToString());

            // Each list is prefixed by its count so Decode knows how many values follow. For
            // ObjectIds [10, 20], the int 2 is written, then 10 and 20 as 64-bit values.
            stream.Write(ObjectIds.Count);
            foreach (Int64 id in ObjectIds)
            {
                stream.Write(id);
            }
            stream.Write(Name);

            stream.Write(UpdateMode);
            OuterBoundary.Encode(stream);
            stream.Write(TopSurfaceFeatureId);
            stream.Write(MiddleSurfaceFeatureIds.Count);
            foreach (int id in MiddleSurfaceFeatureIds)
            {
                stream.Write(id);
            }
            stream.Write(BottomSurfaceFeatureId);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string guidString, localstr;
            int localint;
            // localint is reused for several unrelated int fields, and each value is copied out
            // before the next read overwrites it.
            stream.Read(out localint);
            Mode = localint;

            stream.Read(out guidString);
            TaskGUID = new Guid(guidString);

            stream.Read(out localint);
            // Clearing before refilling lets the same command be decoded more than once without
            // duplicating ids.
            ObjectIds.Clear();
            for (int index = 0; index < localint; index++)
            {
                Int64 localInt64;
                stream.Read(out localInt64);
                ObjectIds.Add(localInt64);
            }

            stream.Read(out localstr);
            Name = localstr;

            stream.Read(out localint);
            UpdateMode = localint;

            // The boundary decodes into the existing Polyline rather than into a new one.
            OuterBoundary.Decode(stream);

            stream.Read(out localint);
            TopSurfaceFeatureId = localint;

            int count;
            stream.Read(out count);
            MiddleSurfaceFeatureIds.Clear();
            for (int index = 0; index < count; index++)
            {
                stream.Read(out localint);
                MiddleSurfaceFeatureIds.Add(localint);
            }

            stream.Read(out localint);
            BottomSurfaceFeatureId = localint;

            m_result.Decode(stream);
        }

        public int Mode { get; set; }
        public System.Guid TaskGUID { get; set; }
        public List<Int64> ObjectIds { get; set; }
        public Polyline OuterBoundary { get; set; }
        public int UpdateMode { get; set; }
        public string Name { get; set; }
        public int TopSurfaceFeatureId { get; set; }
        public List<int> MiddleSurfaceFeatureIds { get; set; }
        public int BottomSurfaceFeatureId { get; set; }
    }

    public class GroundObservationModelCommandResult : ICommandResult
    {
        public GroundObservationModelCommandResult()
        {
            // A new result carries -100 until a code is set or decoded.
            ErrorCode = -100;
            Name = string.Empty;
            ObjectIds = new List<Int64>();
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);

            stream.Write(ObjectIds.Count);
            foreach (Int64 id in ObjectIds)
            {
                stream.Write(id);
            }

            stream.Write(TypeId);
            stream.Write(Version);
            stream.Write(Name);
        }

        public void Decode(BinaryStream stream)
        {
            int localErrorCode;
            stream.Read(out localErrorCode);
            ErrorCode = localErrorCode;

            // The variable named for the error code is reused here to hold the object-id count.
            stream.Read(out localErrorCode);

            ObjectIds.Clear();
            for (int index = 0; index < localErrorCode; index++)
            {
                Int64 localInt64;
                stream.Read(out localInt64);
                ObjectIds.Add(localInt64);
            }

            // TypeId and Version are 64-bit values read through the same local, in the order
            // Encode writes them.
            Int64 localVal;
            stream.Read(out localVal);
            TypeId = localVal;

            stream.Read(out localVal);
            Version = localVal;

            string localstr;
            stream.Read(out localstr);
            Name = localstr;
        }

        public int ErrorCode { get; set; }
        public List<Int64> ObjectIds { get; set; }
        public Int64 TypeId { get; set; }
        public Int64 Version { get; set; }
        public string Name { get; set; }
    }
}
