/*
 * Carries the computed sections back as an error code plus a list of GetLongAndCrossSectionsData
 * items, each of which encodes and decodes itself in turn. The item count is written before the
 * items so that Decode knows how many to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands {
    public class ComputeCrossSectionsCommandResult : ICommandResult {
        public ComputeCrossSectionsCommandResult() {
            // -100 is the starting ErrorCode until it is decoded or set.
            ErrorCode = -100;
            SectionData = new List<GetLongAndCrossSectionsData>();
        }

        public void Encode(BinaryStream stream) {
            stream.Write(ErrorCode);
            stream.Write(SectionData.Count);
            foreach(var crossSectionData in SectionData) {
                crossSectionData.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream) {
            int temp;
            stream.Read(out temp);
            ErrorCode = temp;
            SectionData.Clear();
            stream.Read(out temp);
            for(int i = 0; i < temp; ++i) {
                // A fresh item per entry keeps the decoded items independent of each other.
                var crossSectionData = new GetLongAndCrossSectionsData();
                crossSectionData.Decode(stream);
                SectionData.Add(crossSectionData);
            }
        }

        public int ErrorCode { get; set; }

        public List<GetLongAndCrossSectionsData> SectionData { get; set; }
    }
}
