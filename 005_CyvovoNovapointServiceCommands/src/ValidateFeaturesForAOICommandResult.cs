using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Resultat af validering af features
    /// </summary>
    public class ValidateFeaturesForAOICommandResult : ICommandResult
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of <see cref="ValidateFeaturesForAOICommandResult"/>
        /// </summary>
        public ValidateFeaturesForAOICommandResult()
        {
            // Starts empty so an encoded result with nothing added writes a count of 0, followed
            // by the error code.
            Features = new List<Tuple<int, int, int>>();
            ErrorCode = 0;
        }

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            // Layout is count, then three ints per feature, then the error code; Decode reads in
            // exactly this order.
            stream.Write(Features.Count);
            foreach (var feature in Features)
            {
                stream.Write(feature.Item1);
                stream.Write(feature.Item2);
                stream.Write(feature.Item3);
            }
            stream.Write(ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            // Clears before reading so a reused result holds only the decoded features.
            Features.Clear();

            int count;
            stream.Read(out count);
            for (var i = 0; i < count; i++)
            {
                int a, b, c;
                stream.Read(out a);
                stream.Read(out b);
                stream.Read(out c);
                Features.Add(new Tuple<int, int, int>(a,b,c));
            }

            int errorCode;
            stream.Read(out errorCode);
            ErrorCode = errorCode;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the list of features (Novapoint ObjectId, Novapoint Attribute-group, Novapoint Attribute)).
        /// </summary>
        public List<Tuple<int, int, int>> Features { get;  set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public int ErrorCode { get; set; }

        #endregion
    }
}
