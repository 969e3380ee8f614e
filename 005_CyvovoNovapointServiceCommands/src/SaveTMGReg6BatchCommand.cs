/*
 * Sends a task GUID and a list of integer lists, described as record histories, and carries back
 * an error code. Encode writes the base fields, the GUID text, the outer count, then for each
 * inner list its count followed by its values, and then the result. Decode reads the same nesting
 * back. For [[1, 2], [3]] the list part of the stream is 2, 2, 1, 2, 1, 3.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.Service.Streaming;
using System.Text;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SaveTMGReg6BatchCommand : NovapointCommandBase
    {
        private SaveTMGReg6BatchCommandResult m_result = new SaveTMGReg6BatchCommandResult();

        public SaveTMGReg6BatchCommand() : base()
        {
            // Starts empty so Encode can write a zero count without a null check.
            RecordHistoryList = new List<List<int>>();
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
            get{return CommandIds.SAVE_TMGREG6_BATCH;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());

            // Encode lists of Record Histories
            stream.Write(RecordHistoryList.Count);
            foreach (List<int> sublist in RecordHistoryList)
            {
                // Each inner list carries its own length, so inner lists may differ in size; an
                // empty one encodes as a lone 0.
                stream.Write(sublist.Count);
                foreach (int val in sublist)
                {
                    stream.Write(val);
                }
            }
            
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // The outer list is cleared before anything is read, so decoding into a reused command
            // replaces its lists rather than appending to them.
            RecordHistoryList.Clear();
            string guidStr;
            stream.Read(out guidStr);
            this.TaskGUID = new Guid(guidStr);

            // Decode lists of record histories
            stream.Read(out int numLists);
            for (int i = 0; i < numLists; i++)
            {
                // A new inner list for each entry, so decoded lists share nothing with earlier
                // ones.
                List<int> recordHistory = new List<int>();
                stream.Read(out int numElements);
                for (int j = 0; j < numElements; j++)
                {
                    stream.Read(out int element);
                    recordHistory.Add(element);
                }
                RecordHistoryList.Add(recordHistory);
            }
            
            m_result.Decode(stream);
        }

        public System.Guid TaskGUID { get; set; }
        public List<List<int>> RecordHistoryList { get; set; }
    }

    public class SaveTMGReg6BatchCommandResult : ICommandResult, IStreaming
    {
        public SaveTMGReg6BatchCommandResult() : base()
        {
            // Stays 0 until a reply is decoded or a caller sets it.
            ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int iCode;
            stream.Read(out iCode);
            ErrorCode = iCode;
        }

        public string print()
        {
            StringBuilder sb = new StringBuilder();
            return sb.ToString();
        }

        public int ErrorCode { get; set; }
    }
}
