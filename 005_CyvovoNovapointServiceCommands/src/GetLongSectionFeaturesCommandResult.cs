using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for a GetLongSectionFeaturesCommand
    /// </summary>
    public class GetLongSectionFeaturesCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetLongSectionFeaturesCommandResult()
        {
            // -100 marks a result into which no reply has been decoded.
            ErrorCode = -100;
            // A single section here, unlike the list used for cross sections.
            SectionData = new GetLongAndCrossSectionsData();
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // Decode reads the section straight after the error code, so the two stay in this
            // order.
            SectionData.Encode(stream);
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {
            int i;
            stream.Read(out i);
            ErrorCode = i;

            // Decodes into the existing SectionData, which must not be null.
            SectionData.Decode(stream);
        }

        /// <summary>
        /// Gets or sets the error code of the operation
        /// </summary>
        public int ErrorCode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the query result
        /// </summary>
        public GetLongAndCrossSectionsData SectionData
        {
            get;
            set;
        }

    }
}
