/*
 * Writes a feature's type id, id and version id to a binary stream and reads them back in the same
 * order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// Identifies a feature by type, id and version; streamed in that order.
    /// </summary>
    public class FeatureId : IStreaming
    {
        public int TypeId { get; set; }

        public int Id { get; set; }

        public short VersionId { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(TypeId);
            stream.Write(Id);
            stream.Write(VersionId);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out int typeId);
            stream.Read(out int id);
            // VersionId is a short, so Encode uses the short Write overload; reading any other
            // type here would shift every later field.
            stream.Read(out short versionId);
            TypeId = typeId;
            Id = id;
            VersionId = versionId;
        }
    }
}
