/*
 * Holds the reply to an object name/id lookup: name, object id, object type name and error code.
 * They are serialised in that order as three strings and an integer.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using Cyvovo.Novapoint.Service.Streaming;
	using Cyvovo.Novapoint.Service.Vision;

    public class GetObjectNameIdCommandResult : ICommandResult
    {
        private string m_name = "";
		private string m_objectId = "";
        private string m_objectTypeName = "";
        /// <summary>
        /// The constructor overwrites this -1 with 0, so a new result reports 0.
        /// </summary>
        private int m_errorCode = -1;

        public GetObjectNameIdCommandResult()
        {
            m_errorCode = 0;
        }

        public void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            // Encode reads the properties and Decode the backing fields. The properties are plain
            // accessors, so both see the same values.
            stream.Write(Name);
            stream.Write(ObjectId);
            stream.Write(ObjectTypeName);
            stream.Write(m_errorCode);
        }

        /// <summary>
        /// Reading in any other order than Encode writes would shift every field. For example, the
        /// object id would land in Name.
        /// </summary>
        public void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            stream.Read(out m_name);
            stream.Read(out m_objectId);
            stream.Read(out m_objectTypeName);
            stream.Read(out m_errorCode);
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
        

        public string ObjectTypeName
        {
            get
            {
                return m_objectTypeName;
            }
            set
            {
                m_objectTypeName = value;
            }
        }

        public int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
            set
            {
                m_errorCode = value;
            }
        }
    }
}
