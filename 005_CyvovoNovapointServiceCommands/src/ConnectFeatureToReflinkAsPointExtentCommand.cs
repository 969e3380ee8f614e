/*
 * Asks for features to be connected to one reflink, each as a point extent given by an int feature
 * id and one double. Encode writes the base fields, the reflink id, a count and each (int, double)
 * pair, then the result. Decode reads in the same order and refills FeatureIds and the result in
 * place. The result field is initialised at its declaration, so Result is never null, even before
 * Decode runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class ConnectFeatureToReflinkAsPointExtentCommand : NovapointCommandBase
    {
        public ConnectFeatureToReflinkAsPointExtentCommand()
        {
            ReflinkId = 0;
            FeatureIds = new List<Tuple<int, double>>();
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.CONNECT_FEATURE_TO_REFLINK_AS_POINTEXTENT; }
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
            double d;
            // Each iteration reads Item1 then Item2, matching Encode. For a count of 2, the stream
            // holds id, value, id, value.
            for (int index = 0; index < temp; ++index)
            {
                stream.Read(out i);
                stream.Read(out d);
                FeatureIds.Add(Tuple.Create(i, d));
            }

            m_result.Decode(stream);
        }

        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(ReflinkId);
            stream.Write(FeatureIds.Count);
            foreach (Tuple<int, double> tuple in FeatureIds)
            {
                stream.Write(tuple.Item1);
                stream.Write(tuple.Item2);
            }
            m_result.Encode(stream);
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Created once and reused by Decode, so the same instance always comes back from Result.
        /// </summary>
        private ConnectFeatureToReflinkAsPointExtentCommandResult m_result = new ConnectFeatureToReflinkAsPointExtentCommandResult();

        public long ReflinkId { get; set; }

        public List<Tuple<int, double>> FeatureIds { get; set; }
    }
}
