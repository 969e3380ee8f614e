using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// CommandResult for a GetCrossSectionFeaturesCommand
    /// </summary>
    public class GetCrossSectionFeaturesCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetCrossSectionFeaturesCommandResult()
        {
            // -100 is the value a result keeps when no reply has been decoded into it.
            ErrorCode = -100;
            SectionData = new List<GetLongAndCrossSectionsData>();
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            // The error code comes first here, unlike the boundary results that put it last;
            // Decode must match.
            stream.Write(ErrorCode);
            stream.Write(SectionData.Count);
            foreach (GetLongAndCrossSectionsData item in SectionData)
                item.Encode(stream);
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {
            // The same int local first holds the error code, then the section count.
            int count;
            stream.Read(out count);
            ErrorCode = count;

            // Clearing before the loop makes Decode replace any earlier sections instead of
            // appending to them.
            SectionData.Clear();
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                GetLongAndCrossSectionsData data = new GetLongAndCrossSectionsData();
                data.Decode(stream);
                SectionData.Add(data);
            }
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
        public List<GetLongAndCrossSectionsData> SectionData
        {
            get;
            set;
        }

    }
}
