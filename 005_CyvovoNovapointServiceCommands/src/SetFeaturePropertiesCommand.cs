/*
 * Sends a feature id and a list of key/value attributes as one command, then carries back a
 * result. Encode writes the base header, the 64-bit object id, the attribute count and each key
 * and value, then the embedded result. Decode must read the same fields in the same order, and it
 * ends by decoding the result from the tail of the stream.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command to set the attribute of a feature.
    /// </summary>
    public class SetFeaturePropertiesCommand : NovapointCommandBase
    {
        #region Ctor

        /// <inheritdoc />
        public SetFeaturePropertiesCommand() 
        {
            // With object id 0 and an empty list, a fresh command encodes as 0 followed by a count
            // of 0.
            ObjectId = 0;
            FeatureIdAttributes = new List<KeyValuePair<string, string>>();
        }
        #endregion Ctor

        #region Properties

        /// <summary>Feature object Id.</summary>

        public Int64 ObjectId { get ; set; }
        /// <summary>
        /// Feature id as defined by data model objects id
        /// </summary>
        public List<KeyValuePair<string, string>> FeatureIdAttributes { get; set; }
        #endregion Properties

        #region Fields
        /// <summary>
        /// Created together with the command, so Result and both stream methods always have an
        /// instance to work on.
        /// </summary>
        private SetFeaturePropertiesCommandResult m_result = new SetFeaturePropertiesCommandResult();
        #endregion Fields

        #region Command implementation

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.SET_FEATURE_PROPERTIES;
        #endregion Command implementation

        #region Streaming

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // Written as a 64-bit value, so Decode reads it back into a long.
            stream.Write(ObjectId);
            stream.Write(FeatureIdAttributes.Count);
            foreach (var o in FeatureIdAttributes)
            {
                stream.Write(o.Key);
                stream.Write(o.Value);
            }
            // The result is appended after the attributes, so it is the last thing read back.
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int n;
            string key, value;
            long tmp;
            stream.Read(out tmp);
            ObjectId = tmp;
            stream.Read(out n);
            // Clearing before refilling means that decoding twice does not duplicate attributes.
            FeatureIdAttributes.Clear();
            for (var i = 0; i < n; i++)
            {
                stream.Read(out key);
                stream.Read(out value);
                FeatureIdAttributes.Add(new KeyValuePair<string, string>(key,value));
            }

            m_result.Decode(stream);
        }
        #endregion Streaming
    }
}
