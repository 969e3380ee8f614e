/*
 * Sends a mode number and a task GUID, and receives an error code plus three 64-bit values: an
 * object id, a type id and a version. Encode writes the base header, the mode, the GUID text and
 * then the result. Decode reads the mode and GUID and lets the result read its four values.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class DesignShapeFeaturesCommand : NovapointCommandBase
    {
        private DesignShapeFeaturesCommandResult m_result;
        public DesignShapeFeaturesCommand()
        {
            this.m_result = new DesignShapeFeaturesCommandResult();
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        // Result 
        public override ICommandResult Result
        {
            get { return this.m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.TIN_SURFACE_FEATURES_DESIGN_SHAPES; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The mode is written before the GUID. Decode reads an int first and then the string,
            // so the two must stay in this order.
            stream.Write(this.Mode);
            stream.Write(this.TaskGUID.ToString());

            // Write result 
            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string s;
            int iValue;
            stream.Read(out iValue);
            this.Mode = iValue;

            stream.Read(out s);
            // A null, empty or whitespace GUID string leaves TaskGUID unchanged instead of
            // throwing. On a new command it therefore stays Guid.Empty.
            if (!string.IsNullOrWhiteSpace(s))
            {
                this.TaskGUID = new Guid(s);
            }

            // Read result
            this.m_result.Decode(stream);
        }
        #region Data
        public int Mode { get; set; }
        public Guid TaskGUID { get; set; }
        #endregion
    }

    public class DesignShapeFeaturesCommandResult : ICommandResult
    {
        public DesignShapeFeaturesCommandResult()
        {
            // The error code starts at -100, and the three ids start at 0.
            ErrorCode = -100;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
        }

        public void Decode(BinaryStream stream)
        {
            int er = 0;
            stream.Read(out er);
            ErrorCode = er;

            // One long local is reused for ObjectId, TypeId and Version, read in the order Encode
            // writes them.
            long id;
            stream.Read(out id);
            ObjectId = id;

            stream.Read(out id);
            TypeId = id;

            stream.Read(out id);
            Version = id;
        }

        public int ErrorCode { get; set; }

        public long ObjectId { get; set; }

        public long TypeId { get; set; }

        public long Version { get; set; }
    }
}
