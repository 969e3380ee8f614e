/*
 * Sends a task GUID, a LinkToReflink flag and a reflink id to the service and carries back an
 * error code and a reflink id. The command encodes the base fields, the GUID text, the flag, the
 * id and then its result. Decode reads them in that order and rebuilds the GUID with the Guid
 * string constructor. The result streams its error code before its id, and its Decode reads them
 * in the same order.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class ReflinkFromDesignCurveCommand : NovapointCommandBase
    {
        private ReflinkFromDesignCurveCommandResult m_result = new ReflinkFromDesignCurveCommandResult();

        public ReflinkFromDesignCurveCommand() : base()
        {
            TaskGUID = Guid.Empty;
            LinkToReflink = false;
            ReflinkId = 0;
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
            get{return CommandIds.REFLINK_FROM_DESIGNCURVE;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            // The bool sits between the GUID text and the id, so Decode must read a bool before
            // the long.
            stream.Write(LinkToReflink);
            stream.Write(ReflinkId);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string guidStr;
            stream.Read(out guidStr);
            this.TaskGUID = new Guid(guidStr);
            bool bLinkToReflink;
            stream.Read(out bLinkToReflink);
            LinkToReflink = bLinkToReflink;
            long reflinkId;
            stream.Read(out reflinkId);
            ReflinkId = reflinkId;

            m_result.Decode(stream);
        }

        public System.Guid TaskGUID { get; set; }
        public bool LinkToReflink { get; set; }
        public Int64 ReflinkId { get; set;}
    }

    public class ReflinkFromDesignCurveCommandResult : ICommandResult, IStreaming
    {
        public ReflinkFromDesignCurveCommandResult() : base()
        {
            // Both start at 0, so a result that was never decoded reads as code 0 with id 0.
            ErrorCode = 0;
            ReflinkId = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ReflinkId);
        }

        public void Decode(BinaryStream stream)
        {
            int iCode;
            stream.Read(out iCode);
            ErrorCode = iCode;

            long reflinkId;
            stream.Read(out reflinkId);
            ReflinkId = reflinkId;
        }

        public Int64 ReflinkId { get; set;}
        public int ErrorCode { get; set; }
    }
}
