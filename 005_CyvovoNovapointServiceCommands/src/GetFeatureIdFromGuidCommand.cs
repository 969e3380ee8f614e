/*
 * Looks up a feature's numeric ids from its GUID. The request holds the GUID as text. The result
 * holds an int error code and three longs: object id, type id and version. Encode writes the
 * request and then the result, and Decode reads both back in the same order, so one layout serves
 * both directions.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeatureIdFromGuidCommand : NovapointCommandBase
    {
        private GetFeatureIdFromGuidCommandResult m_result;

        public GetFeatureIdFromGuidCommand()
        {
            m_result = new GetFeatureIdFromGuidCommandResult();
            FeatureGuid = Guid.Empty;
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
            get { return CommandIds.GET_FEATURE_ID_FROM_GUID; }
        }

        public override void Encode(BinaryStream stream)
        {
            // Decode must call base.Decode first, because the base header sits ahead of the GUID.
            base.Encode(stream);
            // The GUID travels as text, and Decode rebuilds it with new Guid. Text that is not a
            // GUID makes that call throw FormatException.
            stream.Write(FeatureGuid.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string s;
            stream.Read(out s);
            FeatureGuid = new Guid(s);
            m_result.Decode(stream);
        }

        public Guid FeatureGuid { get; set; }
    }

    public class GetFeatureIdFromGuidCommandResult : ICommandResult
    {
        /// <summary>
        /// ErrorCode defaults to -100 rather than 0. The three ids start at 0 until they are
        /// decoded or set.
        /// </summary>
        public GetFeatureIdFromGuidCommandResult()
        {
            ErrorCode = -100;
            ObjectId = 0;
            TypeId = 0;
            Version = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
        }

        /// <summary>
        /// Reads one int and then three longs. These widths must match Encode, where ErrorCode is
        /// an int and the other three are longs.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int i;
            long l;
            stream.Read(out i);
            ErrorCode = i;
            stream.Read(out l);
            ObjectId = l;
            stream.Read(out l);
            TypeId = l;
            stream.Read(out l);
            Version = l;
        }

        public int ErrorCode { get; set; }
        public long ObjectId { get; set; }
        public long TypeId { get; set; }
        public long Version { get; set; }
    }
}
