/*
 * Pairs a request for a list of integer records, chosen by a task type and a task GUID, with its
 * reply in one BinaryStream payload. Encode writes the base fields, the task type, the GUID as
 * text and then the embedded result. Decode reads them back in that exact order, parsing the GUID
 * string and refilling the result. The result is a counted list of ints followed by an error code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTMGReg3Command : NovapointCommandBase
    {
        #region Member data
        
        private int m_taskType;

        private Guid m_taskGuid = Guid.Empty;

        /// <summary>
        /// Exposed through Result. Decode writes into this same object rather than creating a new
        /// one.
        /// </summary>
        private GetTMGReg3CommandResult m_result = new GetTMGReg3CommandResult();

        #endregion

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        #region Properties

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_TMGREG3; }
        }

        public int TaskType
        {
            get { return m_taskType; }
            set { m_taskType = value; }
        }

        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The task type comes before the GUID, and the reader depends on this order.
            stream.Write(m_taskType);
            stream.Write(m_taskGuid.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_taskType);
            string task_guid;
            stream.Read(out task_guid);
            m_taskGuid = new Guid(task_guid);
            m_result.Decode(stream);
        }

        #endregion
    }

    public class GetTMGReg3CommandResult : ICommandResult
    {
        #region Member data

        private int m_ErrorCode = -1;

        private List<int> m_RecordList = new List<int>();

        #endregion

        #region constructor

        public GetTMGReg3CommandResult()
        {
            // Overrides the -1 field initializer, so a newly built result reports 0 until it is
            // decoded or set.
            m_ErrorCode = 0;
        }

        #endregion

        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            // The count goes first so Decode knows how many ints follow. Records 7, 8 and 9 are
            // written as 3, 7, 8, 9, then the error code.
            stream.Write(RecordList.Count);
            for (int i = 0; i < RecordList.Count; i++)
            {
                stream.Write(RecordList[i]);
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int count = 0;
            stream.Read(out count);
            // A new list replaces the old one, so a list fetched from RecordList before decoding
            // keeps its old contents. A zero or negative count yields an empty list.
            m_RecordList = new List<int>();
            for (int i = 0; i < count; i++)
            {
                int reg3;
                stream.Read(out reg3);
                m_RecordList.Add(reg3);
            }
            stream.Read(out m_ErrorCode);
        }

        public string print()
        {
            StringBuilder result = new StringBuilder();

            return result.ToString();
        }

        #endregion

        #region properties

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }


        public List<int> RecordList
        {
            get { return m_RecordList; }
            // Assigning null here makes the next Encode throw NullReferenceException at
            // RecordList.Count.
            set { m_RecordList = value; }
        }

        #endregion
    }
}
