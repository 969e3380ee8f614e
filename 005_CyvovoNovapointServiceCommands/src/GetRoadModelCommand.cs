/*
 * Requests the road model for a task identified by its GUID, with a result holding a road model
 * path and an error code. The command's Encode and Decode handle the base fields and the GUID
 * text. The result has its own pair of methods, which write the path and then the error code.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetRoadModelCommand : NovapointCommandBase
    {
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
            get
            {
                return CommandIds.GET_ROADMODEL;
            }
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID goes out in Guid.ToString's default form so that the Guid(string)
            // constructor in Decode can parse it.
            stream.Write(m_TaskGUID.ToString());
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string temp;
            stream.Read(out temp);
            m_TaskGUID = new Guid(temp);
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }
        private Guid m_TaskGUID = Guid.Empty;
        private GetRoadModelCommandResult m_result = new GetRoadModelCommandResult();
    }

    public class GetRoadModelCommandResult : ICommandResult
    {
        private int m_ErrorCode = -1;

        public GetRoadModelCommandResult()
		{
            m_ErrorCode = 0;
		}
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_RoadModelPath);
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_RoadModelPath);
            stream.Read(out m_ErrorCode);
        }

        public string RoadModelPath
        {
            get { return m_RoadModelPath; }
            set { m_RoadModelPath = value; }
        }
        /// <summary>
        /// Starts empty rather than null, so the result's Encode has a string to write before any
        /// path is set.
        /// </summary>
        private string m_RoadModelPath ="";


    }
}
