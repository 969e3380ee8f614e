/*
 * Holds the reply to an alignment-ids request: a list of alignment task GUID strings, one centre
 * line task GUID string and an error code. The stream layout is a count, that many strings, the
 * centre line string, then the error code. Encode and Decode follow that order.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;
	using System.Collections.Generic;

	using Cyvovo.Novapoint.Service.Streaming;

	public class GetAlignmentObjectIdsCommandResult : ICommandResult
	{
		/// <summary>
		/// Created on first access through AlignmentTaskGUIDList.
		/// </summary>
		private List<string> m_alignmentTaskGuidList;
		private int m_errorCode = -1;
		private string m_centerLineTaskGuid = "";

		public GetAlignmentObjectIdsCommandResult()
        {
			// Overwrites the -1 initializer, so a new result reports 0.
			m_errorCode = 0;
        }

		public void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
			stream.Write(AlignmentTaskGUIDList.Count);

			foreach (string guid in AlignmentTaskGUIDList)
			{
				stream.Write(guid);
			}

			stream.Write(CenterLineTaskGuid);

			stream.Write(m_errorCode);
        }

		public void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
		{
			int alignmentTaskGUIDListCount;
			stream.Read(out alignmentTaskGUIDListCount);

			// Cleared before reading, so a reused result holds only the decoded entries. With a
			// count of 2, the next two strings become the whole list; a count of 0 or less leaves
			// it empty.
			AlignmentTaskGUIDList.Clear();

			for (int i = 0; i < alignmentTaskGUIDListCount; ++i)
			{
				string taskid;
				stream.Read(out taskid);
				AlignmentTaskGUIDList.Add(taskid);
			}

			stream.Read(out m_centerLineTaskGuid);

			stream.Read(out m_errorCode);
		}

		public int ErrorCode
		{
			get
			{
				return m_errorCode;
			}
			set
			{
				m_errorCode = value;
			}
		}

		public List<string> AlignmentTaskGUIDList
		{
			get
			{
			    // The ?? creates the list on first read, or after the setter was given null.
			    return m_alignmentTaskGuidList ?? (m_alignmentTaskGuidList = new List<string>());
			}
			set
			{
				m_alignmentTaskGuidList = value;
			}
		}

		public string CenterLineTaskGuid
		{
			get
			{
				return m_centerLineTaskGuid;
			}
			set
			{
				m_centerLineTaskGuid = value;
			}
		}
	}
}
