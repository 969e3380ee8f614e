using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	/// <summary>
	/// Command result.
	/// </summary>
	public class UpdateAssociationsFromCurvesCommandResult : ICommandResult
	{
		/// <summary>
		/// Starts with an empty list and error -100 until decoded.
		/// </summary>
		public UpdateAssociationsFromCurvesCommandResult()
		{
            Surfaces = new List<int>();
            ErrorCode = -100;
		}


		/// <summary>
		/// Encode command in binary format.
		/// </summary>
		/// <param name="stream">Stream to write encdoded data to.</param>
		public void Encode(BinaryStream stream)
		{
            stream.Write(ErrorCode);
            stream.Write(Surfaces.Count);
            foreach (int surface in Surfaces)
            {
                stream.Write(surface);
            }
		}

		/// <summary>
		/// Decode command from binary stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		public void Decode(BinaryStream stream)
		{
            // This local shadows the property, so the assignment goes through this.ErrorCode.
            int ErrorCode;
            stream.Read(out ErrorCode);
            this.ErrorCode = ErrorCode;
            Surfaces.Clear();
            int count;
            stream.Read(out count);
            for(int i = 0 ; i < count ; ++i)
            {
                int surface;
                stream.Read(out surface);
                Surfaces.Add( surface);
            }
		}

		/// <summary>
		/// Error code as expected from inner code.
		/// </summary>
		public int ErrorCode { get; set; }

		/// <summary>
		/// List of Surfaces Ids that are created.
		/// </summary>
		public List<int> Surfaces { get; set; }
	}
}
