/*
 * Returns the outcome of a ParameterCloudCommand: an error code starting at -100, three long
 * values and a name, written and read in the order ErrorCode, ObjectId, TypeId, Version, Name.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class ParameterCloudCommandResult : ICommandResult
	{
		public ParameterCloudCommandResult()
		{
			ErrorCode = -100;
			Name = String.Empty;
		}

		public int ErrorCode
		{
			get;
			set;
		}

		public long ObjectId
		{
			get;
			set;
		}

		public long TypeId
		{
			get;
			set;
		}

		/// <summary>
		/// This Version is a long value stored in the result, separate from the protocol Version of
		/// NovapointCommandBase.
		/// </summary>
		public long Version
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public void Encode(BinaryStream stream)
		{
			stream.Write(ErrorCode);
			stream.Write(ObjectId);
			stream.Write(TypeId);
			stream.Write(Version);
			stream.Write(Name);
		}

		public void Decode(BinaryStream stream)
		{
			int errorCode;
			stream.Read(out errorCode);
			ErrorCode = errorCode;
			long value;
			stream.Read(out value);
			ObjectId = value;
			stream.Read(out value);
			TypeId = value;
			stream.Read(out value);
			Version = value;
			string name;
			stream.Read(out name);
			Name = name;
		}
	}
}
