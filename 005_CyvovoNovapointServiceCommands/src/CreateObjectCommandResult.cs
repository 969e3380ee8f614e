/*
 * Holds the error code for a create-object command and serialises it as a single integer.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using Cyvovo.Novapoint.Service.Streaming;


    public class CreateObjectCommandResult : ICommandResult
    {
		#region Fields (1) 

        private int m_ErrorCode = -1;

		#endregion Fields 

		#region Constructors (1) 

        public CreateObjectCommandResult()
            : base()
        {
            // This overwrites the -1 initializer, so a new result reports 0 until a caller or
            // Decode sets another value.
            m_ErrorCode = 0;
        }
		#endregion Constructors 

		#region Properties (1) 

        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }

        /// <summary>
        /// Encode and Decode each touch only the error code, so the whole result occupies one
        /// integer in the stream.
        /// </summary>
        public void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

		#endregion Properties 
    }
}
