/*
 * Sends a list of feature triples to be validated and carries the validation result in the same
 * stream. Each triple is written as three ints after a count. Decode clears the list, rebuilds it
 * in the same order and then decodes the result.
 */
using System;
using System.Collections.Generic;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Implementation af ICommnad til validering af features i Novapoint.
    /// </summary>
    public class ValidateFeaturesForAOICommand : NovapointCommandBase
    {
        private ValidateFeaturesForAOICommandResult m_result = new ValidateFeaturesForAOICommandResult();

        /// <summary>
        /// Opretter instans af <see cref="ValidateFeaturesForAOICommand"/>.
        /// </summary>
        public ValidateFeaturesForAOICommand()
        {
            // Features must be non-null because Encode reads Features.Count, so assigning null
            // after construction makes Encode throw.
            Features = new List<Tuple<int, int, int>>();
        }

        #region Implementering af ICommand
        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.VALIDATE_FEATURES_FOR_AOI;

        /// <inheritdoc />
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);

            // Layout: the count, then Item1, Item2, Item3 for each entry. For example, a single
            // feature (10, 2, 5) is written as 1, 10, 2, 5.
            stream.Write(Features.Count);
            foreach (var feature in Features)
            {
                stream.Write(feature.Item1);
                stream.Write(feature.Item2);
                stream.Write(feature.Item3);
            }

            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            // Clearing first means a reused command holds only the decoded features, not the
            // earlier ones plus the new.
            Features.Clear();

            int count;
            stream.Read(out count);
            for (var i = 0; i < count; i++)
            {
                int a, b, c;
                stream.Read(out a);
                stream.Read(out b);
                stream.Read(out c);
                Features.Add(new Tuple<int, int, int>(a, b, c));
            }

            // The result is decoded after the features, matching the order Encode writes them.
            m_result.Decode(stream);
        }

        #endregion

        /// <summary>
        /// Gets or sets the list of features (Novapoint ObjectId, Novapoint Attribute-group, Novapoint Attribute)).
        /// </summary>
        public List<Tuple<int, int, int>> Features { get; set; }
    }
}
