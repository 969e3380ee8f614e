/*
 * Serializes a task deletion request: the task GUID as text, the delete mode as a uint and an
 * erasing flag, followed by the result's error code. Decode reads the same fields in the same
 * order and rebuilds the GUID and the enum from their wire forms.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class DeleteTaskCommand : NovapointCommandBase
	{
		public enum DeleteMode : uint
		{
			DeleteLastResultFeatures = 1,
			DeleteLastTaskExecution = 2,
			DeleteTaskDefinition = 3,
			DeleteTaskDefinitionAndResultFeatures = 4
		};

		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);
			// The GUID travels in Guid.ToString's default hyphenated form, which the Guid(string)
			// constructor in Decode parses back.
			stream.Write(m_TaskGUID.ToString());
			stream.Write((uint)m_mode);
			stream.Write(m_erasing);
			m_result.Encode(stream);
		}

		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);
			string temp;
			stream.Read(out temp);
			m_TaskGUID = new Guid(temp);
			uint tempMode = (uint)m_mode;
			stream.Read(out tempMode);
			// The cast does not check the value, so a number outside 1 to 4 yields an undefined
			// DeleteMode rather than an error.
			m_mode = (DeleteMode)tempMode;
			stream.Read(out m_erasing);
			m_result.Decode(stream);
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
			get
			{
				return CommandIds.DELETE_TASK;
			}
		}

		public System.Guid TaskGUID
		{
			get { return m_TaskGUID; }
			set { m_TaskGUID = value; }
		}
		private Guid m_TaskGUID = Guid.Empty;

		public DeleteMode Mode
		{
			get { return m_mode; }
			set { m_mode = value; }
		}
		private DeleteMode m_mode = DeleteMode.DeleteLastResultFeatures;

		public bool Erasing
		{
			get { return m_erasing; }
			set { m_erasing = value; }
		}
		/// <summary>
		/// Defaults to true, so a command built without setting Erasing sends true.
		/// </summary>
		private bool m_erasing = true;

		private DeleteTaskCommandResult m_result = new DeleteTaskCommandResult();
	}

	public class DeleteTaskCommandResult : ICommandResult
	{
        private int m_errorCode = -1;
        
        public DeleteTaskCommandResult()
		{
            m_errorCode = 0;
		}

		public void Encode(BinaryStream stream)
		{
			stream.Write(m_errorCode);
		}

		public void Decode(BinaryStream stream)
		{
			stream.Read(out m_errorCode);
		}

        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }
    }
}
