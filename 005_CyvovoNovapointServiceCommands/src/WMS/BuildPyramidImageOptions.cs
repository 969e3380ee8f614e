using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands.WMS
{
    /// <summary>
    /// How the map tile pyramid is built: tile size in pixels, number of levels, image format and
    /// the CRS of the tiles; streamed in that order.
    /// </summary>
    public class BuildPyramidImageOptions : IStreaming
    {
        public int TileSize { get; set; } = 256;

        public int Levels { get; set; } = 1;

        public string ImageFormat { get; set; } = "image/png";

        public string Crs { get; set; } = string.Empty;

        public void Encode(BinaryStream stream)
        {
            stream.Write(TileSize);
            stream.Write(Levels);
            stream.Write(ImageFormat);
            stream.Write(Crs);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out int tileSize);
            stream.Read(out int levels);
            stream.Read(out string format);
            stream.Read(out string crs);
            TileSize = tileSize;
            Levels = levels;
            ImageFormat = format;
            Crs = crs;
        }
    }
}
