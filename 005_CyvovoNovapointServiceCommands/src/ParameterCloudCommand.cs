/*
 * Requests an operation on a parameter set, carrying a mode, an object id, a task GUID, a list of
 * material parameter ids, an update mode and a file name. Encode writes these after the base
 * header, with the GUID as text and the id list as a count followed by each id, and then appends
 * the result; Decode reads the same sequence back.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class ParameterCloudCommand : NovapointCommandBase
	{
		public ParameterCloudCommand()
		{
			MaterialParameterIds = new List<int>();
			m_result = new ParameterCloudCommandResult();
			ParameterFileName = String.Empty;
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
			get { return CommandIds.PARAMETERCLOUD; }
		}

		public int Mode
		{
			get;
			set;
		}

		public Guid TaskGUID
		{
			get;
			set;
		}

		public int ObjectId
		{
			get;
			set;
		}

		public List<int> MaterialParameterIds
		{
			get;
			set;
		}

		public int UpdateMode
		{
			get;
			set;
		}

		public string ParameterFileName
		{
			get;
			set;
		}

		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);

			stream.Write(Mode);
			stream.Write(ObjectId);
			// The GUID is written as its string form, and Decode parses it with new Guid(string),
			// which throws FormatException on text that is not a valid GUID.
			stream.Write(TaskGUID.ToString());
			stream.Write(MaterialParameterIds.Count);
			foreach (var currentParam in MaterialParameterIds)
			{
				stream.Write(currentParam);
			}
			stream.Write(UpdateMode);
			stream.Write(ParameterFileName);

			m_result.Encode(stream);
		}

		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);

			string taskGuid;
			int tmp;
			stream.Read(out tmp);
			Mode = tmp;
			stream.Read(out tmp);
			ObjectId = tmp;
			stream.Read(out taskGuid);
			TaskGUID = new Guid(taskGuid);
			int count;
			stream.Read(out count);
			// The existing list is cleared and refilled in place, so it must not be null when
			// Decode runs; the constructor supplies one.
			MaterialParameterIds.Clear();
			for (var i = 0; i < count; i++)
			{
				stream.Read(out tmp);
				MaterialParameterIds.Add(tmp);
			}

			stream.Read(out tmp);
			UpdateMode = tmp;

			string paramFileName;
			stream.Read(out paramFileName);
			ParameterFileName = paramFileName;

			m_result.Decode(stream);
		}

		private ParameterCloudCommandResult m_result;
	}
}
