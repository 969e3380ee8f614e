using System;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service.Commands
{
	/// <summary>
	/// Command class.
	/// </summary>
	public class UpgradeAlignmentTaskCommand : NovapointCommandBase
	{
		/// <summary>
		/// Encode command in binary format.
		/// </summary>
		/// <param name="stream">Stream to write encdoded data to.</param>
		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);
			// The GUID is written as a string, followed by the result.
			stream.Write(m_taskGUID.ToString());
            m_result.Encode(stream);
		}

		/// <summary>
		/// Decode command from binary stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);

			string stringGuid;
			stream.Read(out stringGuid);
			// This throws if the string is not a valid GUID.
			m_taskGUID = new Guid(stringGuid);
            m_result.Decode(stream);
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
			get { return CommandIds.UPGRADE_ALIGNMENT_TASK; }
		}

		/// <summary>
		/// Nova task guid.
		/// </summary>
		public Guid TaskGUID
		{
			get { return m_taskGUID; }
			set { m_taskGUID = value; }
		}

		/// <summary>
		/// Defaults to Guid.Empty, which still round-trips as a string.
		/// </summary>
		private Guid m_taskGUID = Guid.Empty; 
		private UpgradeAlignmentTaskCommandResult m_result = new UpgradeAlignmentTaskCommandResult();
	}
}
