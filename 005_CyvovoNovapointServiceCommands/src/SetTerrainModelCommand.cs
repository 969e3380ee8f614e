using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class.
    /// </summary>
    public class SetTerrainModelCommand : NovapointCommandBase
    {
        /// <summary>
        /// The result is created with the command and never replaced, so Result never returns null.
        /// </summary>
        private SetTerrainModelCommandResult m_result = new SetTerrainModelCommandResult();
        private string m_TerrainModelPath = "";

        /// <summary>
        /// Invoke command via given invoker.
        /// </summary>
        /// <param name="invokerStrategy">Invoker to use.</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Command result.
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Unique command id.
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.SET_TERRAINMODEL; }
        }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public override void Encode(BinaryStream stream)
        {
            // The base header goes first; Decode reads it back in the same order.
            base.Encode(stream);
            stream.Write(m_TerrainModelPath);
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public override void Decode(BinaryStream stream)
        {
            // Decode reads a uint before the path, but Encode writes none after the base header.
            // Any peer sending this command must put a uint here, or the path is read from the
            // wrong offset.
            base.Decode(stream);
            uint ver;
            stream.Read(out ver);
            stream.Read(out m_TerrainModelPath);
        }

        /// <summary>
        /// Terrain Model path.
        /// </summary>
        public string TerrainModelPath
        {
            // Defaults to an empty string rather than null.
            get { return m_TerrainModelPath; }
            set { m_TerrainModelPath = value; }
        }
    }
}
