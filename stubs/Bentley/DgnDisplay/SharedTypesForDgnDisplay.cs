// Stands in for the CAD platform's EC objects and geometry (Bentley.ECObjects, Bentley.GeometryNET) as far as the
// text-editor/view UI (003) needs them: it imports the EC namespaces without naming their types (markers, as a
// namespace only exists through a type) and keeps a 2D point. To be reconciled with the full EC/geometry stand-in.
namespace Bentley.ECObjects.Schema
{
    internal static class DgnDisplayNamespaceMarker { }
}

namespace Bentley.ECObjects.Instance
{
    internal static class DgnDisplayNamespaceMarker { }
}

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
