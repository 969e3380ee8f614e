/*
 * Fetches a feature's GUID, name and phase for a long object id. The request writes the base
 * header, ObjectId and then the result. The result holds an int error code, the GUID as text and
 * two strings. Each Decode mirrors its Encode field by field, so both sides must keep the same
 * order.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeatureNameGuidPhaseCommand : NovapointCommandBase
    {
        private GetFeatureNameGuidPhaseCommandResult m_result;

        public GetFeatureNameGuidPhaseCommand()
        {
            m_result = new GetFeatureNameGuidPhaseCommandResult();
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
            get { return CommandIds.GET_FEATURE_NAME_GUID_PHASE; }
        }

        public override void Encode(BinaryStream stream)
        {
            // ObjectId follows the base header. The result comes right after it, so the request
            // and its answer share one stream.
            base.Encode(stream);
            stream.Write(ObjectId);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            long l;
            stream.Read(out l);
            ObjectId = l;
            m_result.Decode(stream);
        }

        public long ObjectId { get; set; }
    }

    public class GetFeatureNameGuidPhaseCommandResult : ICommandResult
    {
        public GetFeatureNameGuidPhaseCommandResult()
        {
            // Defaults are error 0, Guid.Empty, and empty strings for name and phase. Encode
            // therefore has non-null strings to write unless a caller sets null.
            ErrorCode = 0;
            FeatureGuid = Guid.Empty;
            FeatureName = "";
            FeaturePhase = "";
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // The GUID goes out as text. Decode turns it back with new Guid, which throws
            // FormatException on text that does not parse.
            stream.Write(FeatureGuid.ToString());
            stream.Write(FeatureName);
            stream.Write(FeaturePhase);
        }

        /// <summary>
        /// Read order: ErrorCode as an int, GUID text, FeatureName, FeaturePhase.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int i;
            stream.Read(out i);
            ErrorCode = i;
            string s;
            stream.Read(out s);
            FeatureGuid = new Guid(s);
            string str;
            stream.Read(out str);
            FeatureName = str;
            stream.Read(out str);
            FeaturePhase = str;
        }

        public int ErrorCode { get; set; }
        public Guid FeatureGuid { get; set; }
        public string FeatureName { get; set; }
        public string FeaturePhase { get; set; }
    }
}
