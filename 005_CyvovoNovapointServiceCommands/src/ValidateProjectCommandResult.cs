using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Resultat af verificering af projekt kaldt
    /// </summary>
    public class ValidateProjectCommandResult : ICommandResult
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of <see cref="ValidateProjectCommandResult"/>
        /// </summary>
        public ValidateProjectCommandResult()
        {
            // The starting code is zero; InvalidFeatures defaults to 0 until Decode sets it.
            ErrorCode = 0;
        }

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            // InvalidFeatures comes before ErrorCode on the wire, and Decode reads them in that
            // same order.
            stream.Write(InvalidFeatures);
            stream.Write(ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            // One temporary int is reused for both fields; the read order alone decides which
            // value goes where.
            int a;
            stream.Read(out a);
            InvalidFeatures = a;
            stream.Read(out a);
            ErrorCode = a;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the antal invalide features.
        /// </summary>
        public int InvalidFeatures { get; set; }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public int ErrorCode { get; set; }

        #endregion
    }
}
