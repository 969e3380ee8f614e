/*
 * Sends locational attributes for a set of features, each feature paired with its own list of
 * attributes, and returns an error code. Encode writes the header and the number of features, then
 * for each feature its identifier, its attribute count and each attribute's encoding. Decode reads
 * the same nesting and builds each attribute through LocationalAttributeBase.CreateFromStream. The
 * command does not write the result, which handles its error code through its own Encode and
 * Decode.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System;
    using System.Collections.Generic;
    using Cyvovo.Novapoint.Service.LocationalAttributes;
    using Cyvovo.Novapoint.Service.Streaming;

    public class SetLocationalAttributesCommand : NovapointCommandBase
    {
        /// <summary>
        /// Starts as an empty list, so Encode writes a count of 0 for a new command.
        /// </summary>
        public List<Tuple<FeatureId, List<LocationalAttributeBase>>> LocationalAttributes { get; set; } = new List<Tuple<FeatureId, List<LocationalAttributeBase>>>();

        /// <summary>
        /// The result is fixed at construction, so this getter returns the same object every time.
        /// </summary>
        public override ICommandResult Result { get; } = new SetLocationalAttributesCommandResult();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            if (invokerStrategy == null)
            {
                throw new ArgumentNullException(nameof(invokerStrategy));
            }

            invokerStrategy.Invoke(this);
        }

        public override CommandIds CommandId { get { return CommandIds.SET_LOCATIONAL_ATTRIBUTES_COMMAND; } }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // Encode number of features with attributes
            stream.Write(LocationalAttributes.Count);

            // Encode each feature and its attributes
            foreach (var featureLocationalAttributesPair in LocationalAttributes)
            {
                // Encode feature identifier
                featureLocationalAttributesPair.Item1.Encode(stream);

                // Encode number of attributes for feature
                stream.Write(featureLocationalAttributesPair.Item2.Count);

                // Encode attributes
                foreach (var locationalAttribute in featureLocationalAttributesPair.Item2)
                {
                    locationalAttribute.Encode(stream);
                }
            }
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            // Decode number of features with attributes
            stream.Read(out int numberOfFeaturesWithAttributes);

            // Decode each feature and its attributes
            LocationalAttributes.Clear();
            // For example, two features with 3 and 1 attributes are read as 2, then an id, 3 and
            // three attributes, then an id, 1 and one attribute.
            for (int indexFeatureWithAttributes = 0; indexFeatureWithAttributes < numberOfFeaturesWithAttributes; indexFeatureWithAttributes++)
            {
                // Decode feature identifier
                FeatureId featureId = new FeatureId();
                // The identifier decodes into the new FeatureId created just above.
                featureId.Decode(stream);

                // Decode number of attributes for feature
                stream.Read(out int numberOfAttributes);

                // Decode attributes
                List<LocationalAttributeBase> locationalAttributes = new List<LocationalAttributeBase>();
                for (int indexAttribute = 0; indexAttribute < numberOfAttributes; indexAttribute++)
                {
                    // Each attribute comes from the static factory on the base type rather than
                    // being decoded into an existing instance.
                    var newAttribute = LocationalAttributeBase.CreateFromStream(stream);

                    // A null from the factory is skipped, so a feature's decoded list can be
                    // shorter than numberOfAttributes.
                    if (newAttribute != null)
                    {
                        locationalAttributes.Add(newAttribute);
                    }
                }

                // Add feature and its attributes to command feature-attribute list
                LocationalAttributes.Add(new Tuple<FeatureId, List<LocationalAttributeBase>>(featureId, locationalAttributes));
            }
        }

    }

    public class SetLocationalAttributesCommandResult : ICommandResult
    {
        public int ErrorCode { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out int localInt);
            ErrorCode = localInt;
        }
    }
}
