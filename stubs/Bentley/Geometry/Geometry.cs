// Stand-in for the CAD platform framework's geometry library (Bentley.Geometry, Bentley.Geometry.Common):
// points, vectors, angles and the curve, mesh and patch classes that EC geometry property values hold.
// The curves evaluate themselves (arcs, clothoid spirals, B-splines by de Boor) so that callers can
// measure and compare them; each class reads and writes itself as XML for the stand-in repositories.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Bentley.Geometry
{
    public partial struct DPoint3d
    {
        public double x, y, z;

        public DPoint3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }
        public double Z { get { return z; } set { z = value; } }

        public bool IsEqual(ref DPoint3d other, double tolerance)
        {
            return Math.Abs(x - other.x) <= tolerance && Math.Abs(y - other.y) <= tolerance && Math.Abs(z - other.z) <= tolerance;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", x, y, z);
        }
    }

    public partial struct DVector3d
    {
        public double X, Y, Z;

        public DVector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public DVector3d(ref DPoint3d from, ref DPoint3d to) { X = to.x - from.x; Y = to.y - from.y; Z = to.z - from.z; }

        public Angle AngleXY { get { return Angle.FromRadians(Math.Atan2(Y, X)); } }
    }

    public partial struct Angle
    {
        public double Radians;

        public static Angle FromRadians(double radians) { return new Angle { Radians = radians }; }

        public static Angle FromSumOf(Angle a, Angle b) { return FromRadians(a.Radians + b.Radians); }

        public static Angle FromDifferenceOf(Angle a, Angle b) { return FromRadians(a.Radians - b.Radians); }

        /// <summary>The same direction as an angle in (-pi, pi].</summary>
        public Angle NormalizeAroundZero()
        {
            double r = Math.IEEERemainder(Radians, 2.0 * Math.PI);
            if (r <= -Math.PI)
                r += 2.0 * Math.PI;
            return FromRadians(r);
        }
    }
}

namespace Bentley.Geometry.Common
{
    using Bentley.Geometry;

    public interface IGeometry
    {
        IDictionary<string, object> ExtendedData { get; }
        object NativeGeometry { get; }
    }

    public interface IPrimitiveCurve : IGeometry { }

    public interface ICurveChain : IGeometry { }

    public interface IGroupConstruction
    {
        IEnumerable<IGeometry> Members();
    }

    public interface IBoundedParametricCurve
    {
        DPoint3d PointAtFraction(double fraction, out DVector3d tangent);
        DPoint3d PointAtFraction(double fraction);
        double Length();
    }

    public static class GeometryProxy
    {
        /// <summary>The geometry seen as a bounded parametric curve, or null when it is none.</summary>
        public static IBoundedParametricCurve BoundedParametricCurveProxy(IGeometry geometry)
        {
            return geometry as IBoundedParametricCurve;
        }
    }

    /// <summary>Common part of the geometry classes: extended data and XML reading/writing.</summary>
    public abstract partial class GeometryBase : IGeometry
    {
        private readonly Dictionary<string, object> m_extendedData = new Dictionary<string, object>();

        public IDictionary<string, object> ExtendedData { get { return m_extendedData; } }

        public object NativeGeometry { get { return this; } }

        public override string ToString() { return GetType().Name; }

        internal abstract void WriteContent(XmlWriter writer);

