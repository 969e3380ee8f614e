/*
 * Carries the reply to a surface-association request: an error code followed by a count-prefixed
 * list of integer feature ids.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateSurfaceAssociationsCommandResult : ICommandResult, IStreaming
    {
        public CreateSurfaceAssociationsCommandResult()
        {
            // ErrorCode starts at -100, and the list starts empty rather than null so that Encode
            // can read its Count.
            ErrorCode = -100;
            Features = new List<Int32>();
        }

        public int ErrorCode { get; set; }
        public List<Int32> Features { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);

            stream.Write(Features.Count);
            foreach (var f in Features)
            {
                stream.Write(f);
            }
        }

        public void Decode(BinaryStream stream)
        {
            int val;
            stream.Read(out val);
            ErrorCode = val;

            Features.Clear();
            // The same local is reused for the count. For example, after the error code, the value
            // 2 followed by 7 and 9 yields Features [7, 9].
            stream.Read(out val);
            for (int i = 0; i < val; i++)
            {
                Int32 f;
                stream.Read(out f);
                Features.Add(f);
            }
        }


    }
}
