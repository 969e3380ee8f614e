/*
 * Carries two task GUIDs, one for the task with generic attributes and one for the task with
 * result objects, followed by a result that holds only an error code. Encode writes both as GUID
 * text after the base fields. Decode parses them back in that order before decoding the result in
 * place.
 */
using System;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateGenericAttributesFromTaskCommand : NovapointCommandBase
    {
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.CREATE_GENERIC_ATTRIBUTES_FROM_TASK;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // Order matters here: the generic-attributes GUID comes first, and swapping these two
            // lines without changing Decode would swap the tasks.
            stream.Write(m_taskWithGenericAttributesGuid.ToString());
            stream.Write(m_taskWithResultObjectsGuid.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string s;
            stream.Read(out s);
            m_taskWithGenericAttributesGuid = new Guid(s);            
            string s2;
            stream.Read(out s2);
            m_taskWithResultObjectsGuid = new Guid(s2);
            m_result.Decode(stream);
        }

        public Guid TaskWithGenericAttributesGuid
        {
            get { return m_taskWithGenericAttributesGuid; }
            set { m_taskWithGenericAttributesGuid = value; }
        }
        public Guid TaskWithResultObjectsGuid
        {
            get { return m_taskWithResultObjectsGuid; }
            set { m_taskWithResultObjectsGuid = value; }
        }

        /// <summary>
        /// Both GUIDs default to Guid.Empty until they are set or decoded.
        /// </summary>
        private Guid m_taskWithGenericAttributesGuid = Guid.Empty;

        private Guid m_taskWithResultObjectsGuid = Guid.Empty;

        private readonly CreateGenericAttributesFromTaskCommandResult m_result = new CreateGenericAttributesFromTaskCommandResult();
    }
}
