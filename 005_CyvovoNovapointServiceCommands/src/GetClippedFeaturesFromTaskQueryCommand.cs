/*
 * Carries a request for features from a named query on one task, clipped to the regions in a
 * location query. Encode writes the base fields, the task GUID, the query name and the regions,
 * and Decode reads them back in the same order. The result object is returned by Result but is not
 * part of this command's stream.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System;
    using Streaming;

    ///<summary>Get Clipped Features From Task Query Command</summary>
    public class GetClippedFeaturesFromTaskQueryCommand : NovapointCommandBase
    {
        /// <summary>
        /// Only Result exposes this object; neither Encode nor Decode in this class writes or reads
        /// it.
        /// </summary>
        private readonly GetClippedFeaturesFromTaskQueryCommandResult m_result = new GetClippedFeaturesFromTaskQueryCommandResult();

        ///<summary>Command invoke.</summary>
        ///<param name="invokerStrategy">Command invoke strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        ///<summary>GetClippedFeaturesFromTaskQueryCommand Result.</summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        ///<summary>Command Id.</summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.GET_CLIPPED_FEATURES_FROM_TASK_QUERY; }
        }

        ///<summary>Task GUID.</summary>
        public Guid TaskGuid { get; set; } = Guid.Empty;

        ///<summary>Load Query.</summary>
        public string QueryName { get; set; } = "";

        ///<summary> Location query. </summary>
        public LocationQuery ClippingRegions { get; set; } = new LocationQuery();

        ///<summary>Encode the GetClippedFeaturesFromTaskQueryCommand to stream</summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // The GUID is written through the stream's Guid overload rather than as a string, and
            // Decode reads it back with the matching Guid read.
            stream.Write(TaskGuid);
            stream.Write(QueryName);
            ClippingRegions.Encode(stream);
        }

        ///<summary>Decode the GetClippedFeaturesFromTaskQueryCommand from stream</summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            Guid guidValue;
            stream.Read(out guidValue);
            TaskGuid = guidValue;

            string valuestring;
            stream.Read(out valuestring);
            QueryName = valuestring;

            // A new LocationQuery is decoded and then assigned, so Decode replaces the regions
            // object instead of filling the one that was there.
            var locationQuery = new LocationQuery();
            locationQuery.Decode(stream);
            ClippingRegions = locationQuery;
        }
    }

}
