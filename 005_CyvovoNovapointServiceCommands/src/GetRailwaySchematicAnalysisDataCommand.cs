/*
 * Defines a request carrying a task GUID, plus a result with an error code and a string Data. The
 * command streams the base header, the GUID as text and then the result, and Decode parses the
 * GUID text back. The result writes the error code before Data.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetRailwaySchematicAnalysisDataCommand : NovapointCommandBase
    {
        public GetRailwaySchematicAnalysisDataCommand()
        {
            TaskGUID = System.Guid.Empty;
        }

        /// <summary>
        /// This instance backs Result and is streamed after the GUID.
        /// </summary>
        GetRailwaySchematicAnalysisDataCommandResult m_result = new GetRailwaySchematicAnalysisDataCommandResult();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_RAILWAY_SCHEMATIC_ANALYSIS_DATA;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string s;
            stream.Read(out s);
            // new Guid(s) throws FormatException if the text isn't a GUID.
            TaskGUID = new Guid(s);
            m_result.Decode(stream);
        }

        public Guid TaskGUID
        {
            get; set;
        }
    }

    public class GetRailwaySchematicAnalysisDataCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        /// <summary>
        /// The -1 initializer is replaced by 0 in the constructor before any caller can read it.
        /// </summary>
        private int m_ErrorCode = -1;

        public GetRailwaySchematicAnalysisDataCommandResult()
        {
            m_ErrorCode = 0;
            // Data gets a non-null start value.
            Data = "";
        }

        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
            stream.Write(Data);
        }

        public void Decode(BinaryStream stream)
        {
            // The code is read directly into the backing field, matching the int written first by
            // Encode.
            stream.Read(out m_ErrorCode);
            string s;
            stream.Read(out s);
            Data = s;
        }

        public string Data { get; set; }
    }
}
