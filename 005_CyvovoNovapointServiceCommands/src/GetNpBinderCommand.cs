/*
 * Requests binder information. The request sends nothing beyond the base command data, and its
 * GetNpBinderCommandResult is not written or read by this command's Encode or Decode. Only the
 * base fields pass through here.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using Cyvovo.Novapoint.Service.Streaming;

    public class GetNpBinderCommand : NovapointCommandBase
	{
		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		private GetNpBinderCommandResult m_result = new GetNpBinderCommandResult();
		public override Service.Commands.ICommandResult Result
		{
			get
			{
				return m_result;
			}
		}

		public override Service.Commands.CommandIds CommandId
		{
			get
			{
				return Cyvovo.Novapoint.Service.Commands.CommandIds.GET_NPBINDER;
			}
		}

		public override void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			base.Encode(stream);
		}

		public override void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			base.Decode(stream);
		}
	}
}
