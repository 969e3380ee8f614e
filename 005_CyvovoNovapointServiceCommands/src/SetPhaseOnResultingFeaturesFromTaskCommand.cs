/*
 * Names two tasks by GUID, one holding a phase and one holding result objects, and carries back an
 * error code. Encode writes the base fields, the phase task GUID text, the result-objects task
 * GUID text and then the result. Decode reads both GUIDs in that order, parses them with the Guid
 * string constructor and stores them in the backing fields that the properties expose. Swapping
 * the two writes or the two reads would silently exchange the tasks, since both values have the
 * same form.
 */
using System;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SetPhaseOnResultingFeaturesFromTaskCommand : NovapointCommandBase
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
            get{return CommandIds.SETPHASE_ON_RESULTING_FEATURES_FROM_TASK;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_taskWithPhaseGuid.ToString());
            stream.Write(m_taskWithResultObjectsGuid.ToString());

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string siteGuid;
            stream.Read(out siteGuid);
            this.m_taskWithPhaseGuid = new Guid(siteGuid);
            string taskGuid;
            stream.Read(out taskGuid);
            this.m_taskWithResultObjectsGuid = new Guid(taskGuid);

            m_result.Decode(stream);
        }

        public System.Guid TaskWithPhaseGuid
        {
            get{return m_taskWithPhaseGuid;}
            set{m_taskWithPhaseGuid = value;}
        }

        public System.Guid TaskWithResultObjectsGuid
        {
            get{return m_taskWithResultObjectsGuid;}
            set{m_taskWithResultObjectsGuid = value;}
        }

        private System.Guid m_taskWithPhaseGuid = System.Guid.Empty;
        private System.Guid m_taskWithResultObjectsGuid = System.Guid.Empty;
        /// <summary>
        /// Readonly, so Encode, Decode and Result all share this one result object.
        /// </summary>
        private readonly SetPhaseOnResultingFeaturesFromTaskCommandResult m_result = new SetPhaseOnResultingFeaturesFromTaskCommandResult();
    }

    public class SetPhaseOnResultingFeaturesFromTaskCommandResult : ICommandResult, IStreaming
    {
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
        }

        public void Decode(BinaryStream stream)
        {
            // Reads straight into the field that ErrorCode returns.
            stream.Read(out m_errorCode);
        }

        public int ErrorCode
        {
            get{return m_errorCode;}
            set{m_errorCode = value;}
        }

        /// <summary>
        /// There is no constructor, so the code stays 0 until it is decoded or set.
        /// </summary>
        private int m_errorCode = 0;
    }
}
