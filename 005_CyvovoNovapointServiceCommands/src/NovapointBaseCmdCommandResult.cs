/*
 * Holds the outcome of a NovapointBaseCmdCommand as an error code and a message, and writes them
 * as an int followed by a string. Encode and Decode use the same order, error code first, so a
 * result written by one side can be rebuilt by the other from the same stream.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    //--------------------------------------------------------------------------------
    public class NovapointBaseCmdCommandResult : ICommandResult
    {
        //--------------------------------------------------------------------------------
        #region fields
        //--------------------------------------------------------------------------------
        int m_Error;
        /// <summary>
        /// The constructor does not set this, so it stays null until Message is set or Decode runs.
        /// </summary>
        string m_Message;
        //--------------------------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        #region constructors
        //--------------------------------------------------------------------------------
        public NovapointBaseCmdCommandResult()
        {
            m_Error = 0;
        }
        //--------------------------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        #region properties
        //--------------------------------------------------------------------------------
        public int ErrorCode
        {
            get { return m_Error; }
            set { m_Error = value; }
        }
        //--------------------------------------------------------------------------------
        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }
        //--------------------------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        #region public Interface
        //--------------------------------------------------------------------------------
        public void Decode(BinaryStream stream)
        {
            // Decode reads the error code before the message; swapping these two reads without
            // also changing Encode would misread both values.
            stream.Read(out m_Error);
            stream.Read(out m_Message);
        }
        //--------------------------------------------------------------------------------
        public void Encode(BinaryStream stream)
        {
            // The error code goes first and the message second, the order Decode expects.
            stream.Write(m_Error);
            stream.Write(m_Message);
        }
        //--------------------------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------------------------
    }
}
