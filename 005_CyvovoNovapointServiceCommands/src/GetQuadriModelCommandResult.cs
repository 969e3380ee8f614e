namespace Cyvovo.Novapoint.Service.Commands
{
	using System;

	using Cyvovo.Novapoint.Service.Streaming;

    /// <summary>
    /// Holds a Quadri model path, a model name and an error code, serialised in that order as two
    /// strings and an integer. Path and name start empty, so an unfilled result encodes two empty
    /// strings and error code 0.
    /// </summary>
    public class GetQuadriModelCommandResult : ICommandResult
    {
		#region Fields (3) 

        private int m_ErrorCode = -1;

        private String m_QuadriModelPath = "";
        private String m_QuadriModelName = "";

		#endregion Fields 

		#region Constructors (1) 

        public GetQuadriModelCommandResult()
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
            stream.Write(m_QuadriModelPath);
            stream.Write(m_QuadriModelName);
            stream.Write(m_ErrorCode);
        }

        public void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            // The read order must match Encode: path, name, error code. Reordering either method
            // alone would swap or misread fields.
            stream.Read(out m_QuadriModelPath);
            stream.Read(out m_QuadriModelName);
            stream.Read(out m_ErrorCode);
        }

        public String QuadriModelPath
        {
            get
            {
                return m_QuadriModelPath;
            }
            set
            {
                m_QuadriModelPath = value;
            }
        }

        public String QuadriModelName
        {
            get
            {
                return m_QuadriModelName;
            }
            set
            {
                m_QuadriModelName = value;
            }
        }

		#endregion Properties 
    }
}
