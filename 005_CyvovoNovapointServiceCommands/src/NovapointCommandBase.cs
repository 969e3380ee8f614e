/*
 * Base for every command: each subclass supplies its id, its result and its Invoke dispatch, and
 * Encode starts every stream with the command id as a uint followed by the major and minor version
 * numbers. DecodeVersion reads two version numbers from a stream, compares them with Version and
 * describes both in msg.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public abstract class NovapointCommandBase : ICommand
	{
		public abstract void Invoke(ICommandInvokerStrategy invokerStrategy);

		public abstract ICommandResult Result { get; }

		public abstract CommandIds CommandId { get; }

		public virtual void Encode(BinaryStream stream)
		{
			stream.Write((uint) CommandId);
			EncodeVersion(stream);
		}

		private void EncodeVersion(BinaryStream stream)
		{
			stream.Write((uint) Version.Major);
			stream.Write((uint) Version.Minor);
		}

		public virtual void Decode(BinaryStream stream)
		{
		}

		public bool DecodeVersion(BinaryStream stream, out string msg)
		{
			int major;
			stream.Read(out major);
			int minor;
			stream.Read(out minor);
			var streamVersion = new Version(major, minor);
			var equalVersion = Version.Equals(streamVersion);
			msg = $"Stream version {streamVersion}, current version {Version}";
			return equalVersion;
		}


		public virtual Version Version
		{
			get
			{
				// Version 1.0 is the default; a subclass that overrides this changes what
				// EncodeVersion writes and what DecodeVersion compares against.
				return new Version(1, 0);
			}
		}
	}
}
