/*
 * Sends a preserve mode and a list of object id strings for design shape features. Encode writes
 * the mode as an int, then the list count and each id, then the result; Decode reads the same
 * order and refills the existing list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;
using static Cyvovo.Novapoint.Service.Commands.PreserveDesignShapeFeaturesCommand;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class PreserveDesignShapeFeaturesCommand : NovapointCommandBase
    {

        private readonly PreserveDesignShapeFeaturesCommandResult m_result = new
            PreserveDesignShapeFeaturesCommandResult();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.PRESERVE_FEATURES_DESIGN_SHAPES; }
        }

        public PreserveMode Mode { get; set; }
        public List<string> ObjectIds { get; set; } = new List<string>();

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The mode is cast to int, so the enum's numbers 1 to 3 are the wire values; a new
            // command's Mode is 0, which matches none of them, until it is set.
            stream.Write((int)this.Mode);
            stream.Write(ObjectIds.Count);
            foreach (var objectId in ObjectIds)
            {
                stream.Write(objectId);
            }
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int modeInt = 0;
            stream.Read(out modeInt);
            Mode = (PreserveMode)modeInt;
            // Cleared first so that ids from an earlier decode are not kept; ObjectIds must be
            // non-null, which its initializer ensures unless a caller replaces it.
            ObjectIds.Clear();
            int count;
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                string objid;
                stream.Read(out objid);
                ObjectIds.Add(objid);
            }
            m_result.Decode(stream);
        }

        #region Nested

        public enum PreserveMode
        {
            SET_OBJECT_LIST = 1,
            DELETE_REMAINING_OBJECTS = 2,
            CLEAR_OBJECT_LIST = 3
        }

        #endregion
    }
}
