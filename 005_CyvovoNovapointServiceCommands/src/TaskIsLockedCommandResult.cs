using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	/// <summary>
	/// Command result.
	/// </summary>
    public class TaskIsLockedCommandResult: ICommandResult
	{
		/// <summary>
		/// The defaults are unlocked with error -100 until a decode fills the real values.
		/// </summary>
		public TaskIsLockedCommandResult()
        {
           Lock = false;
            ErrorCode = -100;
        }

		/// <summary>
		/// Encode command in binary format.
		/// </summary>
		/// <param name="stream">Stream to write encdoded data to.</param>
		public void Encode(BinaryStream stream)
		{
			// The lock flag goes before the error code, and Decode must read them in that order.
			stream.Write(Lock);
			stream.Write(ErrorCode);
		}


		/// <summary>
		/// Decode command from binary stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		public void Decode(BinaryStream stream)
		{
			// This local shadows the property, so the property is set through this.ErrorCode.
			int ErrorCode;
            bool iLock;
            stream.Read(out iLock);
            Lock = iLock;
            stream.Read(out ErrorCode);
			this.ErrorCode = ErrorCode;
		}

		/// <summary>
		/// Result of whether the task is locked.
		/// </summary>
		public bool Lock { get; set; }

		/// <summary>
		/// Error code as expected from inner code.
		/// </summary>
		public int ErrorCode { get; set; }
	}
}
