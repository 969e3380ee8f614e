/*
 * Requests the features associated with one feature, limited by an int affiliation filter, and
 * carries back a list of four-part tuples. The request writes the base header, FeatureId as a
 * long, AffiliationTypeFilter as an int, and then the result. The result writes its error code,
 * the tuple count and each tuple's four items. Decode mirrors Encode at both levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeaturesAssociatedToFeatureCommand : NovapointCommandBase
    {
        private GetFeaturesAssociatedToFeatureCommandResult m_result = new GetFeaturesAssociatedToFeatureCommandResult();

        public GetFeaturesAssociatedToFeatureCommand()
        {
            FeatureId = 0;
            // AffiliationTypeFilter defaults to 0xFF, which is 255.
            AffiliationTypeFilter = 0xFF;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result { get { return m_result; } }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_FEATURES_ASSOCIATED_TO_FEATURE; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(FeatureId);
            stream.Write(AffiliationTypeFilter);
            m_result.Encode (stream);
        }

        public override void Decode(BinaryStream stream)
        {

            base.Decode(stream);
            int v =0;
            long l = 0;

            stream.Read(out l);
            FeatureId   = l;
            stream.Read(out v);
            // Read as an int, matching the int that Encode writes for this property.
            AffiliationTypeFilter = v;
            m_result.Decode(stream);
        }

        public long FeatureId { get; set; }

        public int AffiliationTypeFilter
        {
            get;
            set;
        }
    }

    public class GetFeaturesAssociatedToFeatureCommandResult : ICommandResult
    {
        public GetFeaturesAssociatedToFeatureCommandResult()
        {
            ErrorCode = 0;
            FeatureIds = new List<Tuple<int, int, short, int>>();
        }
        /// <summary>
        /// Each entry writes Item1 and Item2 as ints, Item3 as a short and Item4 as an int. The
        /// short must be read back as a short, or every later value shifts.
        /// </summary>
        public void Encode (BinaryStream stream)
        {
            stream.Write (ErrorCode);
            stream.Write(FeatureIds.Count);
            foreach (var entry in FeatureIds)
            {
                stream.Write(entry.Item1);
                stream.Write(entry.Item2);
                stream.Write(entry.Item3);
                stream.Write(entry.Item4);
            }
        }

        public void Decode (BinaryStream stream)
        {
            int v = 0;
            int v1 = 0;
            int v2 = 0;
            int v3 = 0;
            short s = 0;

            stream.Read(out v);
            ErrorCode = v;

            // Entries from an earlier decode are dropped first. Example: a count of 2 reads two
            // groups of int, int, short, int and adds two tuples.
            FeatureIds.Clear();
            stream.Read(out v1);
            for (int i = 0; i < v1; i++)
            {
                stream.Read(out v2);
                stream.Read(out v3);
                stream.Read(out s);
                // v is reused here for Item4. ErrorCode was already copied from it before the
                // loop, so this read does not change ErrorCode.
                stream.Read(out v);

                FeatureIds.Add(new Tuple<int, int, short, int>(v2, v3, s, v));
            }
        }

        public int ErrorCode { get; set;}

        public List<Tuple<int, int, short, int>> FeatureIds { get; set; }
    }
}
