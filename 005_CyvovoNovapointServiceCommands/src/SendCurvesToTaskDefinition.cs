/*
 * Sends a list of polylines to a task identified by GUID and gets back an error code. Encode
 * writes the GUID as text, the curve count, each polyline's own encoding and then the result.
 * Decode reads them in the same order. It builds a new list of polylines, and each one decodes
 * itself from the stream.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SendCurvesToTaskDefinitionCommand : NovapointCommandBase
    {
        private Guid m_TaskGUID = Guid.Empty;

        /// <summary>
        /// Created up front and not created on demand. Setting Curves to null makes Encode fail at
        /// m_curves.Count.
        /// </summary>
        private List<Polyline> m_curves = new List<Polyline>();

        private SendCurvesToTaskDefinitionCommandResult m_result = new SendCurvesToTaskDefinitionCommandResult();

        public SendCurvesToTaskDefinitionCommand()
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
            get { return CommandIds.SEND_CURVES_TO_TASKDEFINITION; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());

            // The count is written before the curves so Decode knows how many polylines to build.
            int count = m_curves.Count;
            stream.Write(count);

            foreach (Polyline item in m_curves)
            {
                item.Encode(stream);
            }
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string buffer;
            stream.Read(out buffer);
            // Text that is not a valid GUID throws a FormatException here.
            m_TaskGUID = new Guid(buffer);

            int count = 0;
            stream.Read(out count);
            // A new list replaces the old one, so a list held by a caller keeps its earlier
            // curves.
            m_curves = new List<Polyline>();
            for (int i = 0; i < count; i++)
            {
                Polyline pPolyline = new Polyline();
                // The polyline is added before it reads its data. When decoding succeeds, the list
                // ends up the same as if it were added afterward.
                m_curves.Add(pPolyline);
                pPolyline.Decode(stream);
            }
            m_result.Decode(stream);
        }

        public List<Polyline> Curves
        {
            get { return m_curves; }
            set { m_curves = value; }
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }
    }

    public class SendCurvesToTaskDefinitionCommandResult : ICommandResult, IStreaming
    {
        private int m_ErrorCode = -1;

        public SendCurvesToTaskDefinitionCommandResult()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
