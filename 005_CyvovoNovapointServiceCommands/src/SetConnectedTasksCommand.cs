/*
 * Sends a task GUID, a query name and a list of task GUID strings to set as the connected tasks,
 * followed by a SetConnectedTasksCommandResult in the same stream. Encode writes the base data,
 * the GUID as text, the query name, the list count and each string, then the result. Decode reads
 * in exactly that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;
	using System.Collections.Generic;

	using Cyvovo.Novapoint.Service.Streaming;

	public class SetConnectedTasksCommand : NovapointCommandBase
	{  
		private Guid m_TaskGUID = Guid.Empty;
		private String m_queryName = "";
		/// <summary>
		/// Created on first access through TaskGUIDList.
		/// </summary>
		private List<string> m_taskGUIDList;

		public override void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			base.Encode(stream);
			stream.Write(m_TaskGUID.ToString());
			stream.Write(m_queryName);
			// The count precedes the strings so Decode knows how many to read. With two tasks, the
			// stream holds 2, then the two strings, then the result.
			stream.Write(TaskGUIDList.Count);
			for (int i = 0; i < TaskGUIDList.Count; ++i)
			{
				stream.Write(TaskGUIDList[i]);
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
			// Clearing makes Decode replace any existing entries rather than append to them.
			TaskGUIDList.Clear();
			for (int i = 0; i < n; ++i)
			{
				string taskid;
				stream.Read(out taskid);
				TaskGUIDList.Add(taskid);
			}
			m_result.Decode(stream);
		}

		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		private SetConnectedTasksCommandResult m_result = new SetConnectedTasksCommandResult();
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
				return Cyvovo.Novapoint.Service.Commands.CommandIds.SET_CONNECTED_TASKS;
			}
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

        /// <summary>
        /// Creates an empty list on first read, and again if the setter was given null.
        /// </summary>
        public List<string> TaskGUIDList
        {
            get 
            {
                if (m_taskGUIDList == null)
                {
                    m_taskGUIDList = new List<string>(); 
                }

                return m_taskGUIDList;
            }
            set 
            { 
                m_taskGUIDList = value; 
            }
        }
	}
}
