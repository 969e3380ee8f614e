/*
 * Sends a string key and a list of integer records, and gets back an error code. Encode writes the
 * key, a count, each record and then the result. Decode reads them back in the same order into a
 * newly created list. The layout matches the TMGReg3 command, except that the task type and GUID
 * are replaced by a single key string.
 */
using System.Collections.Generic;
using System.Text;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SaveTMGReg6Command : NovapointCommandBase
    {
        /// <summary>
        /// Starts as an empty string, so a new command has a non-null key to write.
        /// </summary>
        private string m_key = "";
        private List<int> m_RecordList = new List<int>();

        private SaveTMGReg6CommandResult m_result = new SaveTMGReg6CommandResult();

        public SaveTMGReg6Command()
        {
        }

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
            get { return CommandIds.SAVE_TMGREG6; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_key);
            // The count goes first so Decode knows how many ints follow. For records [3, 5, 9] the
            // stream gets 3, 3, 5, 9.
            stream.Write(RecordList.Count);
            for (int i = 0; i < RecordList.Count; i++)
            {
                stream.Write(RecordList[i]);
            }
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_key);
            int count = 0;
            stream.Read(out count);
            // A new list replaces the old one, so a list the caller set earlier is left unchanged.
            m_RecordList = new List<int>();
            for (int i = 0; i < count; i++)
            {
                int value;
                stream.Read(out value);
                m_RecordList.Add(value);
            }
            m_result.Decode(stream);
        }

        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        /// <summary>
        /// There is no creation on demand here. Setting null makes Encode fail at RecordList.Count.
        /// </summary>
        public List<int> RecordList
        {
            get { return m_RecordList; }
            set { m_RecordList = value; }
        }
    }

    public class SaveTMGReg6CommandResult : ICommandResult, IStreaming
    {
        private int m_ErrorCode = -1;

        public SaveTMGReg6CommandResult()
        {
            // Replaces the -1 initializer with 0.
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        public string print()
        {
            StringBuilder buffer = new StringBuilder();
            return buffer.ToString();
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
