/*
 * Sends an integer task type, a task GUID and a list of integer records, and gets back an error
 * code. Encode writes the task type first, then the GUID as text, then a count and each record,
 * then the result. Decode reads them in the same order. Unlike the alignment commands, the record
 * list is created up front and replaced with a new list on decode, not cleared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SaveTMGReg3Command : NovapointCommandBase
    {
        private int m_taskType;
        private Guid m_taskGuid = Guid.Empty;
        /// <summary>
        /// Not created on demand. If RecordList is set to null, Encode fails at RecordList.Count.
        /// </summary>
        private List<int> m_recordList = new List<int>();

        private SaveTMGReg3CommandResult m_result = new SaveTMGReg3CommandResult();

        public SaveTMGReg3Command()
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
            get { return CommandIds.SAVE_TMGREG3; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_taskType);
            stream.Write(m_taskGuid.ToString());
            stream.Write(RecordList.Count);
            // Each record is written as a bare int after the count, so the list [4, 7] goes out as
            // 2, 4, 7.
            foreach (int item in RecordList)
            {
                stream.Write(item);
            }
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_taskType);
            string guid;
            stream.Read(out guid);
            // Text that does not parse as a GUID throws a FormatException here, and the records
            // are not read.
            m_taskGuid = new Guid(guid);
            int count = 0;
            stream.Read(out count);
            // A new list is assigned, so a list handed out earlier or set by a caller keeps its
            // old contents and is no longer the one this command holds.
            m_recordList = new List<int>();
            for (int i = 0; i < count; i++)
            {
                int value;
                stream.Read(out value);
                m_recordList.Add(value);
            }
            m_result.Decode(stream);
        }

        public int TaskType
        {
            get { return m_taskType; }
            set { m_taskType = value; }
        }

        public List<int> RecordList
        {
            get { return m_recordList; }
            set { m_recordList = value; }
        }

        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }
    }

    public class SaveTMGReg3CommandResult : ICommandResult, IStreaming
    {
        private int m_ErrorCode = -1;

        public SaveTMGReg3CommandResult()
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
