using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// A plain 3D point streamed as three doubles X, Y, Z with no geometry header.
    /// </summary>
    public class Point : IStreaming
    {
        public double X;
        public double Y;
        public double Z;

        public Point() { }

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public virtual void Encode(BinaryStream stream)
        {
            stream.Write(X);
            stream.Write(Y);
            stream.Write(Z);
        }

        public virtual void Decode(BinaryStream stream)
        {
            stream.Read(out X);
            stream.Read(out Y);
            stream.Read(out Z);
        }
    }
}
