/*
 * Builds a request for one feature's blob attribute and serializes the request together with its
 * result. The request is keyed by an object id string, an attribute type id and a type-id list.
 * Encode and Decode use the same order: base header, ObjectId, AttributeTypeId,
 * AttributeTypeIdList, then the result's error code, byte length and bytes. One stream therefore
 * carries both the question and the answer.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeatureBlobAttributeCommand : NovapointCommandBase
    {
        private GetFeatureBlobAttributeCommandResult m_result;

        public GetFeatureBlobAttributeCommand()
        {
            m_result = new GetFeatureBlobAttributeCommandResult();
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
            get { return CommandIds.GET_FEATURE_BLOB_ATTRIBUTE; }
        }

        /// <summary>
        /// The base header comes first, so Decode must call base.Decode before reading ObjectId.
        /// The result is appended after the request fields, and Decode reads it back at the same
        /// place.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(ObjectId);
            stream.Write(AttributeTypeId);
            stream.Write(AttributeTypeIdList);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            long i;
            string s;
            stream.Read(out s);
            ObjectId = s;
            stream.Read(out i);
            AttributeTypeId = i;
            stream.Read(out s);
            AttributeTypeIdList = s;
            m_result.Decode(stream);
        }

        public string ObjectId { get; set; }
        public long AttributeTypeId { get; set; }
        public string AttributeTypeIdList { get; set; }
    }

    public class GetFeatureBlobAttributeCommandResult : ICommandResult
    {
        /// <summary>
        /// ErrorCode starts at -100 rather than 0 until Decode or a setter replaces it.
        /// </summary>
        public GetFeatureBlobAttributeCommandResult()
        {
            ErrorCode = -100;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // A null Data is written as length 0 with no bytes. Decode turns length 0 back into
            // null, so an empty array also arrives as null.
            if (Data == null)
            {
                stream.Write(0);
                return;
            }

            stream.Write(Data.Length);
            stream.Write(Data, 0, Data.Length);
        }

        public void Decode(BinaryStream stream)
        {
            Data = null;
            int i;
            stream.Read(out i);
            ErrorCode = i;
            stream.Read(out i);
            Size = i;
            // Example: length 3 allocates a three-byte array and fills it from the stream. A
            // length of 0 or below leaves Data null, and Size keeps the decoded length either way.
            if (Size > 0)
            {
                byte[] bytes = new byte[i];
                stream.Read(bytes, 0, i);
                Data = bytes;
            }
        }

        public int ErrorCode { get; set; }
        public long Size { get; set; }
        public byte[] Data { get; set; }
    }
}
