/*
 * Defines a quantities request: a task GUID, a query name, a clip flag, a list of object id
 * strings and a LocationQuery. The result is a list of QuantityValue records (feature id, volume,
 * area, length) plus an error code. Encode writes the base header, TaskGUID through the Guid
 * overload, QueryName, DoClipGeometries, a count and the ids, then the LocationQuery, then the
 * result. Decode reads all of these in the same order. Every field depends on the one before it,
 * so the two methods must change together.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetQuantitiesCommand : NovapointCommandBase
    {

        /// <summary>
        /// This instance backs Result and is streamed after the LocationQuery.
        /// </summary>
        private GetQuantitiesCommandResult m_result = new GetQuantitiesCommandResult();

        public GetQuantitiesCommand()
        {
            // Every reference property gets a non-null start value. That lets Encode on a fresh
            // command read ObjectIds.Count and call LocationQuery.Encode without a null reference.
            ObjectIds = new List<string>();
            TaskGUID = System.Guid.Empty;
            QueryName = "";
            LocationQuery = new LocationQuery();
            DoClipGeometries = false;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.GET_QUANTITIES;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // TaskGUID is written as a Guid value, whereas the interval command writes ToString().
            // Decode here therefore reads it back with the Guid overload.
            stream.Write(TaskGUID);
            stream.Write(QueryName);
            stream.Write(DoClipGeometries);
            // The count comes first, so Decode knows how many strings to read before the
            // LocationQuery starts.
            stream.Write(ObjectIds.Count);
            foreach (var id in ObjectIds) { stream.Write(id); }
            LocationQuery.Encode(stream);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            Guid guid;
            stream.Read(out guid);
            TaskGUID = guid;
            string s;
            // The string local is reused later for the object ids.
            stream.Read(out s);
            QueryName = s;
            bool doClip;
            stream.Read(out doClip);
            DoClipGeometries = doClip;

            int count;
            stream.Read(out count);

            // Clearing first makes a decode replace the ids instead of appending to them.
            ObjectIds.Clear();
            for (int i = 0; i < count; ++i)
            {
                stream.Read(out s);
                ObjectIds.Add(s);
            }

            // A new LocationQuery is decoded and then swapped in, so the previous instance is left
            // unchanged.
            LocationQuery query = new LocationQuery();
            query.Decode(stream);
            LocationQuery = query;

            m_result.Decode(stream);
        }

        public Guid TaskGUID
        {
            get; set;
        }
        public string QueryName
        {
            get; set;
        }
        public List<string> ObjectIds
        {
            get; set;
        }

        public LocationQuery LocationQuery
        {
            get; set;
        }

        public bool DoClipGeometries
        {
            get; set;
        }
    }

    public class GetQuantitiesCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetQuantitiesCommandResult()
        {
            ErrorCode = 0;
            QuantityValues = new List<QuantityValue>();
        }

        /// <summary>
        /// The layout is the error code, a record count, and then four fields per record
        /// (featureId, volume, area, length). For a count of 2, eight values follow the count.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int result;
            stream.Read(out result);
            ErrorCode = result;
            // The same int local now receives the record count, which is copied into count before
            // the loop.
            stream.Read(out result);
            string s;
            double d;
            int count = result;
            // Clearing before the loop makes decoding replace earlier values.
            QuantityValues.Clear();
            for (int i = 0; i < count; ++i)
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
                QuantityValues.Add(value);
            }
        }

        /// <summary>
        /// The field order must match Decode: featureId, volume, area, length.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(QuantityValues.Count);
            foreach (var val in QuantityValues)
            {
                stream.Write(val.featureId);
                stream.Write(val.volume);
                stream.Write(val.area);
                stream.Write(val.length);
            }
        }

        public List<QuantityValue> QuantityValues
        {
            get; set;
        }
        public int ErrorCode { get; set; }
    }
}
