/*
 * Sends a road model path string and pairs it with a result that holds an error code. The
 * command's Encode and Decode stream only the base fields and the path. The result's error code
 * moves only through the result's own Encode and Decode.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SetRoadModelCommand : NovapointCommandBase
    {
        private SetRoadModelCommandResult m_result = new SetRoadModelCommandResult();
        /// <summary>
        /// Empty by default, so a new command writes a non-null path.
        /// </summary>
        private string m_RoadModelPath = "";

        public SetRoadModelCommand()
        {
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
            get { return CommandIds.SET_ROADMODEL; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_RoadModelPath);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // The path is the only field read after the base fields, matching Encode.
            stream.Read(out m_RoadModelPath);
        }

        public string RoadModelPath
        {
            get { return m_RoadModelPath; }
            set { m_RoadModelPath = value; }
        }
    }

    public class SetRoadModelCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// No constructor changes this, so a new result reports -1 until it is set or decoded.
        /// </summary>
        private int m_ErrorCode = -1;

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }
    }
}
