// Stands in for the CAD platform's geometry (Bentley.GeometryNET) as far as the text-editor/view UI (003) needs it:
// a 2D point. (The EC namespaces it imports are in ../EC/ECObjects.cs.)
namespace Bentley.GeometryNET
{
    /// <summary>A point in the plane.</summary>
    public struct DPoint2d
    {
        public double X;
        public double Y;

        public DPoint2d (double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
