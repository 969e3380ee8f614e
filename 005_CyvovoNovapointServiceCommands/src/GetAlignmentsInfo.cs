/*
 * Defines a request with no parameters of its own, paired with a result that holds a list of
 * alignment info records and an error code. The command writes its base fields and then the
 * embedded result, and Decode reads them back in the same order, so one object can go out empty
 * and come back filled. The result writes a count, then each record's own encoding, then the error
 * code.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetAlignmentsInfoCommand : NovapointCommandBase
    {
        /// <summary>
        /// Created once per command and returned by Result, so the object a caller inspects is the
        /// same one Decode refills.
        /// </summary>
        private GetAlignmentsInfoCommandResult m_result = new GetAlignmentsInfoCommandResult();

        public GetAlignmentsInfoCommand()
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
            get { return CommandIds.GET_ALIGNMENTSINFO; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            m_result.Decode(stream);
        }
    }

    public class GetAlignmentsInfoCommandResult : ICommandResult, IStreaming
    {
        private List<AlignmentInfo> m_alignmentsInfoList;

        private int m_ErrorCode = -1;

        /// <summary>
        /// Replaces the -1 from the field initializer with 0, so a new result reports zero until
        /// ErrorCode is set or decoded.
        /// </summary>
        public GetAlignmentsInfoCommandResult()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(AlignmentsInfoList.Count);
            for (int i = 0; i < AlignmentsInfoList.Count; i++)
            {
                AlignmentsInfoList[i].Encode(stream);
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // The list is cleared in place, not replaced, so a list passed in through the setter
            // is emptied and refilled, and any holder of that list sees the decoded records.
            AlignmentsInfoList.Clear();
            for (int i = 0; i < count; i++)
            {
                AlignmentInfo info = new AlignmentInfo();
                info.Decode(stream);
                AlignmentsInfoList.Add(info);
            }
            stream.Read(out m_ErrorCode);
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public List<AlignmentInfo> AlignmentsInfoList
        {
            get
            {
                // Created on first use, so encoding a new result, or one whose list was set to
                // null, writes a count of 0 instead of failing.
                if (m_alignmentsInfoList == null)
                {
                    m_alignmentsInfoList = new List<AlignmentInfo>();
                }
                return m_alignmentsInfoList;
            }
            set { m_alignmentsInfoList = value; }
        }
    }
}
