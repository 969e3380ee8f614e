/*
 * Sends a task GUID, a query name, a list of object id strings and a list of task id strings, with
 * a SetQueryObjectIdsCommandResult after them in the same stream. The layout is base data, the
 * GUID as text, the query name, the object count and ids, the task count and ids, then the result.
 * Decode reads in exactly that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;
	using System.Collections.Generic;

	using Cyvovo.Novapoint.Service.Streaming;

	public class SetQueryObjectIdsCommand : NovapointCommandBase
	{  
		private Guid m_TaskGUID = Guid.Empty;
		private String m_queryName = "";

		public SetQueryObjectIdsCommand()
			: base()
		{
			// Both lists are created here and not recreated on read, so Encode and Decode need
			// them to stay non-null.
			ObjectIdList = new List<string>();
			TaskIdList = new List<string>();
		}

		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		private SetQueryObjectIdsCommandResult m_result = new SetQueryObjectIdsCommandResult();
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
				return Cyvovo.Novapoint.Service.Commands.CommandIds.SET_QUERY_OBJECTIDS;
			}
		}

		public override void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			base.Encode(stream);
			stream.Write(m_TaskGUID.ToString());
			stream.Write(m_queryName);
			// Each list carries its own count. With 3 object ids and none for tasks, the stream
			// holds 3, three strings, then 0 and no task strings.
			stream.Write(ObjectIdList.Count);
			for (int i = 0; i < ObjectIdList.Count; ++i)
			{
				stream.Write(ObjectIdList[i]);
			}
			stream.Write(TaskIdList.Count);
			for (int i = 0; i < TaskIdList.Count; ++i)
			{
				stream.Write(TaskIdList[i]);
			}
			m_result.Encode(stream);
		}

		public override void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			base.Decode(stream);
			string g;
			stream.Read(out g);
			m_TaskGUID = new Guid(g);
			stream.Read(out m_queryName);
			int n;
			stream.Read(out n);
			// Clearing each list before its loop makes Decode replace, not append.
			ObjectIdList.Clear();
			for (int i = 0; i < n; ++i)
			{
				string objectid;
				stream.Read(out objectid);
				ObjectIdList.Add(objectid);
			}
			int n2;
			stream.Read(out n2);
			TaskIdList.Clear();
			for (int i = 0; i < n2; ++i)
			{
				string taskid;
				stream.Read(out taskid);
				TaskIdList.Add(taskid);
			}
			// The result is read last, matching its position in Encode.
			m_result.Decode(stream);
		}

		public Guid TaskGUID
		{
			get
			{
				return m_TaskGUID;
			}

			set
			{
				m_TaskGUID = value;
			}
		}
	    public string QueryName
	    {
	        get
	        {
	            return m_queryName;
	        }
	        set
	        {
	            m_queryName = value;
	        }
	    }

	    public List<string> ObjectIdList { get; set; }

	    public List<string> TaskIdList { get; set; }
	}
}
