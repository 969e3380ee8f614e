using System;
using System.Linq;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class TaskIsLockedCommand : NovapointCommandBase
    {
		/// <summary>
		/// Set in the constructor, so it is never null once the command exists.
		/// </summary>
		private TaskIsLockedCommandResult m_result = null; 

		public TaskIsLockedCommand()
		{
			m_result = new TaskIsLockedCommandResult();
		}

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
                get { return CommandIds.TASK_IS_LOCKED; }
		}

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public override void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            base.Encode(stream);
			// TaskGUID defaults to Guid.Empty, which is still written as a parsable string.
			stream.Write(TaskGUID.ToString());
            // The result is embedded after the GUID, so reply and request share one layout.
            m_result.Encode(stream);
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public override void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            string strGuid;
            stream.Read(out strGuid);
            // This throws if the string is not a valid GUID. The encoder always writes
            // Guid.ToString(), so the round trip holds.
            TaskGUID = new Guid(strGuid);
            m_result.Decode(stream);
        }

		/// <summary>
		/// It's Nova task guid
		/// </summary>
		public Guid TaskGUID { get; set; }

	}
}
