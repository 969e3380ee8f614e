/*
 * Sends the data of an interpreted point feature and carries back the service's report on that
 * feature. The command streams the base fields, then the mode, the task GUID text, the object id,
 * the name, the update mode, the borehole id and the insertion point. The result streams the error
 * code, the object id, the type id, the version, the name and its own insertion point. Each Decode
 * reads back exactly the order its Encode wrote. Each point is written and read by Point's own
 * Encode and Decode, so Point defines that part of the layout.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class InterpretedPointFeatureCommand : NovapointCommandBase
    {

        private InterpretedPointFeatureCommandResult m_result;

        public InterpretedPointFeatureCommand() : base()
        {
            // The point must exist before Decode, which decodes into this instance rather than
            // creating a new one.
            InsertionPoint = new Point();
            this.m_result = new InterpretedPointFeatureCommandResult();
            Name = System.String.Empty;
            BoreholeGuid = string.Empty;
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
            get{return CommandIds.INTERPRETEDPOINT_FEATURE;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Mode);
            // Only the task GUID is turned into text here. BoreholeGuid is already a string and is
            // written as is, so Decode never parses it.
            stream.Write(TaskGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(Name);
            stream.Write(UpdateMode);
            stream.Write(BoreholeGuid);
            // The point goes last among the parameters, after every scalar field, and Decode reads
            // it at the same position.
            InsertionPoint.Encode(stream);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string decodedString;
            Int32 iDecodedValue;
            stream.Read(out iDecodedValue);
            Mode = iDecodedValue;

            stream.Read(out decodedString);
            TaskGUID = new Guid(decodedString);
            long l;
            stream.Read(out l);
            ObjectId = l;
            stream.Read(out decodedString);
            Name = decodedString;
            stream.Read(out iDecodedValue);
            UpdateMode = iDecodedValue;
            stream.Read(out decodedString);
            BoreholeGuid = decodedString;
            InsertionPoint.Decode(stream);

            m_result.Decode(stream);
        }

        public int Mode { get; set; }
        public System.Guid TaskGUID { get; set; }
        public Int64 ObjectId { get; set; }
        public Point InsertionPoint { get; set; }
        public int UpdateMode { get; set; }
        public string Name { get; set; }
        public string BoreholeGuid { get; set; }
    }

    public class InterpretedPointFeatureCommandResult : ICommandResult, IStreaming
    {
        public InterpretedPointFeatureCommandResult() : base()
        {
            // Stays -100 until a reply is decoded or a caller sets it.
            ErrorCode = -100;
            // As in the command, Decode fills this existing point, so setting InsertionPoint to
            // null would make Decode throw NullReferenceException.
            InsertionPoint = new Point();
            Name = System.String.Empty;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
            stream.Write(Name);
            InsertionPoint.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            int iVar;
            long lVar;
            string strVar;
            stream.Read(out iVar);
            ErrorCode = iVar;
            stream.Read(out lVar);
            ObjectId = lVar;
            stream.Read(out lVar);
            TypeId = lVar;
            // The same long local is reused for the object id, the type id and the version, read
            // in that order.
            stream.Read(out lVar);
            Version = lVar;
            stream.Read(out strVar);
            Name = strVar;
            InsertionPoint.Decode(stream);
        }

        public int ErrorCode { get; set; }
        public Int64 ObjectId { get; set; }
        public Int64 TypeId { get; set; }
        public Int64 Version { get; set; }
        public string Name { get; set; }
        public Point InsertionPoint { get; set; }
    }
}
