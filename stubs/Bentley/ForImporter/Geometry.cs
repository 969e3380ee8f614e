// Stand-in for the parts of the CAD platform framework's geometry library (Bentley.Geometry,
// Bentley.Geometry.Common) that the importer/exporter plug-in (008) uses beside what the navigator uses:
// rays, placements, the arc, polygon and chain interfaces, point and angle arithmetic, and the builders of
// line strings, polygons and chains.
using System;
using System.Collections.Generic;
using Bentley.Geometry.Common;

namespace Bentley.Geometry
{
    public partial struct DPoint3d
    {
        public double Distance(ref DPoint3d other)
        {
            double dx = other.x - x, dy = other.y - y, dz = other.z - z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public double DistanceXY(ref DPoint3d other)
        {
            double dx = other.x - x, dy = other.y - y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public partial struct DVector3d
    {
        public double x { get { return X; } }
        public double y { get { return Y; } }
        public double z { get { return Z; } }

        /// <summary>The horizontal vector of that length in that direction.</summary>
        public static DVector3d FromPolar(double length, Angle angle)
        {
            return new DVector3d(length * Math.Cos(angle.Radians), length * Math.Sin(angle.Radians), 0.0);
        }
    }

    public partial struct Angle
    {
        public static Angle operator +(Angle a, Angle b) { return FromRadians(a.Radians + b.Radians); }

        public static Angle operator -(Angle a, Angle b) { return FromRadians(a.Radians - b.Radians); }

        public static Angle operator *(Angle a, double factor) { return FromRadians(a.Radians * factor); }
    }

    /// <summary>A ray: an origin and a direction; fraction 1 is origin plus direction.</summary>
    public struct DRay3d
    {
        public DPoint3d Origin;
        public DVector3d Direction;

        public DRay3d(ref DPoint3d origin, ref DPoint3d target)
        {
            Origin = origin;
            Direction = new DVector3d(ref origin, ref target);
        }

        public DRay3d(ref DPoint3d origin, ref DVector3d direction)
        {
            Origin = origin;
            Direction = direction;
        }

        public DPoint3d PointAtFraction(double fraction)
        {
            return new DPoint3d(Origin.x + fraction * Direction.X, Origin.y + fraction * Direction.Y, Origin.z + fraction * Direction.Z);
        }

        /// <summary>
        /// The point of the ray nearest to the point in plan; unless extended, it is held between fraction 0
        /// and 1. A ray of no length gives its origin.
        /// </summary>
        public void ClosestFractionAndPointXY(ref DPoint3d point, bool extend, out double fraction, out DPoint3d closest)
        {
            double dd = Direction.X * Direction.X + Direction.Y * Direction.Y;
            fraction = dd == 0.0 ? 0.0 : ((point.x - Origin.x) * Direction.X + (point.y - Origin.y) * Direction.Y) / dd;
            if (!extend)
                fraction = Math.Max(0.0, Math.Min(1.0, fraction));
            closest = PointAtFraction(fraction);
        }

        /// <summary>Where two rays' lines cross in plan; false when they are parallel.</summary>
        public static bool IntersectXY(ref DRay3d rayA, ref DRay3d rayB, out double fractionA, out DPoint3d pointA, out double fractionB, out DPoint3d pointB)
        {
            double cross = rayA.Direction.X * rayB.Direction.Y - rayA.Direction.Y * rayB.Direction.X;
            double scale = Math.Sqrt((rayA.Direction.X * rayA.Direction.X + rayA.Direction.Y * rayA.Direction.Y) * (rayB.Direction.X * rayB.Direction.X + rayB.Direction.Y * rayB.Direction.Y));
            if (scale == 0.0 || Math.Abs(cross) <= 1.0e-12 * scale)
            {
                fractionA = fractionB = 0.0;
                pointA = rayA.Origin;
                pointB = rayB.Origin;
                return false;
            }
            double dx = rayB.Origin.x - rayA.Origin.x, dy = rayB.Origin.y - rayA.Origin.y;
            fractionA = (dx * rayB.Direction.Y - dy * rayB.Direction.X) / cross;
            fractionB = (dx * rayA.Direction.Y - dy * rayA.Direction.X) / cross;
            pointA = rayA.PointAtFraction(fractionA);
            pointB = rayB.PointAtFraction(fractionB);
            return true;
        }
    }
}

namespace Bentley.Geometry.Common
{
    using Bentley.Geometry;

    public interface IPlacement
    {
    }

    /// <summary>A local frame given by its origin, its Z axis (the normal) and its X axis.</summary>
    public class PlacementZX : IPlacement
    {
        private DPoint3d m_origin;
        private DVector3d m_zAxis, m_xAxis;

        /// <summary>At that origin, with Z up and X east.</summary>
        public PlacementZX(DPoint3d origin)
            : this(origin, new DVector3d(0, 0, 1), new DVector3d(1, 0, 0))
        {
        }

        public PlacementZX(DPoint3d origin, DVector3d zAxis, DVector3d xAxis)
        {
            m_origin = origin;
            m_zAxis = zAxis;
            m_xAxis = xAxis;
        }

        public void GetOriginZX(out DPoint3d origin, out DVector3d zAxis, out DVector3d xAxis)
        {
            origin = m_origin;
            zAxis = m_zAxis;
            xAxis = m_xAxis;
        }
    }

    public interface ICircularArc : IGeometry
    {
        /// <summary>Placement at the centre (Z up), radius, start angle from X and signed sweep.</summary>
        void GetCircularArc(out IPlacement placement, out double radius, out Angle startAngle, out Angle sweepAngle);
    }

    public interface IPolygon : IGeometry
    {
        /// <summary>The polygon's points, ending with the first one again.</summary>
        IEnumerable<DPoint3d> PointsWithClosure();
    }

    /// <summary>Base of the geometry classes, through which extended data are set.</summary>
    public abstract class NullGeometry
    {
        public IDictionary<string, object> ExtendedDataValueSetter { get { return ((IGeometry)this).ExtendedData; } }
    }

    public abstract partial class GeometryBase : NullGeometry
    {
    }

    public static class GeometryExtensions
    {
        /// <summary>The extended data value of that key as T, when present and of that type.</summary>
        public static bool TryGetValueAs<T>(this IDictionary<string, object> data, string key, out T value)
        {
            object o;
            if (data != null && data.TryGetValue(key, out o) && o is T)
            {
                value = (T)o;
                return true;
            }
            value = default(T);
            return false;
        }

        public static IEnumerable<IPrimitiveCurve> Curves(this ICurveChain chain)
        {
            return ((CurveChain)chain).Curves();
        }
    }

    public partial class CircularArc : ICircularArc
    {
        /// <summary>An arc about the placement's origin, its angles turning about the placement's Z axis.</summary>
        public CircularArc(PlacementZX placement, double radius, Angle startAngle, Angle sweepAngle)
        {
            DPoint3d origin;
            DVector3d zAxis, xAxis;
            placement.GetOriginZX(out origin, out zAxis, out xAxis);
            double turn = zAxis.Z < 0 ? -1.0 : 1.0;
            m_center = origin;
            m_radius = radius;
            m_startAngle = xAxis.AngleXY.Radians + turn * startAngle.Radians;
            m_sweepAngle = turn * sweepAngle.Radians;
        }

        public void GetCircularArc(out IPlacement placement, out double radius, out Angle startAngle, out Angle sweepAngle)
        {
            placement = new PlacementZX(m_center);
            radius = m_radius;
            startAngle = Angle.FromRadians(m_startAngle);
            sweepAngle = Angle.FromRadians(m_sweepAngle);
        }
    }

    /// <summary>
    /// The spiral in its own frame: the placement is at its start, X along its start direction, Z up for a
    /// left turn and down for a right one; bearings are measured in that frame.
    /// </summary>
    public partial class TransitionSpiral
    {
        public double GetActiveStartFraction() { return 0.0; }

        public double GetActiveEndFraction() { return 1.0; }

        public Angle GetStartBearing() { return Angle.FromRadians(0.0); }

        public Angle GetEndBearing() { return Angle.FromRadians(m_turn * (EndBearing.Radians - StartBearing.Radians)); }

        public IPlacement GetPlacement()
        {
            return new PlacementZX(m_start, new DVector3d(0, 0, m_turn), new DVector3d(Math.Cos(m_startDirection), Math.Sin(m_startDirection), 0));
        }
    }

    public partial class LineString
    {
        public void AddPoint(DPoint3d point) { m_points.Add(point); }
    }

    public partial class Polygon : IPolygon
    {
        public void AddPoint(DPoint3d point) { m_points.Add(point); }

        public IEnumerable<DPoint3d> PointsWithClosure()
        {
            foreach (DPoint3d p in m_points)
                yield return p;
            if (m_points.Count > 0)
            {
                DPoint3d first = m_points[0];
                if (!m_points[m_points.Count - 1].IsEqual(ref first, 0.0))
                    yield return first;
            }
        }
    }

    public partial class CurveChain
    {
        public void AddCurve(IPrimitiveCurve curve) { m_curves.Add(curve); }
    }
}
