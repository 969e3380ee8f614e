/*
 * Carries a composite-solid feature request across a BinaryStream: a mode, a task GUID, an object
 * id, string attribute pairs, a list of solid ids, and then its result object. Encode writes the
 * base-class fields first, then these fields, then the result. Decode reads them back in exactly
 * the same order, so the two methods must always change together. Invoke passes the command, typed
 * as this class, to the invoker strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

using Cyvovo.Novapoint.Service.Geometry;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CompositeSolidFeatureCommand : NovapointCommandBase
    {
        /// <summary>
        /// Created once in the constructor and then reused. Decode fills this same object in place,
        /// so Result keeps returning one instance.
        /// </summary>
        private CompositeSolidFeatureCommandResult m_result;
        public CompositeSolidFeatureCommand()
        {
            // The lists start empty rather than null, so Encode can write a count of 0 without any
            // checks.
            Attributes = new List<KeyValuePair<string, string>>();
            SolidIDs = new List<string>();
            m_result = new CompositeSolidFeatureCommandResult();
        }
        
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.COMPOSITE_SOLID_FEATURE; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // Wire order is Mode, the task GUID as text, ObjectId, the attribute count and pairs,
            // the solid-id count and ids, and finally the result.
            stream.Write(Mode);
            stream.Write(TaskGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(Attributes.Count);
            // Each pair is written as key then value; for example, two attributes write 2, k1, v1,
            // k2, v2.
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
            // Result
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string taskString;
            int temp;
            stream.Read(out temp);
            Mode = temp;
            stream.Read(out taskString);
            // new Guid(string) throws FormatException if the text is not a GUID, and the remaining
            // fields are then left unread.
            TaskGUID = new Guid(taskString);
            long ln;
            stream.Read(out ln);
            ObjectId = ln;
            // Clearing before reading makes Decode replace the list rather than append to it, so
            // decoding twice does not duplicate entries.
            Attributes.Clear();
            stream.Read(out temp);
            string key, value;
            for (int i = 0; i < temp; ++i )
            {
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key,value));
            }
            SolidIDs.Clear();
            stream.Read(out temp);
            string s;
            for (int i = 0; i < temp; ++i )
            {
                stream.Read(out s);
                SolidIDs.Add(s);
            }
            // Result
            m_result.Decode(stream);
        }

        //
        // Properties
        //

        public int Mode { get; set; }

        public Guid TaskGUID { get; set; }

        public long ObjectId { get; set; }

        public List<KeyValuePair<string, string>> Attributes { get; set; }

        public List<string> SolidIDs { get; set; }

        public int UpdateMode { get; set; }
    }
}
