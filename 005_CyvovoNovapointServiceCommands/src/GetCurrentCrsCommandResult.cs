/*
 * Holds a result made of an error code and three CRS ids, the projected, vertical and compound
 * ones, each a plain int. Encode and Decode move them in the same fixed order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetCurrentCrsCommandResult : ICommandResult
    {
        /// <summary>
        /// All four values stay at zero until Decode or a setter replaces them.
        /// </summary>
        public GetCurrentCrsCommandResult ()
        {
            this.ErrorCode          = 0;
            this.ProjectedCrsId     = 0;
            this.VerticalCrsId      = 0;
            this.CompoundCrsId      = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.ErrorCode);
            stream.Write (this.ProjectedCrsId);
            stream.Write (this.VerticalCrsId);
            stream.Write (this.CompoundCrsId);
        }

        /// <summary>
        /// Reads in the exact order Encode writes: ErrorCode, ProjectedCrsId, VerticalCrsId,
        /// CompoundCrsId. The stream has no field tags, so swapping two reads would swap the values
        /// without any error.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int v;
            stream.Read(out v);
            this.ErrorCode = v;

            stream.Read(out v);
            this.ProjectedCrsId = v;

            stream.Read(out v);
            this.VerticalCrsId = v;

            stream.Read(out v);
            this.CompoundCrsId = v;
        }

        public int ErrorCode { get; set; }

        public int ProjectedCrsId { get; set; }

        public int VerticalCrsId { get; set; }

        public int CompoundCrsId { get; set; }

    }
}