        internal abstract void ReadContent(XmlElement element);

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(GetType().Name);
            foreach (KeyValuePair<string, object> p in m_extendedData)
            {
                writer.WriteStartElement("ExtendedData");
                writer.WriteAttributeString("key", p.Key);
                writer.WriteAttributeString("value", Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            WriteContent(writer);
            writer.WriteEndElement();
        }

        /// <summary>Reads a geometry element written by WriteXml (the element name is the class name).</summary>
        public static IGeometry ReadXml(XmlElement element)
        {
            GeometryBase g;
            switch (element.Name)
            {
                case "Coordinate": g = new Coordinate(); break;
                case "LineSegment": g = new LineSegment(); break;
                case "LineString": g = new LineString(); break;
                case "Polygon": g = new Polygon(); break;
                case "CircularArc": g = new CircularArc(); break;
                case "TransitionSpiral": g = new TransitionSpiral(); break;
                case "BsplineCurve": g = new BsplineCurve(); break;
                case "IndexedMesh": g = new IndexedMesh(); break;
                case "CurveChain": g = new CurveChain(); break;
                case "SurfacePatch": g = new SurfacePatch(); break;
                case "Group": g = new Group(); break;
                default: throw new FormatException("Unknown geometry element " + element.Name);
            }
            foreach (XmlElement x in Children(element, "ExtendedData"))
                g.m_extendedData[x.GetAttribute("key")] = x.GetAttribute("value");
            g.ReadContent(element);
            return g;
        }

        internal static IEnumerable<XmlElement> Children(XmlElement element, string name)
        {
            foreach (XmlNode n in element.ChildNodes)
                if (n is XmlElement e && (name == null || e.Name == name))
                    yield return e;
        }

        internal static IEnumerable<IGeometry> ReadMembers(XmlElement element)
        {
            foreach (XmlElement e in Children(element, null))
                if (e.Name != "ExtendedData" && e.Name != "Pt" && e.Name != "Knot" && e.Name != "Index")
                    yield return ReadXml(e);
        }

        internal static void WritePoint(XmlWriter w, DPoint3d p)
        {
            w.WriteStartElement("Pt");
            w.WriteAttributeString("x", p.x.ToString("R", CultureInfo.InvariantCulture));
            w.WriteAttributeString("y", p.y.ToString("R", CultureInfo.InvariantCulture));
            w.WriteAttributeString("z", p.z.ToString("R", CultureInfo.InvariantCulture));
            w.WriteEndElement();
        }

        internal static List<DPoint3d> ReadPoints(XmlElement element)
        {
            List<DPoint3d> points = new List<DPoint3d>();
            foreach (XmlElement e in Children(element, "Pt"))
                points.Add(new DPoint3d(Num(e, "x"), Num(e, "y"), Num(e, "z")));
            return points;
        }

        internal static double Num(XmlElement e, string attribute)
        {
            string s = e.GetAttribute(attribute);
            return s.Length == 0 ? 0.0 : double.Parse(s, CultureInfo.InvariantCulture);
        }

        internal static void WriteNum(XmlWriter w, string attribute, double value)
        {
            w.WriteAttributeString(attribute, value.ToString("R", CultureInfo.InvariantCulture));
        }

        internal static double Dist(DPoint3d a, DPoint3d b)
        {
            double dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        internal static double DistXY(DPoint3d a, DPoint3d b)
        {
            double dx = b.x - a.x, dy = b.y - a.y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        internal static double PolylineLength(IList<DPoint3d> points, bool xyOnly)
        {
            double length = 0;
            for (int i = 1; i < points.Count; i++)
                length += xyOnly ? DistXY(points[i - 1], points[i]) : Dist(points[i - 1], points[i]);
            return length;
        }

        /// <summary>Point and unit tangent at a fraction of the arc length along a polyline.</summary>
        internal static DPoint3d PolylinePoint(IList<DPoint3d> points, double fraction, out DVector3d tangent)
        {
            tangent = new DVector3d();
            if (points.Count == 0)
                return new DPoint3d();
            double target = fraction * PolylineLength(points, false), run = 0;
            for (int i = 1; i < points.Count; i++)
            {
                double d = Dist(points[i - 1], points[i]);
                if (d > 0)
                {
                    DPoint3d a = points[i - 1], b = points[i];
                    tangent = new DVector3d((b.x - a.x) / d, (b.y - a.y) / d, (b.z - a.z) / d);
                    if (run + d >= target || i == points.Count - 1)
                    {
                        double t = Math.Max(0, Math.Min(1, (target - run) / d));
                        return new DPoint3d(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y), a.z + t * (b.z - a.z));
                    }
                }
                run += d;
            }
            return points[points.Count - 1];
        }
    }

    /// <summary>A curve whose points come from PointAtFraction; its length is measured along 64 chords.</summary>
    public abstract class ParametricCurveBase : GeometryBase, IPrimitiveCurve, IBoundedParametricCurve
    {
        public abstract DPoint3d PointAtFraction(double fraction, out DVector3d tangent);

        public DPoint3d PointAtFraction(double fraction)
        {
            DVector3d tangent;
            return PointAtFraction(fraction, out tangent);
        }

        public virtual double Length()
        {
            double length = 0;
            DPoint3d previous = PointAtFraction(0.0);
            for (int i = 1; i <= 64; i++)
            {
                DPoint3d p = PointAtFraction(i / 64.0);
                length += Dist(previous, p);
                previous = p;
            }
            return length;
        }
    }

    public class Coordinate : GeometryBase
    {
        private DPoint3d m_point;

        public Coordinate() { }

        public Coordinate(DPoint3d point) { m_point = point; }

        public void GetCoordinate(out DPoint3d point) { point = m_point; }

        internal override void WriteContent(XmlWriter w) { WritePoint(w, m_point); }

        internal override void ReadContent(XmlElement e) { m_point = ReadPoints(e)[0]; }
    }

    public class LineSegment : ParametricCurveBase
    {
        private DPoint3d m_start, m_end;

        public LineSegment() { }

        public LineSegment(DPoint3d start, DPoint3d end) { m_start = start; m_end = end; }

        public void GetLineSegment(out DPoint3d start, out DPoint3d end) { start = m_start; end = m_end; }

        public double LengthXY() { return DistXY(m_start, m_end); }

        public override DPoint3d PointAtFraction(double fraction, out DVector3d tangent)
        {
            return PolylinePoint(new[] { m_start, m_end }, fraction, out tangent);
        }

        public override double Length() { return Dist(m_start, m_end); }

        internal override void WriteContent(XmlWriter w) { WritePoint(w, m_start); WritePoint(w, m_end); }

        internal override void ReadContent(XmlElement e)
        {
            List<DPoint3d> p = ReadPoints(e);
            m_start = p[0];
            m_end = p[1];
        }
    }

    public partial class LineString : ParametricCurveBase
    {
        protected List<DPoint3d> m_points = new List<DPoint3d>();

        public LineString() { }

        public LineString(IEnumerable<DPoint3d> points) { m_points.AddRange(points); }

        public int GetPointCount() { return m_points.Count; }

        public bool TryGetPoint(int index, out DPoint3d point)
        {
            bool ok = index >= 0 && index < m_points.Count;
            point = ok ? m_points[index] : new DPoint3d();
            return ok;
        }

        public double LengthXY() { return PolylineLength(m_points, true); }

        public override DPoint3d PointAtFraction(double fraction, out DVector3d tangent)
        {
            return PolylinePoint(m_points, fraction, out tangent);
        }

        public override double Length() { return PolylineLength(m_points, false); }

        internal override void WriteContent(XmlWriter w) { foreach (DPoint3d p in m_points) WritePoint(w, p); }

        internal override void ReadContent(XmlElement e) { m_points = ReadPoints(e); }
    }

    /// <summary>A closed polygon: its points, the last joined back to the first.</summary>
    public partial class Polygon : GeometryBase
    {
        private List<DPoint3d> m_points = new List<DPoint3d>();

        public Polygon() { }

        public Polygon(IEnumerable<DPoint3d> points) { m_points.AddRange(points); }

        public int GetPointCount() { return m_points.Count; }

        public int EdgeCount() { return m_points.Count < 2 ? 0 : m_points.Count; }

        public IEnumerable<DPoint3d> Points() { return m_points; }

        internal override void WriteContent(XmlWriter w) { foreach (DPoint3d p in m_points) WritePoint(w, p); }

        internal override void ReadContent(XmlElement e) { m_points = ReadPoints(e); }
    }

    /// <summary>A circular arc in a horizontal plane: centre, radius, start direction and signed sweep (radians).</summary>
    public partial class CircularArc : ParametricCurveBase
    {
        private DPoint3d m_center;
        private double m_radius, m_startAngle, m_sweepAngle;

        public CircularArc() { }

        public CircularArc(DPoint3d center, double radius, Angle start, Angle sweep)
        {
            m_center = center;
            m_radius = radius;
            m_startAngle = start.Radians;
            m_sweepAngle = sweep.Radians;
        }

        public DPoint3d Center { get { return m_center; } }

        public double Radius { get { return m_radius; } }

        public Angle SweepAngle { get { return Angle.FromRadians(m_sweepAngle); } }

        public override DPoint3d PointAtFraction(double fraction, out DVector3d tangent)
        {
            double a = m_startAngle + fraction * m_sweepAngle;
            double s = Math.Sign(m_sweepAngle) == 0 ? 1 : Math.Sign(m_sweepAngle);
            tangent = new DVector3d(-Math.Sin(a) * s, Math.Cos(a) * s, 0);
            return new DPoint3d(m_center.x + m_radius * Math.Cos(a), m_center.y + m_radius * Math.Sin(a), m_center.z);
        }

        public override double Length() { return Math.Abs(m_radius * m_sweepAngle); }

        internal override void WriteContent(XmlWriter w)
        {
            WriteNum(w, "radius", m_radius);
            WriteNum(w, "start", m_startAngle);
            WriteNum(w, "sweep", m_sweepAngle);
            WritePoint(w, m_center);
        }

        internal override void ReadContent(XmlElement e)
        {
            m_radius = Num(e, "radius");
            m_startAngle = Num(e, "start");
            m_sweepAngle = Num(e, "sweep");
            m_center = ReadPoints(e)[0];
        }
    }

    /// <summary>
    /// A clothoid transition spiral in a horizontal plane: start point and direction, start and end radius
    /// (0 means a straight end), length, and the side it turns to (+1 left, -1 right).
    /// </summary>
    public partial class TransitionSpiral : ParametricCurveBase
    {
        private DPoint3d m_start;
        private double m_startDirection, m_startRadius, m_endRadius, m_length, m_turn = 1;

        public TransitionSpiral() { }

        public TransitionSpiral(DPoint3d start, Angle startDirection, double startRadius, double endRadius, double length, int turn)
        {
            m_start = start;
            m_startDirection = startDirection.Radians;
            m_startRadius = startRadius;
            m_endRadius = endRadius;
            m_length = length;
            m_turn = turn < 0 ? -1 : 1;
        }

        public string SpiralType { get { return "Clothoid"; } }

        public double StartRadius { get { return m_startRadius; } }

        public double EndRadius { get { return m_endRadius; } }

        public Angle StartBearing { get { return Angle.FromRadians(m_startDirection); } }

        public Angle EndBearing { get { return Angle.FromRadians(DirectionAt(m_length)); } }

        private double Curvature(double radius) { return radius == 0 ? 0 : 1.0 / radius; }

        private double DirectionAt(double s)
        {
            double k0 = Curvature(m_startRadius), k1 = Curvature(m_endRadius);
            double dk = m_length == 0 ? 0 : (k1 - k0) / m_length;
            return m_startDirection + m_turn * (k0 * s + 0.5 * dk * s * s);
        }

        public override DPoint3d PointAtFraction(double fraction, out DVector3d tangent)
        {
            // Simpson's rule over the direction along the spiral.
            double s = fraction * m_length;
            const int steps = 128;
            double h = s / steps, x = 0, y = 0;
            for (int i = 0; i <= steps; i++)
            {
                double a = DirectionAt(i * h), w = (i == 0 || i == steps) ? 1 : (i % 2 == 1 ? 4 : 2);
                x += w * Math.Cos(a);
                y += w * Math.Sin(a);
            }
            x = m_start.x + x * h / 3;
            y = m_start.y + y * h / 3;
            double end = DirectionAt(s);
            tangent = new DVector3d(Math.Cos(end), Math.Sin(end), 0);
            return new DPoint3d(x, y, m_start.z);
        }

        public override double Length() { return m_length; }

        internal override void WriteContent(XmlWriter w)
        {
            WriteNum(w, "direction", m_startDirection);
            WriteNum(w, "startRadius", m_startRadius);
            WriteNum(w, "endRadius", m_endRadius);
            WriteNum(w, "length", m_length);
            WriteNum(w, "turn", m_turn);
            WritePoint(w, m_start);
        }

        internal override void ReadContent(XmlElement e)
        {
            m_startDirection = Num(e, "direction");
            m_startRadius = Num(e, "startRadius");
            m_endRadius = Num(e, "endRadius");
            m_length = Num(e, "length");
            m_turn = e.HasAttribute("turn") ? Num(e, "turn") : 1;
            m_start = ReadPoints(e)[0];
        }
    }

    /// <summary>A B-spline curve: order, control points and knots (clamped uniform knots when none are given).</summary>
    public class BsplineCurve : ParametricCurveBase
    {
        private int m_order = 2;
        private bool m_closed;
        private List<DPoint3d> m_poles = new List<DPoint3d>();
        private List<double> m_knots = new List<double>();

        public BsplineCurve() { }

        public BsplineCurve(int order, IEnumerable<DPoint3d> poles, IEnumerable<double> knots)
        {
            m_order = order;
            m_poles.AddRange(poles);
            if (knots != null)
                m_knots.AddRange(knots);
        }

        public int GetControlPointCount() { return m_poles.Count; }

        public int GetOrder() { return m_order; }

        public void SetOrder(int order) { m_order = order; }

        public int GetKnotCount() { return KnotVector().Count; }

        public IEnumerable<double> Knots() { return KnotVector(); }

        public bool GetClosed() { return m_closed; }

        public IEnumerable<DPoint3d> ControlPoints() { return m_poles; }

        private List<double> KnotVector()
        {
            if (m_knots.Count == m_poles.Count + m_order)
                return m_knots;
            List<double> knots = new List<double>();
            int inner = m_poles.Count - m_order;
            for (int i = 0; i < m_order; i++) knots.Add(0);
            for (int i = 1; i <= inner; i++) knots.Add(i / (double)(inner + 1));
            for (int i = 0; i < m_order; i++) knots.Add(1);
            return knots;
        }

        public override DPoint3d PointAtFraction(double fraction, out DVector3d tangent)
        {
            List<double> knots = KnotVector();
            int p = m_order - 1;
            double lo = knots[p], hi = knots[m_poles.Count];
            double u = lo + fraction * (hi - lo);
            DPoint3d a = Evaluate(knots, p, u);
            double du = 1e-6 * (hi - lo);
            DPoint3d b = Evaluate(knots, p, Math.Min(hi, u + du)), c = Evaluate(knots, p, Math.Max(lo, u - du));
            double d = Dist(c, b);
            tangent = d == 0 ? new DVector3d() : new DVector3d((b.x - c.x) / d, (b.y - c.y) / d, (b.z - c.z) / d);
            return a;
        }

        private DPoint3d Evaluate(List<double> knots, int p, double u)
        {
            int k = p;
            while (k < m_poles.Count - 1 && u >= knots[k + 1])
                k++;
            DPoint3d[] d = new DPoint3d[p + 1];
            for (int j = 0; j <= p; j++)
                d[j] = m_poles[j + k - p];
            for (int r = 1; r <= p; r++)
                for (int j = p; j >= r; j--)
                {
                    double den = knots[j + 1 + k - r] - knots[j + k - p];
                    double alpha = den == 0 ? 0 : (u - knots[j + k - p]) / den;
                    d[j] = new DPoint3d((1 - alpha) * d[j - 1].x + alpha * d[j].x, (1 - alpha) * d[j - 1].y + alpha * d[j].y, (1 - alpha) * d[j - 1].z + alpha * d[j].z);
                }
            return d[p];
        }

        internal override void WriteContent(XmlWriter w)
        {
            w.WriteAttributeString("order", m_order.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("closed", m_closed ? "true" : "false");
            foreach (DPoint3d p in m_poles) WritePoint(w, p);
            foreach (double k in m_knots)
            {
                w.WriteStartElement("Knot");
                WriteNum(w, "value", k);
                w.WriteEndElement();
            }
        }

        internal override void ReadContent(XmlElement e)
        {
            m_order = int.Parse(e.GetAttribute("order"), CultureInfo.InvariantCulture);
            m_closed = e.GetAttribute("closed") == "true";
            m_poles = ReadPoints(e);
            foreach (XmlElement k in Children(e, "Knot"))
                m_knots.Add(Num(k, "value"));
        }
    }

    /// <summary>A mesh: coordinates and 1-based coordinate indices, faces separated by 0 (a negative index hides an edge).</summary>
    public class IndexedMesh : GeometryBase
    {
        private List<DPoint3d> m_coords = new List<DPoint3d>();
        private List<int> m_indices = new List<int>();

        public IndexedMesh() { }

        public IndexedMesh(IEnumerable<DPoint3d> coords, IEnumerable<int> indices)
        {
            m_coords.AddRange(coords);
            m_indices.AddRange(indices);
        }

        public int GetCoordIndexCount() { return m_indices.Count; }

        public bool TryGetCoordIndex(int i, out int index)
        {
            bool ok = i >= 0 && i < m_indices.Count;
            index = ok ? m_indices[i] : 0;
            return ok;
        }

        public int GetCoordCount() { return m_coords.Count; }

        public bool TryGetCoord(int i, out DPoint3d point)
        {
            bool ok = i >= 0 && i < m_coords.Count;
            point = ok ? m_coords[i] : new DPoint3d();
            return ok;
        }

        internal override void WriteContent(XmlWriter w)
        {
            foreach (DPoint3d p in m_coords) WritePoint(w, p);
            foreach (int i in m_indices)
            {
                w.WriteStartElement("Index");
                w.WriteAttributeString("value", i.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
        }

        internal override void ReadContent(XmlElement e)
        {
            m_coords = ReadPoints(e);
            foreach (XmlElement i in Children(e, "Index"))
                m_indices.Add(int.Parse(i.GetAttribute("value"), CultureInfo.InvariantCulture));
        }
    }

    /// <summary>A chain of primitive curves, in order.</summary>
    public partial class CurveChain : GeometryBase, ICurveChain, IBoundedParametricCurve
    {
        private List<IPrimitiveCurve> m_curves = new List<IPrimitiveCurve>();

        public CurveChain() { }

        public CurveChain(IEnumerable<IPrimitiveCurve> curves) { m_curves.AddRange(curves); }

        public IEnumerable<IPrimitiveCurve> Curves() { return m_curves; }

        public double Length()
        {
            double length = 0;
            foreach (IPrimitiveCurve c in m_curves)
                if (c is IBoundedParametricCurve b) length += b.Length();
            return length;
        }

        public DPoint3d PointAtFraction(double fraction, out DVector3d tangent)
        {
            double target = fraction * Length(), run = 0;
            IBoundedParametricCurve last = null;
            foreach (IPrimitiveCurve c in m_curves)
            {
                if (!(c is IBoundedParametricCurve b)) continue;
                double l = b.Length();
                last = b;
                if (run + l >= target && l > 0)
                    return b.PointAtFraction((target - run) / l, out tangent);
                run += l;
            }
            tangent = new DVector3d();
            return last == null ? new DPoint3d() : last.PointAtFraction(1.0, out tangent);
        }

        public DPoint3d PointAtFraction(double fraction)
        {
            DVector3d tangent;
            return PointAtFraction(fraction, out tangent);
        }

        internal override void WriteContent(XmlWriter w) { foreach (IPrimitiveCurve c in m_curves) ((GeometryBase)c).WriteXml(w); }

        internal override void ReadContent(XmlElement e)
        {
            foreach (IGeometry g in ReadMembers(e))
                m_curves.Add((IPrimitiveCurve)g);
        }
    }

    /// <summary>A planar region: an exterior loop and hole loops.</summary>
    public class SurfacePatch : GeometryBase
    {
        private ICurveChain m_exterior;
        private List<ICurveChain> m_holes = new List<ICurveChain>();

        public SurfacePatch() { }

        public SurfacePatch(ICurveChain exterior, IEnumerable<ICurveChain> holes)
        {
            m_exterior = exterior;
            if (holes != null) m_holes.AddRange(holes);
        }

        public ICurveChain GetExteriorLoop() { return m_exterior; }

        public IEnumerable<ICurveChain> HoleLoops() { return m_holes; }

        internal override void WriteContent(XmlWriter w)
        {
            if (m_exterior != null) ((GeometryBase)m_exterior).WriteXml(w);
            foreach (ICurveChain h in m_holes) ((GeometryBase)h).WriteXml(w);
        }

        internal override void ReadContent(XmlElement e)
        {
            foreach (IGeometry g in ReadMembers(e))
            {
                if (m_exterior == null) m_exterior = (ICurveChain)g;
                else m_holes.Add((ICurveChain)g);
            }
        }
    }

    public class Group : GeometryBase, IGroupConstruction
    {
        private List<IGeometry> m_members = new List<IGeometry>();

        public Group() { }

        public Group(IEnumerable<IGeometry> members) { m_members.AddRange(members); }

        public IEnumerable<IGeometry> Members() { return m_members; }

        internal override void WriteContent(XmlWriter w) { foreach (IGeometry g in m_members) ((GeometryBase)g).WriteXml(w); }

        internal override void ReadContent(XmlElement e) { m_members.AddRange(ReadMembers(e)); }
    }
}
