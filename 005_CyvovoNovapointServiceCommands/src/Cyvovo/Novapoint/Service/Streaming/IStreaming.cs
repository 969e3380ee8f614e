namespace Cyvovo.Novapoint.Service.Streaming
{
    /// <summary>
    /// Interface for object that can be streamed to/from a binary stream.
    /// </summary>
    public interface IStreaming
    {
        /// <summary>
        /// Encodes a class instance into a stream of binary data
        /// </summary>
        /// <param name="stream"></param>
        void Encode(BinaryStream stream);

        /// <summary>
        /// Decodes a BinaryStream into a class instance
        /// </summary>
        /// <param name="stream"></param>
        void Decode(BinaryStream stream);
    }
}
