using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    ///<summary> BatchUpdateCommand</summary>
    public class BatchUpdateCommand : NovapointCommandBase
    {
        /// <summary>
        /// The result follows m_isBegin in the stream, and the command fields come first.
        /// </summary>
        BatchUpdateCommandResult m_result = new BatchUpdateCommandResult();

        ///<summary>Command invoke.</summary>
        ///<param name="invokerStrategy">Command invoke strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        ///<summary>Read BatchUpdateCommandResult.</summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        ///<summary>Command Id.</summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.BATCH_UPDATE; }
        }

        /// <summary>
        /// True marks the start of a batch and false marks its end. The command's flag is separate
        /// from the result's own flag.
        /// </summary>
        bool m_isBegin;
        /// <summary>
        /// Attribute  is begin true or end false
        /// </summary>
        public bool IsBegin
        {
            get {return m_isBegin;}
            set {m_isBegin = value;}
        }

        /// <summary>
        /// to stream
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The command writes its flag before the result block. Decode reads them in the same
            // order.
            stream.Write(m_isBegin);
            m_result.Encode(stream);
        }

        /// <summary>
        /// from stream
        /// </summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            bool valueBool;
            stream.Read(out valueBool);
            m_isBegin = valueBool;
            m_result.Decode(stream);
        }
    }

    ///<summary>BatchUpdateCommandResult</summary>
    public class BatchUpdateCommandResult : ICommandResult
    {
        bool m_isBegin;
        /// <summary>
        /// The constructor always overwrites this initial value with 0, so a new result reports 0.
        /// </summary>
        int m_ErrorCode = -1;

        ///<summary>Constructor</summary>
        public BatchUpdateCommandResult()
        {
            m_ErrorCode = 0;
        }

        /// <summary>
        /// Attribute  is begin true or end false
        /// </summary>
        public bool IsBegin
        {
            get {return m_isBegin;}
            set { m_isBegin = value; }
        }

        ///<summary> error code</summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// Encode the BatchUpdateCommandResult to stream
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            // The result's own begin flag comes before its error code, so both sides must keep
            // this order.
            stream.Write(m_isBegin);
            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// Decode the BatchUpdateCommandResult from stream
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            // The fields are read directly into the backing fields, with no validation.
            stream.Read(out m_isBegin);
            stream.Read(out m_ErrorCode);
        }
    }
}
