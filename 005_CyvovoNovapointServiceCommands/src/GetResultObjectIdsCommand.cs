/*
 * Requests the result object ids of one task, identified by its GUID, and carries back a list of
 * string ids with an error code. The command writes the base fields, the GUID as text, then the
 * result. The result writes the id count, each id as a string, then the error code, and both
 * Decode methods read that same order.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetResultObjectIdsCommand : NovapointCommandBase
    {
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result
        {
            get { return m_result; }
        }
        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_RESULT_OBJECTIDS;
            }
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string temp;
            stream.Read(out temp);
            // Guid(string) throws FormatException on text that is not a GUID, so a malformed
            // stream fails here before the result is read.
            m_TaskGUID = new Guid(temp);
            m_result.Decode(stream);
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }
        private Guid m_TaskGUID = Guid.Empty;
        private GetResultObjectIdsCommandResult m_result = new GetResultObjectIdsCommandResult();
    }

    public class GetResultObjectIdsCommandResult : ICommandResult
    {
         private List<String> m_objectIdList;

        private int m_ErrorCode = -1;
        
        public GetResultObjectIdsCommandResult()
		{
            m_ErrorCode = 0;
		}

		public void Encode(BinaryStream stream)
		{
            // For ids "a" and "b" the stream gets 2, "a", "b", then the error code. An empty list
            // writes only 0 and the code.
            stream.Write(ObjectIdList.Count);
            for (int i = 0; i < ObjectIdList.Count; i++)
            {
                stream.Write(ObjectIdList[i]);
            }

            stream.Write(m_ErrorCode);
		}

		public void Decode(BinaryStream stream)
		{
            int count;

            stream.Read(out count);
            // Clears the list in place, so a list assigned through ObjectIdList is refilled rather
            // than replaced.
            ObjectIdList.Clear();
            for (int i = 0; i < count; i++)
            {
                string item;
                stream.Read(out item);
                ObjectIdList.Add(item);
            }

            stream.Read(out m_ErrorCode);
		}
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public List<String> ObjectIdList
        {
            get 
            {
                if (m_objectIdList == null)
                {
                    // Because the list is created lazily, Encode and Decode still work after null
                    // is assigned to ObjectIdList.
                    m_objectIdList = new List<String>();
                }
                return m_objectIdList; 
            }
            set { m_objectIdList = value; }
        }
    }
}
