using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Result returned with GenericFeatureToTempQuadriCommand, laid out like the generic feature
    /// result: an error code, an object ID, a type ID, a version, then attribute pairs as a count
    /// followed by alternating keys and values. Decode reads in Encode's order and clears
    /// Attributes before refilling it, so repeated decodes do not accumulate pairs.
    /// </summary>
    public class GenericFeatureToTempQuadriCommandResult : ICommandResult
    {
        public GenericFeatureToTempQuadriCommandResult()
        {
            // -100 marks a result not yet decoded or set; the IDs and Version start at zero.
            ErrorCode = -100;
            Attributes = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Кодирует команду в поток
        /// </summary>
        /// <param name="stream">Поток для кодирования</param>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);

            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);

            // The count is written before the pairs so Decode knows how many key and value reads
            // follow; Attributes must be non-null here.
            int tmpCnt = Attributes.Count;
            stream.Write(tmpCnt);

            foreach (KeyValuePair<string, string> pair in Attributes)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value);
            }
        }

        /// <summary>
        /// Деокдирует команду
        /// </summary>
        /// <param name="stream">Поток для декодирования</param>
        public void Decode(BinaryStream stream)
        {
            {
                int tmpInt;
                stream.Read(out tmpInt);
                ErrorCode = tmpInt;

                long tmpLong;
                stream.Read(out tmpLong);
                ObjectId = tmpLong;

                stream.Read(out tmpLong);
                TypeId = tmpLong;

                stream.Read(out tmpLong);
                Version = tmpLong;

                Attributes.Clear();
                stream.Read(out tmpInt);

                // Each iteration consumes two strings, key then value, matching the Encode loop; a
                // count of 0 leaves an empty list.
                for (int i = 0; i < tmpInt; ++i)
                {
                    string key, value;
                    stream.Read(out key);
                    stream.Read(out value);
                    Attributes.Add(new KeyValuePair<string, string>(key, value));
                }
            }
        }

        public int ErrorCode
        {
            get;
            set;
        }

        public long ObjectId
        {
            get;
            set;
        }

        public long TypeId
        {
            get;
            set;
        }

        public long Version
        {
            get;
            set;
        }

        public List<KeyValuePair<string, string>> Attributes
        {
            get;
            set;
        }
    }
}
