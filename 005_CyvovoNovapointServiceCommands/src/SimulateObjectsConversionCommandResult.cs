/*
 * Returns the error code and the list of converted objects from a conversion simulation. They
 * stream as the int code, the object count, then each object's own encoding.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result for the command <see cref="SimulateObjectsConversionCommand"/>.
    /// </summary>
    public class SimulateObjectsConversionCommandResult : ICommandResult, IStreaming
    {
        #region Ctor
        /// <summary>
        /// Constructor.
        /// </summary>
        public SimulateObjectsConversionCommandResult()
        {
            // Only the list is set here; ErrorCode keeps the int default of 0.
            ObjectsConverted = new List<ObjectConverted>();
        }
        #endregion Ctor

        /// <summary>Error code nominal = 0.</summary>
        public int ErrorCode { get; set; }

        /// <summary>List of converted objects.</summary>
        public List<ObjectConverted> ObjectsConverted { get; set;}

        #region Streaming

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // The count comes before the items so Decode knows how many ObjectConverted entries to
            // read; an empty list writes just 0.
            stream.Write(ObjectsConverted.Count);
            foreach (var oc in ObjectsConverted)
            {
                oc.Encode(stream);
            }
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            int tmp;
            stream.Read(out tmp);
            ErrorCode = tmp;

            // Cleared so that a repeated Decode replaces the list instead of appending to it.
            ObjectsConverted.Clear();
            // tmp is reused here after carrying the error code.
            stream.Read(out tmp);
            for (int i = 0; i < tmp; ++i)
            {
                var res = new ObjectConverted();
                res.Decode(stream);
                ObjectsConverted.Add(res);
            }
        }
        #endregion Streaming

    }
}
