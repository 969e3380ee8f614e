/*
 * Reports the main application version as four ints followed by an error code, and on request
 * works out a version for the assembly that contains this code.
 */
using System;
using System.Reflection;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class VersionNumberCommandResult : ICommandResult
	{
		public VersionNumberCommandResult()
		{
			ErrorCode = -100;
			MainApplicationVersion = new Version(0, 0, 0, 0);
		}

		public void Encode(BinaryStream stream)
		{
			stream.Write(MainApplicationVersion.Major);
			stream.Write(MainApplicationVersion.Minor);
			stream.Write(MainApplicationVersion.Build);
			stream.Write(MainApplicationVersion.Revision);
			stream.Write(ErrorCode);
		}

		public void Decode(BinaryStream stream)
		{
			var major = 0; var minor = 0; var build = 0; var revision = 0; var error = 0;

			stream.Read(out major);
			stream.Read(out minor);
			stream.Read(out build);
			stream.Read(out revision);
			stream.Read(out error);
			// The four-part Version constructor rejects negative parts, so a
			// MainApplicationVersion built with fewer than four parts, whose missing parts read as
			// -1, makes this call throw.
			MainApplicationVersion = new Version(major, minor, build, revision);
			ErrorCode = error;
		}



		public int ErrorCode
		{
			get;
			set;
		}

		public Version MainApplicationVersion
		{
			get;
			set;
		}

		public Version TaskConnectorVersion
		{
			get
			{
				var TaskConnectorVersion = new Version(0, 0, 0, 0);

				try
				{
					if (TaskConnectorVersion.Major == 0 && TaskConnectorVersion.Minor == 0)
					{
						var thisAss = Assembly.GetExecutingAssembly();
						var location = new System.IO.FileInfo(thisAss.Location);
						TaskConnectorVersion = System.Reflection.Assembly.LoadFile(thisAss.Location).GetName().Version;
					}
				}
				catch { }


				try
				{
					if (TaskConnectorVersion.Major == 0 && TaskConnectorVersion.Minor == 0)
					{

						var typeInfo = typeof(Geometry.Geometry);
						var assemblyFileVersionAttribute = typeInfo.GetTypeInfo().Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>();
						if (assemblyFileVersionAttribute != null)
						{
							// new Version(string) throws on text that is not a dotted version
							// number; the surrounding catch then keeps the previous value.
							TaskConnectorVersion = new System.Version(assemblyFileVersionAttribute.Version);
						}
					}
				}
				catch { }

				return TaskConnectorVersion;
			}
		}


	}
}
