using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Reply listing feature types as id and name pairs, preceded by an error code.
    /// </summary>
    public class GetFeatureTypesInQueryCommandResult : ICommandResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetFeatureTypesInQueryCommandResult()
        {
            ErrorCode = -100;
            FeatureTypeList = new List<KeyValuePair<int, string>>();
        }

        /// <summary>
        /// Encode the result
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(FeatureTypeList.Count);
            // Each pair is written as an int id followed by its name string; duplicate ids are
            // written as given.
            foreach (KeyValuePair<int, string> item in FeatureTypeList)
            {
                stream.Write(item.Key);
                stream.Write(item.Value);
            }
        }

        /// <summary>
        /// Decode the result
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // The same local is reused; this first read is the error code, the second is the pair
            // count.
            ErrorCode = count;

            // Clearing keeps a reused result from accumulating pairs across decodes.
            FeatureTypeList.Clear();
            stream.Read(out count);
            string name;
            int id;
            for (int i = 0; i < count; i++)
            {
                stream.Read(out id);
                stream.Read(out name);
                FeatureTypeList.Add(new KeyValuePair<int, string>(id, name));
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
        public List<KeyValuePair<int, string>> FeatureTypeList
        {
            get;
            set;
        }

    }
}
