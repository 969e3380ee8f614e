/*
 * Holds a list of string object ids and an error code, streamed as the count, each string, then
 * the code.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskResultNetElementIdsCommandResult : ICommandResult
    {
        public GetTaskResultNetElementIdsCommandResult()
        {
            // The field has no initializer, so setting it to 0 here matches the value it already
            // holds.
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.ObjectIdList.Count);
            foreach (string str in this.ObjectIdList)
            {
                stream.Write(str);
            }

            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // Cleared first so a reused result does not append ids from an earlier decode.
            this.ObjectIdList.Clear();
            for (int i = 0; i < count; ++i)
            {
                string str;
                stream.Read(out str);
                this.ObjectIdList.Add(str);
            }

            stream.Read(out m_ErrorCode);
        }

        #region public members

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// The getter never returns null: a null field, whether never set or assigned null, is
        /// replaced by a new empty list.
        /// </summary>
        public List<string> ObjectIdList
        {
            get { return m_objectIdList ?? (m_objectIdList = new List<string>()); }
            set { m_objectIdList = value; }
        }

        #endregion

        #region private members

        private int m_ErrorCode;
        private List<string> m_objectIdList;

        #endregion
    }
}
