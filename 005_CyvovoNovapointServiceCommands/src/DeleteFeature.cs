/*
 * Targets one object id and one attribute type id, both passed as strings, and carries an error
 * code back. Encode writes the base header, the two strings and the result's error code. Decode
 * reads the two strings and then calls the result's Decode.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class DeleteFeatureBlobAttributeCommand : NovapointCommandBase
    {
        private DeleteFeatureBlobAttributeCommandResult m_result;

        public DeleteFeatureBlobAttributeCommand()
        {
            this.m_result = new DeleteFeatureBlobAttributeCommandResult();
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
            get { return CommandIds.DELETE_FEATURE_BLOB_ATTRIBUTE; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.ObjectId);
            stream.Write(this.AttributeTypeId);
            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            // One local is reused for both reads. Each value is copied into its property before
            // the next read overwrites the local.
            string s;

            stream.Read(out s);
            this.ObjectId = s;

            stream.Read(out s);
            this.AttributeTypeId = s;

            this.m_result.Decode(stream);
        }

        #region data
        public string ObjectId { get; set; }

        public string AttributeTypeId { get; set; }

        #endregion
    }

    /////////////// COMMAND RESULT ///////////////
    public class DeleteFeatureBlobAttributeCommandResult : ICommandResult
    {
        /// <summary>
        /// The error code starts at -100 and stays there unless a handler sets it.
        /// </summary>
        public DeleteFeatureBlobAttributeCommandResult()
        {
            ErrorCode = -100;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {

        }

        #region data

        public int ErrorCode { get; set; }

        #endregion
    }
}
