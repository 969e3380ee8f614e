/*
 * Requests the features connected to a reflink within a station range and of one feature type. It
 * returns a list of (int, double, double) tuples. The request writes the base header, ReflinkId as
 * a long, FromStation and ToStation as doubles, FeatureTypeId as an int, and then the result. The
 * result writes its error code, the entry count and each tuple, and Decode reads every level back
 * with the same order and types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeaturesConnectedToReflinkCommand : NovapointCommandBase
    {
        private GetFeaturesConnectedToReflinkCommandResult m_result = new GetFeaturesConnectedToReflinkCommandResult();

        public GetFeaturesConnectedToReflinkCommand()
        {
            // All request values start at zero. Nothing checks that FromStation is at most
            // ToStation before they are written.
            ReflinkId = 0;
            FromStation = 0.0;
            ToStation = 0.0;
            FeatureTypeId = 0;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result { get { return m_result; } }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_FEATURES_CONNECTED_TO_REFLINK; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(ReflinkId);
            stream.Write(FromStation);
            stream.Write(ToStation);
            stream.Write(FeatureTypeId);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {

            base.Decode(stream);
            int v = 0;
            long l = 0;
            double d;

            stream.Read(out l);
            ReflinkId = l;
            // Both stations are read as doubles, in the order FromStation then ToStation, matching
            // Encode.
            stream.Read(out d);
            FromStation = d;
            stream.Read(out d);
            ToStation = d;
            stream.Read(out v);
            FeatureTypeId = v;
            m_result.Decode(stream);
        }

        public long ReflinkId { get; set; }

        public double FromStation { get; set; }

        public double ToStation { get; set; }

        public int FeatureTypeId { get; set; }
    }

    public class GetFeaturesConnectedToReflinkCommandResult : ICommandResult
    {
        public GetFeaturesConnectedToReflinkCommandResult()
        {
            ErrorCode = 0;
            FeatureIds = new List<Tuple<int, double, double>>();
        }
        public void Encode(BinaryStream stream)
        {
            // Example: one entry (5, 1.5, 2.5) with error 0 is written as 0, 1, 5, 1.5, 2.5.
            stream.Write(ErrorCode);
            stream.Write(FeatureIds.Count);
            foreach (var entry in FeatureIds)
            {
                stream.Write(entry.Item1);
                stream.Write(entry.Item2);
                stream.Write(entry.Item3);
            }
        }

        public void Decode(BinaryStream stream)
        {
            int ec = 0;
            int v = 0;
            int v1 = 0;
            double d1 = 0;
            double d2 = 0;
            stream.Read(out ec);
            ErrorCode = ec;

            // Entries from an earlier decode are cleared before new ones are appended. A count of
            // zero or less leaves the list empty.
            FeatureIds.Clear();

            stream.Read(out v);
            for (int i = 0; i < v; i++)
            {
                stream.Read(out v1);
                stream.Read(out d1);
                stream.Read(out d2);

                FeatureIds.Add(Tuple.Create<int, double, double>(v1, d1, d2));
            }
        }

        public int ErrorCode { get; set; }

        public List<Tuple<int, double, double >> FeatureIds { get; set; }
    }
}
