/*
 * Reply to a reflink connect: an error code and a list of int feature ids. Encode and Decode both
 * lay these out as code, count, then ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class ConnectFeatureToReflinkCommandResult : ICommandResult
    {
        public ConnectFeatureToReflinkCommandResult()
        {
            // The defaults of 0 and an empty list mean an untouched result encodes as two zeros.
            ErrorCode = 0;
            FeatureIds = new List<int>();
        }

        public void Encode(Streaming.BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(FeatureIds.Count);
            foreach (int i in FeatureIds)
                stream.Write(i);
        }

        public void Decode(Streaming.BinaryStream stream)
        {
            int temp;
            stream.Read(out temp);
            ErrorCode = temp;

            // Clear first, so a reused result does not keep ids from an earlier decode.
            FeatureIds.Clear();
            int count;
            stream.Read(out count);
            for (int i = 0; i < count; ++i)
            {
                stream.Read(out temp);
                FeatureIds.Add(temp);
            }
        }

        public int ErrorCode { get; set; }

        public List<int> FeatureIds { get; set; }
    }
}
