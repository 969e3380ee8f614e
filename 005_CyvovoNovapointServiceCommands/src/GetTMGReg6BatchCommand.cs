/*
 * Requests the per-record history lists for one task GUID and brings the answer back on the same
 * message. The command hands itself to the invoker strategy, which decides how it runs. Encode
 * writes the base header, the GUID as text and then the embedded result, and Decode reads them
 * back in that same order. The result holds an error code and a list of integer lists, written as
 * an outer count followed by each inner count and its values.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System.Collections.Generic;
    using System;
    using Cyvovo.Novapoint.Service.Streaming;

    public class GetTMGReg6BatchCommand : NovapointCommandBase
    {
        /// <summary>
        /// One result instance lives as long as the command, and Decode refills it in place, so a
        /// caller holding Result sees the decoded values.
        /// </summary>
        private GetTMGReg6BatchCommandResult m_result = new GetTMGReg6BatchCommandResult();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_TMGREG6_BATCH;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID goes out as its string form and comes back through the Guid string
            // constructor in Decode, which throws on text it cannot parse.
            stream.Write(TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string localstr;
            stream.Read(out localstr);
            TaskGUID = new System.Guid(localstr);
            m_result.Decode(stream);
        }

        public System.Guid TaskGUID { get; set; }
    }

    public class GetTMGReg6BatchCommandResult : ICommandResult
    {
        public GetTMGReg6BatchCommandResult()
        {
            ErrorCode = 0;
            RecordHistoryList = new List<List<int>>();
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(RecordHistoryList.Count);
            // For example, [[4, 7], []] is written as 2, then 2, 4, 7, then 0.
            foreach (List<int> hist in RecordHistoryList)
            {
                stream.Write(hist.Count);
                foreach (int i in hist)
                {
                    stream.Write(i);
                }
            }
        }

        public void Decode(BinaryStream stream)
        {
            // Clearing first stops a second Decode from appending to data read earlier.
            RecordHistoryList.Clear();

            int localint;
            stream.Read(out localint);
            ErrorCode = localint;

            int count;
            stream.Read(out count);
            for (int index = 0; index < count; index++)
            {
                int record, recordCount;

                var recordList = new List<int>();
                stream.Read(out recordCount);
                for (int recordIndex = 0; recordIndex < recordCount; recordIndex++)
                {
                    stream.Read(out record);
                    recordList.Add(record);
                }

                RecordHistoryList.Add(recordList);
            }
        }

        public int ErrorCode { get; set; }
        public List<List<int>> RecordHistoryList { get; set; }
    }
}
