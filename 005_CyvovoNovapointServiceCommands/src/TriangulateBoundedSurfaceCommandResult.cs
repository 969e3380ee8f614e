/*
 * Returns the error code of a triangulation followed by the encoded triangle set. Decode builds a
 * new TriangleSet from the stream and replaces Triangles with it; Triangles starts as a new
 * TriangleSet, and Encode needs it to be non-null.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class TriangulateBoundedSurfaceCommandResult : ICommandResult
	{
		/// <summary>
		/// Encode a class.
		/// </summary>
		public void Encode(BinaryStream stream)
		{
			stream.Write(this.ErrorCode);
			Triangles.Encode(stream);
		}

		public void Decode(BinaryStream stream)
		{
			int ec;
			stream.Read(out ec);
			ErrorCode = ec;

			var geometry = new TriangleSet();
			geometry.Decode(stream);
			Triangles = geometry;
		}

		public int ErrorCode
		{
			get;
			set;
		}
		
		public TriangleSet Triangles
		{ get; set; } = new TriangleSet();
	}
}
