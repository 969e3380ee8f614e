/*
 * Sends a task GUID and a Data string to the service and carries back an error code. The command
 * writes the base fields, the GUID text, the data and then the result. Decode reads the same order
 * and parses the GUID with the Guid string constructor. The data string passes through unchanged
 * in both directions. The result holds only the error code, which its Decode reads directly into
 * its field.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SetRailwaySchematicAnalysisDataCommand : NovapointCommandBase
    {
        private SetRailwaySchematicAnalysisDataCommandResult m_result = new SetRailwaySchematicAnalysisDataCommandResult();

        public SetRailwaySchematicAnalysisDataCommand() : base()
        {
            TaskGUID = Guid.Empty;
            Data = "";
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
            get{return CommandIds.SET_RAILWAY_SCHEMATIC_ANALYSIS_DATA;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            stream.Write(Data);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string taskteGuidStr;
            stream.Read(out taskteGuidStr);
            this.TaskGUID = new Guid(taskteGuidStr);

            string data;
            stream.Read(out data);
            this.Data = data;

            m_result.Decode(stream);
        }

        public System.Guid TaskGUID { get; set; } = new System.Guid();

        public string Data { get; set; } = "";
    }

    public class SetRailwaySchematicAnalysisDataCommandResult : ICommandResult, IStreaming
    {
        public SetRailwaySchematicAnalysisDataCommandResult() : base()
        {
            // The initializer sets -1 first and this body runs after it, so a new result reports
            // 0.
            m_ErrorCode = 0;
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        int m_ErrorCode = -1;
    }
}
