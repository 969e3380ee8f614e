/*
 * Pairs a request keyed by a single string with its reply, a counted list of integer records plus
 * an error code, in one BinaryStream payload. Encode writes the base fields, the key and then the
 * embedded result. Decode reads the same sequence back into this object and its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTMGReg6Command : NovapointCommandBase
    {
        #region Members
        /// <summary>
        /// Defaults to an empty string, so an unset key is written as an empty string.
        /// </summary>
        string m_key = "";
        #endregion
        #region Member data
        private GetTMGReg6CommandResult m_result = new GetTMGReg6CommandResult();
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
            get { return CommandIds.GET_TMGREG6; }
        }

        public string Key
        {
            get => m_key;
            set => m_key = value;
        }

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_key);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // Read straight into the field, replacing whatever key was set locally.
            stream.Read(out m_key);
            m_result.Decode(stream);
        }

        #endregion
    }

    public class GetTMGReg6CommandResult : ICommandResult
    {
        #region Member data

        private int m_ErrorCode = -1;

        private List<int> m_RecordList = new List<int>();

        #endregion

        #region Members

        public GetTMGReg6CommandResult()
        {
            // Replaces the -1 initializer, so a new result starts with error code 0.
            m_ErrorCode = 0;
        }

        #endregion

        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            // Wire layout is the record count, each record, then the error code. An empty list
            // writes 0 followed only by the error code.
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
            // Decoding swaps in a fresh list instead of clearing the current one. A RecordList
            // reference fetched earlier keeps the pre-decode records.
            m_RecordList = new List<int>();
            for (int i = 0; i < count; i++)
            {
                int reg6;
                stream.Read(out reg6);
                m_RecordList.Add(reg6);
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
            // A null assignment makes the next Encode fail on RecordList.Count.
            set { m_RecordList = value; }
        }

        #endregion
    }

}
