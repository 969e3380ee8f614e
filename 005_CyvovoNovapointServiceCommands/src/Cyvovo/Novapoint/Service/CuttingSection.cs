using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// One extra section line to cut, given by its station and its two end points; streamed
    /// station, start, end.
    /// </summary>
    public class CuttingSection : IStreaming
    {
        public double Station { get; set; }

        public Point Start { get; set; } = new Point();

        public Point End { get; set; } = new Point();

        public void Encode(BinaryStream stream)
        {
            stream.Write(Station);
            Start.Encode(stream);
            End.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out double station);
            Station = station;
            Start = new Point();
            Start.Decode(stream);
            End = new Point();
            End.Decode(stream);
        }
    }
}
