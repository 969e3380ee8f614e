/*
 * Requests the attributes of one feature by object id and carries the reply as a JSON string. The
 * command's Encode writes the base fields, the object id and then its result object, and Decode
 * reads them in the same order, so the request and the reply travel in one stream. The result
 * holds an error code and the attribute text, encoded in that order.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetSingleFeatureAttributesCommand : NovapointCommandBase
    {
        private GetSingleFeatureAttributesCommandResult m_result = new GetSingleFeatureAttributesCommandResult();

        public GetSingleFeatureAttributesCommand() : base()
        {
            this.ObjectId = 0;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // Passes itself with its concrete type, so the call binds to the strategy overload for
            // this command type where one exists.
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get{return CommandIds.GET_SINGLE_FEATURE_ATTRIBUTES;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.ObjectId);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            long longVal;
            stream.Read(out longVal);
            this.ObjectId = longVal;

            m_result.Decode(stream);
        }

        public Int64 ObjectId { get; set; }
    }

    public class GetSingleFeatureAttributesCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// A public field rather than a property. Decode overwrites it with whatever string the
        /// stream holds.
        /// </summary>
        public string json_Attributes;

        public GetSingleFeatureAttributesCommandResult() : base()
        {
            // Stays -100 until Decode or a caller sets it, so an unfilled result does not read as
            // 0.
            ErrorCode = -100;
            json_Attributes = string.Empty;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(json_Attributes);
        }

        public void Decode(BinaryStream stream)
        {
            string strVal;
            int iVal;
            stream.Read(out iVal);
            ErrorCode = iVal;
            stream.Read(out strVal);
            json_Attributes = strVal;
        }

        public int ErrorCode { get; set; }
    }
}
