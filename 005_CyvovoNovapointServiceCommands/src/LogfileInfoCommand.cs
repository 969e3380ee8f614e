/*
 * Carries a log message and its verbosity level as a command, writing the message, the level and
 * then its result into one BinaryStream so both sides can read them back in the same order; Invoke
 * hands the command to the invoker strategy.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class LogfileInfoCommand : NovapointCommandBase
	{
		private LogfileInfoCommandResult m_result;

		public LogfileInfoCommand()
		{
			Message = "";
			// The default level is Inf, taken from ProcessInfoCommand's enum.
			InfoType = ProcessInfoCommand.ProcessInfoType.Inf;
			m_result = new LogfileInfoCommandResult();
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
			get { return CommandIds.LOGFILE_INFO; }
		}

		public string Message
		{
			get;
			set;
		}
		public ProcessInfoCommand.ProcessInfoType InfoType
		{
			get;
			set;
		}

		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);

			stream.Write(Message);
			// The level is written as its uint value and Decode casts it back, so the enum's
			// numeric values form the wire format.
			stream.Write((uint)InfoType);

			m_result.Encode(stream);
		}

		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);

			string message;
			stream.Read(out message);
			Message = message;
			uint infoType;
			stream.Read(out infoType);
			InfoType = (ProcessInfoCommand.ProcessInfoType)infoType;

			m_result.Decode(stream);
		}


	}
}
