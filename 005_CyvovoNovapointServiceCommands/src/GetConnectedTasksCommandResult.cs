/*
 * Holds the reply to a connected-tasks request: a list of task GUID strings followed by an error
 * code, written as a count, the strings, then the code.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;
	using System.Collections.Generic;

	using Cyvovo.Novapoint.Service.Streaming;
	using Cyvovo.Novapoint.Service.Vision;

	public class GetConnectedTasksCommandResult : ICommandResult
	{
		private List<string> m_taskGUIDList;
		/// <summary>
		/// No constructor resets this, so a fresh instance reports -1 until a value is set or
		/// decoded.
		/// </summary>
		private int m_ErrorCode = -1;

		public void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			stream.Write(TaskGUIDList.Count);
			for (int i = 0; i < TaskGUIDList.Count; ++i)
			{
				stream.Write(TaskGUIDList[i]);
			}
			stream.Write(m_ErrorCode);
		}

		public void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			int n;
			stream.Read(out n);
			// Clearing before the loop makes Decode replace the list. With n = 3, the next three
			// strings become the whole list.
			TaskGUIDList.Clear();

			for (int i = 0; i < n; ++i)
			{
				string taskid;
				stream.Read(out taskid);
				TaskGUIDList.Add(taskid);
			}

			stream.Read(out m_ErrorCode);
		}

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

		public int ErrorCode
		{
			get
			{
				return m_ErrorCode;
			}

			set
			{
				m_ErrorCode = value;
			}
		}
	}
}
