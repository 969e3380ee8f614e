/*
 * Passes Encode and Decode straight to GetSurfaceBoundaryCommandResultBase, so its stream layout
 * is exactly that base class's.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using Cyvovo.Novapoint.Service.Streaming;

	public class GetResultFromTaskDefinitionCommandResult : GetSurfaceBoundaryCommandResultBase
	{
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
