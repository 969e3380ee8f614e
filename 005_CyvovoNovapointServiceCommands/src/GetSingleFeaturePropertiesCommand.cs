/*
 * Asks for the properties of one feature identified by a 64-bit object id, and carries the reply
 * in an embedded result that is serialized after the id.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetSingleFeaturePropertiesCommand : NovapointCommandBase
    {
        /// <summary>
        /// Created with the command and returned by Result, so the decoded reply is read from this
        /// same instance.
        /// </summary>
        private GetSingleFeaturePropertiesCommandResult m_result = new GetSingleFeaturePropertiesCommandResult();

        public GetSingleFeaturePropertiesCommand()
        {
            this.ObjectId = 0;
        }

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
                return CommandIds.GET_SINGLE_FEATURE_PROPERTIES;
            }
        }
        #endregion

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(this.ObjectId);
            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            // Read as Int64 to match the width Encode writes from the Int64 ObjectId property.
            Int64 objectId;
            stream.Read(out objectId);
            this.ObjectId = objectId;
            this.m_result.Decode(stream);
        }

        public Int64 ObjectId { get; set; }
    }
}
