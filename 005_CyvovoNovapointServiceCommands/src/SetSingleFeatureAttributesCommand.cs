/*
 * Sends an object id with its attributes as a JSON string and carries back an error code in a
 * SetSingleFeatureAttributesCommandResult. Encode writes the base fields, the id, the JSON text
 * and then the result. Decode reads them back in that order into the properties and the existing
 * result object.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SetSingleFeatureAttributesCommand : NovapointCommandBase
    {
        private SetSingleFeatureAttributesCommandResult m_result = new SetSingleFeatureAttributesCommandResult();

        public SetSingleFeatureAttributesCommand() : base()
        {
            this.ObjectId = 0;
            json_Attributes = string.Empty;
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
            get{return CommandIds.SET_SINGLE_FEATURE_ATTRIBUTES;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.ObjectId);
            // The text is written as is; no JSON parsing happens here.
            stream.Write(json_Attributes);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string strVal;
            long longVal;
            stream.Read(out longVal);
            this.ObjectId = longVal;
            stream.Read(out strVal);
            this.json_Attributes = strVal;

            m_result.Decode(stream);
        }

        public Int64 ObjectId { get; set; }
        public string json_Attributes { get; set; }
    }
}
