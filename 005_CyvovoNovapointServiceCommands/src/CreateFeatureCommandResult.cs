using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result.
    /// </summary>
    public class CreateFeatureCommandResult : ICommandResult
    {
        private string m_objectId = "";
        int m_ErrorCode = -1;

        /// <summary>
        /// Resets the error code from -1 to 0, so a new result reads as 0.
        /// </summary>
        public CreateFeatureCommandResult()
        {
           
           m_ErrorCode = 0;

        }


        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public void Encode(BinaryStream stream)
        {
            // The object id is written before the error code, and Decode reads them in the same
            // order.
            stream.Write(m_objectId);
            stream.Write(m_ErrorCode);
        }


        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public void Decode(BinaryStream stream)
        {

            stream.Read(out m_objectId);
            stream.Read(out m_ErrorCode);
        }

        /// <summary>
        /// New feature id.
        /// </summary>
        public string ObjectId
        {
            get { return m_objectId; }
            set { m_objectId = value; }
        }

        /// <summary>
        /// Error code as expected from inner code.
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
