using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class.
    /// </summary>
    public class UpdateQueryObjectIdsCommand : NovapointCommandBase
    {
        /// <summary>
        /// Guid.Empty still writes a parsable string, so decoding never fails on the default.
        /// </summary>
        private Guid m_TaskGUID = Guid.Empty;
        private string m_queryName = "";
        private UpdateQueryObjectIdsCommandResult m_result = new UpdateQueryObjectIdsCommandResult();

        /// <summary>
        /// The lists are created here. The setters can replace them with null, and Encode would
        /// then throw.
        /// </summary>
        public UpdateQueryObjectIdsCommand()
        {
            ObjectIdList = new List<string>();
            TaskIdList = new List<string>();
        }

        /// <summary>
        /// Invoke command via given invoker.
        /// </summary>
        /// <param name="invokerStrategy">Invoker to use.</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Command result.
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Unique command id.
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.UPDATE_QUERY_OBJECTIDS; }
        }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());
            stream.Write(m_queryName);
            // Object ids and task ids are separate count-prefixed lists. The documented pairing by
            // index is not checked.
            stream.Write(ObjectIdList.Count);
            for (int i = 0; i < ObjectIdList.Count; i++)
            {
                stream.Write(ObjectIdList[i]);
            }

            stream.Write(TaskIdList.Count);
            for (int t = 0; t < TaskIdList.Count; t++)
            {
                stream.Write(TaskIdList[t]);
            }

            // The bool is sent as an int. Decode treats only 1 as true, so a value like 2 reads as
            // false.
            stream.Write(Remove ? 1 : 0);

            m_result.Encode(stream);
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string guid;
            stream.Read(out guid);
            // This throws if the GUID string is invalid.
            m_TaskGUID = new Guid(guid);
            stream.Read(out m_queryName);

            int IsRemove;
            int count;
            stream.Read(out count);
            ObjectIdList.Clear();
            for (int i = 0; i < count; i++)
            {
                string id;
                stream.Read(out id);
                ObjectIdList.Add(id);
            }

            int tmpCount;
            stream.Read(out tmpCount);
            TaskIdList.Clear();
            for (int i = 0; i < tmpCount; i++)
            {
                string id;
                stream.Read(out id);
                TaskIdList.Add(id);
            }
            stream.Read(out IsRemove);
            Remove = IsRemove == 1;
            m_result.Decode(stream);
        }

        /// <summary>
        /// Nova task GUID.
        /// </summary>
        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        /// <summary>
        /// The query name.
        /// </summary>
        public string QueryName {
            get { return m_queryName; }
            set { m_queryName = value; ; }
        }

        /// <summary>
        /// The List of ObjectIds.
        /// </summary>
        public List<string> ObjectIdList { get; set; }

        /// <summary>
        /// The List of TaskIds which stores the corresponding task guid for ObjectId
        /// </summary>
        public List<string> TaskIdList { get; set; }

        /// <summary>
        /// Remove branches in the Query or not
        /// </summary>
        public bool Remove { get; set; }
    }
}
