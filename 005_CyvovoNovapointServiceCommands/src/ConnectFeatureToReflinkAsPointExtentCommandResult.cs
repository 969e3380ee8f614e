/*
 * Reply to a point-extent connect: an error code and a list of int feature ids. Both are written
 * as the code, a count and then each id, and read back in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class ConnectFeatureToReflinkAsPointExtentCommandResult : ICommandResult
    {
        public ConnectFeatureToReflinkAsPointExtentCommandResult()
        {
            // ErrorCode starts at 0 and FeatureIds starts empty, so encoding an untouched result
            // writes just 0 and a 0 count.
            ErrorCode = 0;
            FeatureIds = new List<int>();
        }

        public void Decode(Streaming.BinaryStream stream)
        {
            int temp;
            stream.Read(out temp);
            ErrorCode = temp;

            FeatureIds.Clear();
            int count;
            stream.Read(out count);
            for (int i = 0; i < count; ++i)
            {
                stream.Read(out temp);
                FeatureIds.Add(temp);
            }
        }

        public void Encode(Streaming.BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(FeatureIds.Count);
            foreach (int i in FeatureIds)
                stream.Write(i);
        }

        public int ErrorCode { get; set; }

        public List<int> FeatureIds { get; set; }
    }
}
