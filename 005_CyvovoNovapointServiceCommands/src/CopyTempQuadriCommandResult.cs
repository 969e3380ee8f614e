/*
 * Returns an error code and a map from int feature id to three long geometry ids, which Decode
 * names face0, face1 and side. After an int entry count, each entry is written as the key followed
 * by the three tuple items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CopyTempQuadriCommandResult : ICommandResult
    {
        public CopyTempQuadriCommandResult()
        {
            ErrorCode = 0;
            // The dictionary starts empty, so a fresh result encodes as ErrorCode 0 and count 0.
            ConversionSet = new Dictionary<int, Tuple<long, long, long>>();
        }


        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ConversionSet.Count);
            // Dictionary does not define its enumeration order, so the written entry order may
            // differ from insertion order. Decode does not rely on that order.
            foreach (KeyValuePair<int, Tuple<long, long, long>> entry in ConversionSet)
            {
                stream.Write(entry.Key);
                stream.Write(entry.Value.Item1);
                stream.Write(entry.Value.Item2);
                stream.Write(entry.Value.Item3);
            }
        }

        public void Decode(BinaryStream stream)
        {
            int temp;
            stream.Read(out temp);
            ErrorCode = temp;
            ConversionSet.Clear();
            stream.Read(out temp);

            // Get conversionSet
            for (int i = 0; i < temp; ++i)
            {
                int tmpFeatureId;
                stream.Read(out tmpFeatureId);
                long face0GeometryId, face1GeometryId, sideGeometryId;
                stream.Read(out face0GeometryId);
                stream.Read(out face1GeometryId);
                stream.Read(out sideGeometryId);
                // Add throws ArgumentException if a feature id repeats in the stream, which stops
                // Decode part way through.
                ConversionSet.Add(tmpFeatureId, Tuple.Create(face0GeometryId, face1GeometryId, sideGeometryId));
            }
        }

        public int ErrorCode { get; set; }

        public Dictionary<int, Tuple<long, long, long>> ConversionSet { get; set; }
        
    }
}
