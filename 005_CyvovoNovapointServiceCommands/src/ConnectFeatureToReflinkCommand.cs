/*
 * Requests that features be connected to one reflink, each described by a tuple of an int id, two
 * doubles and a string. The wire order is base fields, reflink id, tuple count, then Item1 to
 * Item4 for each tuple, then the embedded result. Decode reads exactly that order and rebuilds the
 * tuples, so adding a tuple member means changing both methods. Invoke passes the command to an
 * invoker strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class ConnectFeatureToReflinkCommand : NovapointCommandBase
    {
        public ConnectFeatureToReflinkCommand()
        {
            ReflinkId = 0;
            // FeatureIds starts empty so Encode can write a 0 count on a fresh command.
            FeatureIds = new List<Tuple<int, double, double, string>>();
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
            get { return CommandIds.CONNECT_FEATURE_TO_REFLINK; }
        }

        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(ReflinkId);
            stream.Write(FeatureIds.Count);
            foreach (Tuple<int, double, double, string> tuple in FeatureIds)
            {
                stream.Write(tuple.Item1);
                stream.Write(tuple.Item2);
                stream.Write(tuple.Item3);
                stream.Write(tuple.Item4);
            }
            m_result.Encode(stream);
        }

        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            int temp;
            long ln;
            stream.Read(out ln);
            ReflinkId = ln;
            FeatureIds.Clear();
            stream.Read(out temp); // Number of referenced features
            int i;
            // Decode names Item2 and Item3 distance and height. For one feature, the stream holds
            // the count 1 followed by an int, two doubles and a string.
            double distance, height;
            string id;
            for (int index = 0; index < temp; ++index)
            {
                stream.Read(out i);
                stream.Read(out distance);
                stream.Read(out height);
                stream.Read(out id);
                FeatureIds.Add(Tuple.Create(i, distance, height, id));
            }

            m_result.Decode(stream);
        }
        private ConnectFeatureToReflinkCommandResult m_result = new ConnectFeatureToReflinkCommandResult();

        public long ReflinkId { get; set; }

        public List<Tuple<int, double, double, string>> FeatureIds {get; set; }
    }
}
