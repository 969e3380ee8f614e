/*
 * Defines a request for locational attributes of a list of feature ids, plus a result that pairs
 * each id with its list of attributes. The request streams the base header, a count and each
 * FeatureId. Unlike most commands here, it does not append its result to that stream. The result
 * streams its error code, the pair count, and then for each pair the FeatureId, an attribute count
 * and the attributes. Attributes are read back through LocationalAttributeBase.CreateFromStream,
 * and null returns are dropped.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.LocationalAttributes;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetLocationalAttributesCommand : NovapointCommandBase
    {
        public GetLocationalAttributesCommand()
        {
        }

        /// <summary>
        /// A get-only auto-property set once by its initializer, so Result refers to the same
        /// result object for the command's whole lifetime.
        /// </summary>
        public override ICommandResult Result { get; } = new GetLocationalAttributesCommandResult();

        /// <summary>
        /// Starts empty rather than null, so Encode on a fresh command writes a count of 0.
        /// </summary>
        public List<FeatureId> FeatureIds { get; set; } = new List<FeatureId>();

        public override CommandIds CommandId => CommandIds.GET_LOCATIONAL_ATTRIBUTES_COMMAND;

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // Unlike the other commands here, Invoke rejects a null strategy with
            // ArgumentNullException instead of failing on the call.
            if (invokerStrategy == null)
            {
                throw new ArgumentNullException(nameof(invokerStrategy));
            }

            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Only the request ids are streamed. The result is not written here and Decode does not
        /// read it, so the result travels separately from this command's stream.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(FeatureIds.Count);

            foreach (FeatureId featureId in FeatureIds)
            {
                featureId.Encode(stream);
            }
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int listCount;
            stream.Read(out listCount);

            // Clearing before the loop makes decoding replace existing ids instead of adding to
            // them.
            FeatureIds.Clear();

            for (int i = 0; i < listCount; i++)
            {
                FeatureId featureId = new FeatureId();
                featureId.Decode(stream);
                FeatureIds.Add(featureId);
            }
        }
    }

    public class GetLocationalAttributesCommandResult : ICommandResult, Cyvovo.Novapoint.Service.Streaming.IStreaming
    {
        public GetLocationalAttributesCommandResult()
        {
        }

        public int ErrorCode { get; set; }

        /// <summary>
        /// Each tuple pairs one feature id with its attributes, and an inner list may be empty.
        /// </summary>
        public List<Tuple<FeatureId, List<LocationalAttributeBase>>> LocationalAttributes { get; set; } = new List<Tuple<FeatureId, List<LocationalAttributeBase>>>();

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);

            stream.Write(LocationalAttributes.Count);

            foreach (Tuple<FeatureId, List<LocationalAttributeBase>> locationalAttributeList in LocationalAttributes)
            {
                locationalAttributeList.Item1.Encode(stream);
                // The count written is the full size of Item2, including every entry in the list.
                stream.Write(locationalAttributeList.Item2.Count);

                foreach (LocationalAttributeBase locationalAttribute in locationalAttributeList.Item2)
                    locationalAttribute.Encode(stream);

            }
        }

        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);
            ErrorCode = errorCode;

            int listCount;
            stream.Read(out listCount);

            // Clearing first means a decode into a reused result replaces the previous pairs.
            LocationalAttributes.Clear();

            for (int i = 0; i < listCount; i++)
            {
                FeatureId featureId = new FeatureId();
                featureId.Decode(stream);

                int itemCount;
                stream.Read(out itemCount);

                var locationalAttributes = new List<LocationalAttributeBase>();

                for (int j = 0; j < itemCount; j++)
                {
                    // A null from CreateFromStream is skipped without stopping the loop. The
                    // decoded list can therefore be shorter than itemCount: for example, 3 entries
                    // read with one null gives a list of 2.
                    var locationalAttribute = LocationalAttributeBase.CreateFromStream(stream);
                    if (locationalAttribute != null)
                        locationalAttributes.Add(locationalAttribute);
                }

                LocationalAttributes.Add(new Tuple<FeatureId, List<LocationalAttributeBase>>(featureId, locationalAttributes));
            }
        }

    }
}
