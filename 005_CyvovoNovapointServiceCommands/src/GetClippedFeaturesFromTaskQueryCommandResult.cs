/*
 * Returns an error code and a list of GetFeatureCommandResult.FeatureInfo items, reusing that
 * nested type's own Encode and Decode for each entry. The count is written after the code and
 * before the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetClippedFeaturesFromTaskQueryCommandResult : ICommandResult
    {
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(FeatureInfoList.Count);
            foreach (GetFeatureCommandResult.FeatureInfo f in FeatureInfoList)
                f.Encode(stream);
        }
        
        public void Decode(BinaryStream stream)
        {
            int temp;
            stream.Read(out temp);
            ErrorCode = temp;
            int numberOfFeatures;
            stream.Read(out numberOfFeatures);
            // The list is cleared only after the count is read, then refilled with a new
            // FeatureInfo for each entry.
            FeatureInfoList.Clear();
            for (int index = 0; index < numberOfFeatures; ++index)
            {
                GetFeatureCommandResult.FeatureInfo f = new GetFeatureCommandResult.FeatureInfo();
                f.Decode(stream);
                FeatureInfoList.Add(f);
            }
        }
        public int ErrorCode { get; set; }
        /// <summary>
        /// A public field rather than a property, initialised inline so Encode and Decode never see
        /// it null unless a caller assigns null.
        /// </summary>
        public List<GetFeatureCommandResult.FeatureInfo> FeatureInfoList = new List<GetFeatureCommandResult.FeatureInfo>();
    }
}
