/*
 * Defines a request for quantities over an interval. It carries a task GUID, From and To doubles,
 * a calculation method, and count-prefixed lists of feature type ids, stations and object ids. Its
 * result is a list of QuantityValueList entries, each holding from, to and an inner list of
 * QuantityValue records. Encode writes the base header, TaskGUID as a string, From, To, Method as
 * an Int16, the three lists and then the result. Decode reads in that order and parses the GUID
 * text back. The command also reports a Version of 2.0.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetQuantityOfCalculatedIntervalCommand : NovapointCommandBase
    {
        /// <summary>
        /// Readonly, so the result object behind Result can't be replaced after construction.
        /// </summary>
        private readonly GetQuantityOfCalculatedIntervalCommandResult m_result = new GetQuantityOfCalculatedIntervalCommandResult();

        public GetQuantityOfCalculatedIntervalCommand()
        {
            TaskGUID = System.Guid.Empty;
            From = 0d;
            To = 0d;
            FeaturetypeIds = new List<int>();
            Stations = new List<double>();
            ObjectIds = new List<string>();
            // With no method set by the caller, GEOMETRY_T is what gets encoded.
            Method = QuantiyCalMethod.GEOMETRY_T;
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID goes out as text. Decode rebuilds it with new Guid(s), which throws
            // FormatException if the text isn't a GUID.
            stream.Write(TaskGUID.ToString());
            stream.Write(From);
            stream.Write(To);
            // Method is narrowed to Int16, and Decode reads an Int16 back, so the two widths must
            // stay the same.
            stream.Write((Int16)Method);

            // The three lists are each prefixed by their own count and written in a fixed order:
            // feature types, stations, object ids.
            stream.Write(FeaturetypeIds.Count);
            foreach (var id in FeaturetypeIds) { stream.Write(id); }
            stream.Write(Stations.Count);
            foreach (var s in Stations) { stream.Write(s); }
            stream.Write(ObjectIds.Count);

            foreach (var id in ObjectIds) { stream.Write(id); }

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string s;
            stream.Read(out s);
            TaskGUID = new System.Guid(s);
            double d;
            stream.Read(out d);
            From = d;
            stream.Read(out d);
            To = d;

            // count is declared here but first filled after Method is read.
            int count;
            Int16 m;
            stream.Read(out m);
            Method = (QuantiyCalMethod)m;

            stream.Read(out count);
            // The feature type count is saved in all because count is overwritten by each id read
            // inside the loop. With a count of 3 and a first id of 10, a loop bound on count would
            // run to 10.
            int all = count;
            FeaturetypeIds.Clear();
            for (int i = 0; i < all; ++i)
            {
                stream.Read(out count);
                FeaturetypeIds.Add(count);
            }

            stream.Read(out count);
            // The station count, which fixes how many doubles are read.
            int all2 = count;

            Stations.Clear();
            for (int i = 0; i < all2; ++i)
            {
                stream.Read(out d);
                Stations.Add(d);
            }

            stream.Read(out count);
            // The object id count, which fixes how many strings are read before the result.
            int all3 = count;

            ObjectIds.Clear();
            for (int i = 0; i < all3; ++i)
            {
                stream.Read(out s);
                ObjectIds.Add(s);
            }

            // The result comes last, after all three lists.
            m_result.Decode(stream);
        }

        public override CommandIds CommandId => CommandIds.GET_QUANTITYOFCALCULATEDINTERVAL;

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public Guid TaskGUID
        {
            get; set;
        }
        public double From
        {
            get; set;
        }
        public double To
        {
            get; set;
        }
        public List<int> FeaturetypeIds
        {
            get; set;
        }
        public List<double> Stations
        {
            get; set;
        }
        public List<string> ObjectIds
        {
            get; set;
        }

        public QuantiyCalMethod Method
        {
            get; set;
        }

        /// <summary>
        /// The getter returns a new Version(2, 0) on each call.
        /// </summary>
        public override Version Version => new Version(2, 0);

    }

    public class GetQuantityOfCalculatedIntervalCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetQuantityOfCalculatedIntervalCommandResult()
        {
            ErrorCode = 0;
            QuantityValues = new List<QuantityValueList>();
        }

        /// <summary>
        /// The layout is the error code, the interval count, and then for each interval its from,
        /// its to, a value count and four fields per value. One interval with 2 values reads two
        /// doubles, an int and then eight fields.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int result;
            stream.Read(out result);
            ErrorCode = result;
            // The int local is reused for the interval count, then again for each inner count.
            stream.Read(out result);
            string s;
            double d;
            QuantityValueList valueList;
            int count = result;
            QuantityValues.Clear();
            for (int i = 0; i < count; ++i)
            {
                valueList = new QuantityValueList();
                stream.Read(out d);
                valueList.from = d;
                stream.Read(out d);
                valueList.to = d;
                // Each interval gets its own new inner list, so intervals don't share records.
                valueList.quantityValues = new List<QuantityValue>();
                stream.Read(out result);
                // j holds the inner count read into result just before the loop, and e counts up
                // to it.
                for (int j = result, e = 0; e < j; ++e)
                {
                    QuantityValue value = new QuantityValue();
                    stream.Read(out s);
                    value.featureId = s;
                    stream.Read(out d);
                    value.volume = d;
                    stream.Read(out d);
                    value.area = d;
                    stream.Read(out d);
                    value.length = d;
                    valueList.quantityValues.Add(value);
                }
                QuantityValues.Add(valueList);
            }
        }

        /// <summary>
        /// Each interval's quantityValues is dereferenced for Count, so it must be non-null before
        /// encoding.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(QuantityValues.Count);
            foreach (var val in QuantityValues)
            {
                stream.Write(val.from);
                stream.Write(val.to);
                stream.Write(val.quantityValues.Count);
                foreach (var qVal in val.quantityValues)
                {
                    stream.Write(qVal.featureId);
                    stream.Write(qVal.volume);
                    stream.Write(qVal.area);
                    stream.Write(qVal.length);
                }
            }
        }

        public List<QuantityValueList> QuantityValues
        {
            get; set;
        }

        public int ErrorCode
        {
            get; set;
        }
    }
}
