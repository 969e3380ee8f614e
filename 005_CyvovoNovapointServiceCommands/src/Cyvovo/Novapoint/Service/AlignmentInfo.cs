/*
 * Holds one alignment's name, object id and station range, writes them to a binary stream and
 * reads them back in the same order.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// One alignment of the model: name, object id and station range; streamed in that order.
    /// </summary>
    public class AlignmentInfo : IStreaming
    {
        public string Name { get; set; } = string.Empty;

        public long ObjectId { get; set; }

        public double StartStation { get; set; }

        public double EndStation { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(Name);
            stream.Write(ObjectId);
            stream.Write(StartStation);
            stream.Write(EndStation);
        }

        public void Decode(BinaryStream stream)
        {
            // All four values are read into locals first, so if a read throws, the properties keep
            // their earlier values and are never half overwritten.
            stream.Read(out string name);
            stream.Read(out long objectId);
            stream.Read(out double start);
            stream.Read(out double end);
            Name = name;
            ObjectId = objectId;
            StartStation = start;
            EndStation = end;
        }
    }
}
