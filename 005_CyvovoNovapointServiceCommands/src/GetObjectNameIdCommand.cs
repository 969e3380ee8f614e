/*
 * Requests object details by a name and an object id, and carries a GetObjectNameIdCommandResult
 * in the same stream. Encode writes the base data, Name, ObjectId and then the result. Decode
 * reads them back into the same fields in that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using Cyvovo.Novapoint.Service.Streaming;

    public class GetObjectNameIdCommand : NovapointCommandBase
    {
        /// <summary>
        /// Both request strings start empty, so an unset one is sent as an empty string.
        /// </summary>
        private string m_name = "";
        private string m_objectId = "";

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        private GetObjectNameIdCommandResult m_result = new GetObjectNameIdCommandResult();
        public override Service.Commands.ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override Service.Commands.CommandIds CommandId
        {
            get
            {
                return Cyvovo.Novapoint.Service.Commands.CommandIds.GET_OBJECT_NAME_ID;
            }
        }

        public override void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            base.Encode(stream);
            // Encode reads through the properties while Decode writes the backing fields. The
            // properties hold no logic, so both reach the same two fields, and only the order
            // matters.
            stream.Write(Name);
            stream.Write(ObjectId);
            m_result.Encode(stream);
        }

        public override void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_name);
            stream.Read(out m_objectId);
            m_result.Decode(stream);
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        public string ObjectId
        {
            get
            {
                return m_objectId;
            }
            set
            {
                m_objectId = value;
            }
        }
    }
}
