/*
 * Sends a request about features with several geometries: a mode, a task GUID, a composite
 * geometry set and a list of object IDs, followed by the embedded result. Encode and Decode walk
 * these fields in the same order after the base header. Decode clears ObjectIds before refilling
 * it, so decoding twice does not accumulate IDs.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Geometry;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class FeaturesWithMultipleGeometriesCommand : NovapointCommandBase
    {
        #region methods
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
            get
            {
                return CommandIds.FEATURE_WITH_MULTIPLE_GEOMETRIES;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(this.Mode);
            // The GUID travels as its string form; Decode parses it with the Guid constructor,
            // which throws FormatException on text that isn't a GUID.
            stream.Write(this.TaskGUID.ToString());
            this.Geometries.Encode(stream);
            // The ID list is length-prefixed: the count first, then each string, e.g. ["a","b"] is
            // written as 2, a, b.
            stream.Write(this.ObjectIds.Count);
            foreach (var id in this.ObjectIds)
                stream.Write(id);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            
            int tempInt = 0;
            string tempString = string.Empty;

            stream.Read(out tempInt);
            this.Mode = tempInt;

            stream.Read(out tempString);
            this.TaskGUID = new Guid(tempString);

            // The geometry set decodes into the existing instance, between the task GUID and the
            // ID list, matching Encode.
            this.Geometries.Decode(stream);

            this.ObjectIds.Clear();
            int num = 0;
            stream.Read(out num);
            for (int i = 0; i < num; i++)
            {
                string id;
                stream.Read(out id);
                this.ObjectIds.Add(id);
            }

            m_result.Decode(stream);
        }
        #endregion

        #region properties

        public int Mode { get; set; }

        public Guid TaskGUID { get; set; } = Guid.Empty;

        public NDAPI_CompositeGeometryWithAttributes Geometries { get; set; } = new NDAPI_CompositeGeometryWithAttributes();

        public List<string> ObjectIds { get; set; } = new List<string>();

        #endregion

        /// <summary>
        /// readonly, so the object returned by Result is the same one that Encode and Decode fill.
        /// </summary>
        private readonly FeaturesWithMultipleGeometriesCommandResult m_result = new FeaturesWithMultipleGeometriesCommandResult();
    }
}
