/*
 * Sends a copy request made of a GUID string and a task GUID, followed by its result, through a
 * BinaryStream. Decode reads both strings back in the same order and fills the result object in
 * place.
 */
using System;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CopyTempQuadriCommand : NovapointCommandBase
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
            get { return CommandIds.COPY_TEMP_QUADRI; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // GUID is written as plain text. TaskGUID is converted with ToString and parsed back
            // with new Guid, which throws FormatException on malformed text.
            stream.Write(GUID);
            stream.Write(TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string s;
            stream.Read(out s);
            GUID = s;
            stream.Read(out s);
            TaskGUID = new Guid(s);
            m_result.Decode(stream);
        }

        public string GUID { get; set; }

        public Guid TaskGUID { get; set; }

        private CopyTempQuadriCommandResult m_result = new CopyTempQuadriCommandResult();
    }
}
