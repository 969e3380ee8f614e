/*
 * Requests a map tile build, carrying pyramid image options and a task name after the base header.
 * The result is not part of this stream, so decoding leaves Result with whatever error code it
 * already holds.
 */
namespace Cyvovo.Novapoint.Service.Commands.WMS
{
    public class CreateMapTileCommand : NovapointCommandBase
    {
        private CreateMapTileCommandResult m_result = new CreateMapTileCommandResult();
        /// <summary>
        /// Protected, so derived commands can read or replace the options that get streamed.
        /// </summary>
        protected BuildPyramidImageOptions m_pyramidImageOptions = new BuildPyramidImageOptions();
        protected string m_taskName = string.Empty;

        public string TaskName
        {
            get
            {
                return m_taskName;
            }
            set
            {
                m_taskName = value;
            }
        }

        public BuildPyramidImageOptions PyramidImageOptions
        {
            get
            {
                return m_pyramidImageOptions;
            }
            set
            {
                m_pyramidImageOptions = value;
            }
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.WMS_CREATE_MAP_TILE;
            }
        }

        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // Options come first, then the task name; Decode must read them in this order.
            m_pyramidImageOptions.Encode(stream);

            stream.Write(m_taskName);
        }

        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);

            m_pyramidImageOptions.Decode(stream);

            // Overwrites the task name with whatever string the stream holds.
            stream.Read(out m_taskName);
        }
    }
}
