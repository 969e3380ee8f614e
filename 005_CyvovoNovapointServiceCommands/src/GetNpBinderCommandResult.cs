/*
 * Holds a binder path, a binder name and an error code, serialised in that order as two strings
 * and an integer. Path and name start as empty strings, so an unfilled result encodes two empty
 * strings and error code 0.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;

	using Cyvovo.Novapoint.Service.Streaming;

    public class GetNpBinderCommandResult : ICommandResult
    {
		#region Fields (3) 

        private int m_ErrorCode = -1;

        private String m_BinderPath = "";
        private String m_BinderName = "";

		#endregion Fields 

		#region Constructors (1) 

        public GetNpBinderCommandResult()
            : base()
        {
            // Overwrites the -1 initializer, so a new result reports 0.
            m_ErrorCode = 0;
        }
		#endregion Constructors 

		#region Properties (3) 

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
        public void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            stream.Write(m_BinderPath);
            stream.Write(m_BinderName);
            stream.Write(m_ErrorCode);
        }

        public void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            // The read order must match Encode: path, name, error code. Swapping the first two
            // reads would put the name into BinderPath.
            stream.Read(out m_BinderPath);
            stream.Read(out m_BinderName);
            stream.Read(out m_ErrorCode);
        }

        public String BinderPath
        {
            get
            {
                return m_BinderPath;
            }
            set
            {
                m_BinderPath = value;
            }
        }

        public String BinderName
        {
            get
            {
                return m_BinderName;
            }
            set
            {
                m_BinderName = value;
            }
        }

		#endregion Properties 
    }
}
