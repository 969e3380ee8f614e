/*
 * Requests the terrain model with no arguments beyond the base fields, and defines a result that
 * holds the model's path and an error code. The command's Encode and Decode handle only the base
 * fields. The result has its own Encode and Decode, which write and read the path followed by the
 * error code.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTerrainModelCommand : NovapointCommandBase
    {
        #region Member data

        private GetTerrainModelCommandResult m_result = new GetTerrainModelCommandResult();

        #endregion

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        #region Properties

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_TERRAINMODEL; }
        }

        #endregion

        #region Streaming

        /// <summary>
        /// Nothing follows the base fields, so this command's payload does not include m_result.
        /// The result's path and error code move only when its own Encode and Decode are called.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
        }

        #endregion
    }

    public class GetTerrainModelCommandResult : ICommandResult
    {
        #region Member data

        private int m_ErrorCode = -1;

        #endregion
        
        #region constructor
        public GetTerrainModelCommandResult()
        {
            // Replaces the -1 initializer, so a fresh result reports 0.
            m_ErrorCode = 0;
        }
        #endregion

        #region properties

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
        #endregion

        #region private members
        /// <summary>
        /// Empty until decoded or set, and written before the error code.
        /// </summary>
        private string m_TerrainModelPath = ""; 
        #endregion

        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_TerrainModelPath);
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_TerrainModelPath);
            stream.Read(out m_ErrorCode);
        }

        #endregion

        #region Public Properties
        
        public string TerrainModelPath
        {
            get => m_TerrainModelPath;
            set => m_TerrainModelPath = value;
        }

        #endregion
    }
}
