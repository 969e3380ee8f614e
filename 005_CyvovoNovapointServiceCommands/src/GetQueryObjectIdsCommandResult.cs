/*
 * Holds the reply to a query-object-ids request: a list of object id strings, a list of task id
 * strings and an error code. The layout is the object count, the object ids, the task count, the
 * task ids, then the error code. Each list carries its own count, so the lists may differ in
 * length.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System.Collections.Generic;
	using System;

	using Cyvovo.Novapoint.Service.Streaming;
	using Cyvovo.Novapoint.Service.Vision;

	public class GetQueryObjectIdsCommandResult : ICommandResult
	{
	    private int m_ErrorCode = -1;

	    /// <summary>
	    /// Both lists are created here and are not recreated when read, so Encode and Decode need
	    /// them to stay non-null.
	    /// </summary>
	    public GetQueryObjectIdsCommandResult()
	    {
	        ObjectIdList = new List<string>();
	        TaskIdList = new List<string>();
	        m_ErrorCode = 0;
	    }

	    public void Encode(BinaryStream stream)
	    {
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

            stream.Write(m_ErrorCode);
		}

        public void Decode(BinaryStream stream)
        {
            int obejctIdCount;
            stream.Read(out obejctIdCount);
            // Clearing replaces any earlier content. With 2 object ids and 1 task id, the stream
            // holds 2, two strings, 1, one string, then the code.
            ObjectIdList.Clear();
            for (int i = 0; i < obejctIdCount; ++i)
            {
                string objectid;
                stream.Read(out objectid);
                ObjectIdList.Add(objectid);
            }
            int taskIdCount;
            stream.Read(out taskIdCount);
            TaskIdList.Clear();
            for (int i = 0; i < taskIdCount; ++i)
            {
                string taskid;
                stream.Read(out taskid);
                TaskIdList.Add(taskid);
            }
            stream.Read(out m_ErrorCode);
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

        public List<string> ObjectIdList { get; set; }

        public List<string> TaskIdList { get; set; }
    }
}
