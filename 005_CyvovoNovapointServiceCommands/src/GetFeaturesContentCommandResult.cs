/*
 * Holds an error code and a list of feature records and streams them as the error code, then the
 * record count, then each record in list order. Each record writes and reads its own fields, so
 * this class only owns the framing around them.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;
using System.Collections.Generic;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeaturesContentCommandResult : ICommandResult, IStreaming, IFeatureInfoList
    {
        /// <summary>
        /// The list starts empty rather than null, so Encode on a fresh result writes a count of 0.
        /// </summary>
        public List<GetFeatureCommandResult.FeatureInfo> FeatureInfoList { get; set; } = new List<GetFeatureCommandResult.FeatureInfo>();

        public int ErrorCode { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(FeatureInfoList.Count);
            foreach (GetFeatureCommandResult.FeatureInfo featureInfo in FeatureInfoList)
                featureInfo.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            int result;
            stream.Read(out result);
            ErrorCode = result;

            // The count written by Encode sets how many records the loop below decodes.
            int count;
            stream.Read(out count);

            // Clearing first makes a decode into a reused instance replace the old records rather
            // than append to them. A count of 0 leaves the list empty.
            FeatureInfoList.Clear();
            for (int i = 0; i < count; ++i)
            {
                var feature = new GetFeatureCommandResult.FeatureInfo();
                feature.Decode(stream);
                FeatureInfoList.Add(feature);
            }

        }
    }



}
