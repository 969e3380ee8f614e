/*
 * Reply to a corridor feature command: an error code, object id, type id and version, string
 * attribute pairs, and the resulting top and bottom TinSurfaces. Decode reads in the same order
 * Encode writes, ending with the two surfaces. These decode themselves in place on the instances
 * the constructor made.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CorridorFeatureCommandResult : ICommandResult
    {
        public CorridorFeatureCommandResult()
        {
            // ErrorCode starts at -100. The surfaces and the list start non-null, so Encode works
            // on an untouched result.
            ErrorCode = -100;
            Attributes = new List<KeyValuePair<string, string>>();
            TopSurface = new TinSurface();
            BottomSurface = new TinSurface();
        }

        public void Decode(BinaryStream stream)
        {
            int temp;
            stream.Read(out temp);
            ErrorCode = temp;
            long ln;
            stream.Read(out ln);
            ObjectId = ln;
            stream.Read(out ln);
            TypeId = ln;
            stream.Read(out ln);
            Version = ln;
            // Attributes are cleared before reading so a reused result holds only this stream's
            // pairs. For example, a count of 3 is followed by three key-value string pairs.
            Attributes.Clear();
            stream.Read(out temp);
            string key, value;
            for (int i = 0; i < temp; ++i)
            {
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }
            TopSurface.Decode(stream);
            BottomSurface.Decode(stream);
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> entry in Attributes)
            {
                stream.Write(entry.Key);
                stream.Write(entry.Value);
            }
            TopSurface.Encode(stream);
            BottomSurface.Encode(stream);
        }

        public int ErrorCode { get; set; }

        public long ObjectId { get; set; }

        public long TypeId { get; set; }

        public long Version { get; set; }

        public List<KeyValuePair<string, string>> Attributes { get; set; }

        public TinSurface TopSurface { get; set; }

        public TinSurface BottomSurface { get; set; }
    }
}
