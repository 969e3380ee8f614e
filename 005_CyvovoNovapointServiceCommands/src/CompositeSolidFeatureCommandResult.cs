/*
 * Holds the reply to a composite-solid feature command: an error code, the object id, type id and
 * version, string attribute pairs and solid ids. Encode and Decode share one fixed field order.
 * The command embeds this object after its own fields, so any change here also shifts the
 * command's wire layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CompositeSolidFeatureCommandResult : ICommandResult
    {
        public CompositeSolidFeatureCommandResult()
        {
            // ErrorCode starts at -100 and keeps that value until Decode or a caller sets it;
            // Encode writes whatever value is current.
            ErrorCode = -100;
            Attributes = new List<KeyValuePair<string, string>>();
            SolidIDs = new List<string>();
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
            // Both lists are written as an int count followed by the items, so an empty list costs
            // only the 0 count.
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> entry in Attributes)
            {
                stream.Write(entry.Key);
                stream.Write(entry.Value);
            }
            stream.Write(SolidIDs.Count);
            foreach (String s in SolidIDs)
            {
                stream.Write(s);
            }
        }

        public void Decode(BinaryStream stream)
        {
            int temp;
            long ln;
            stream.Read(out temp);
            ErrorCode = temp;
            stream.Read(out ln);
            ObjectId = ln;
            stream.Read(out ln);
            TypeId = ln;
            stream.Read(out ln);
            Version = ln;
            // Clear first, so a reused result holds only what this stream carries.
            Attributes.Clear();
            stream.Read(out temp);
            string key, value;
            for (int i = 0; i < temp; ++i)
            {
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }
            SolidIDs.Clear();
            stream.Read(out temp);
            string s;
            for (int i = 0; i < temp; ++i)
            {
                stream.Read(out s);
                SolidIDs.Add(s);
            }
        }

        //
        // Properties
        //

        public int ErrorCode { get; set; }

        public long ObjectId { get; set; }

        public long TypeId { get; set; }

        public long Version { get; set; }

        public List<KeyValuePair<string, string>> Attributes { get; set; }

        public List<string> SolidIDs { get; set; }
    }
}
