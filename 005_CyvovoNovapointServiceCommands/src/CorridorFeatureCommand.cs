/*
 * Carries a corridor feature request: a mode, task GUID, object id, string attribute pairs, a top
 * and a bottom TinSurface, an update mode and a LegacyType value, followed by its result. Encode
 * writes the base fields and then these fields in that order, with each surface encoding itself
 * and LagacyType cast to int. Decode reads the same sequence and casts the int back. The result
 * lives in a public settable property and is decoded through Result, so replacing it changes what
 * both Encode and Decode use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

using Cyvovo.Novapoint.Service.Geometry;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CorridorFeatureCommand : NovapointCommandBase
    {
        public CorridorFeatureCommand()
        {
            Attributes = new List<KeyValuePair<string, string>>();
            // Both surfaces are created up front because Encode and Decode call straight into
            // them.
            TopSurface = new TinSurface();
            BottomSurface = new TinSurface();
            m_result = new CorridorFeatureCommandResult();
        }

        public override CommandIds CommandId { get { return CommandIds.CORRIDOR_FEATURE; } }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Mode);
            stream.Write(TaskGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> entry in Attributes)
            {
                stream.Write(entry.Key);
                stream.Write(entry.Value);
            }
            TopSurface.Encode(stream);
            BottomSurface.Encode(stream);
            stream.Write(UpdateMode);
            // The enum travels as its underlying int, and Decode casts that int straight back to
            // LegacyType.
            stream.Write((int)LagacyType);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int temp;
            stream.Read(out temp);
            Mode = temp;
            string taskString;
            stream.Read(out taskString);
            TaskGUID = new Guid(taskString);
            long ln;
            stream.Read(out ln);
            ObjectId = ln;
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
            stream.Read(out temp);
            UpdateMode = temp;
            stream.Read(out temp);
            LagacyType = (LegacyType)temp;
            // Result returns m_result, so this decodes into the same object that Encode writes
            // from.
            Result.Decode(stream);
        }

        //
        // Properties
        //

        public int Mode { get; set; }

        public Guid TaskGUID { get; set; }

        public long ObjectId { get; set; }

        public List<KeyValuePair<string, string>> Attributes { get; set; }

        public TinSurface TopSurface { get; set; }

        public TinSurface BottomSurface { get; set; }

        public int UpdateMode { get; set; }

        public LegacyType LagacyType { get; set; }

        public CorridorFeatureCommandResult m_result {get ; set;}
    }
}
