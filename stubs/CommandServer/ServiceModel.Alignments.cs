// Stands in for the command service host: alignment tasks (horizontal line, arc and clothoid elements,
// vertical elements or PIs) and the answers computed from them and from the surfaces a task holds
// (heights, sections, station numbers, tessellation and triangulation).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.Geometry;
using HAE = Cyvovo.Novapoint.Service.HorizontalAlignmentElement;

namespace CommandServer
{
    public partial class ServiceModel
    {
        public class Alignment
        {
            public Node Task;
            public List<HAE> Horizontal = new List<HAE>();
            public List<VerticalAlignmentElement> Vertical = new List<VerticalAlignmentElement>();
            public List<VerticalAlignmentPIElement> VerticalPI = new List<VerticalAlignmentPIElement>();
            public int Type, RefLinkId;
            public Feature Feature;
        }

        public Dictionary<Guid, Alignment> Alignments { get; } = new Dictionary<Guid, Alignment>();

        /// <summary>False makes the stand-in answer GetAlignmentCompleteInfo as an older service does: -100, not supported.</summary>
        public bool CompleteInfoSupported { get; set; } = true;

        private const double Undefined = Geometry.UNDEFINED_COORDINATE;

        /// <summary>Stores the elements; the alignment is also a result feature of its task (its centre line) with an object id.</summary>
        private Alignment Store(Alignment a, string name, List<HAE> h, List<VerticalAlignmentElement> v, List<VerticalAlignmentPIElement> pi, bool usePI, int type)
        {
            a.Task.Name = name ?? a.Task.Name;
            a.Horizontal = h ?? new List<HAE>();
            a.Vertical = usePI ? new List<VerticalAlignmentElement>() : v ?? new List<VerticalAlignmentElement>();
            a.VerticalPI = usePI ? pi ?? new List<VerticalAlignmentPIElement>() : new List<VerticalAlignmentPIElement>();
            a.Type = type;
            if (a.Feature == null)
                Features.Add(a.Feature = new Feature { Id = m_nextId++, Task = a.Task.Guid, ExternalId = a.Task.Guid.ToString() });
            var line = new NDAPI_LineString();
            line.Points.AddRange(Polyline(a, false, 1.0).Select(p => new NDAPI_Point(p.Value.X, p.Value.Y, p.Value.Z)));
            a.Feature.Geom = line;
            a.Feature.Attributes = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Name", a.Task.Name) };
            Alignments[a.Task.Guid] = a;
            return a;
        }

        private void On(CreateReferencedAlignmentCommand c)
        {
            var r = (CreateReferencedAlignmentCommandResult)c.Result;
            Node parent;
            r.ErrorCode = Parent(c.TaskDefinitionParent, out parent) ? 0 : -5;
            if (r.ErrorCode != 0)
                return;
            var a = Store(new Alignment { Task = Add(c.TaskName, "ALIGNMENT", parent, false), RefLinkId = m_nextId++ }, c.TaskName, c.Horizontal, c.Vertical, c.VerticalPI, c.UseVerticalPI, c.AlignmentType);
            r.AlignmentTaskGUID = a.Task.Guid;
            r.ObjectId = a.Feature.Id.ToString(CultureInfo.InvariantCulture);
        }

        private void On(CreateNonReferencedAlignmentCommand c)
        {
            var r = (CreateNonReferencedAlignmentCommandResult)c.Result;
            Node parent;
            r.ErrorCode = !Parent(c.TaskDefinitionParent, out parent) ? -5 : Task(c.TaskGUID) == null ? -6 : 0;
            if (r.ErrorCode != 0)
                return;
            var a = Store(new Alignment { Task = Add(c.TaskName, "ALIGNMENT", parent, false) }, c.TaskName, c.Horizontal, c.Vertical, c.VerticalPI, c.UseVerticalPI, 0);
            a.Feature.Attributes.AddRange(c.Attributes ?? new List<KeyValuePair<string, string>>());
            r.AlignmentTaskGUID = a.Task.Guid;
            r.ObjectId = a.Feature.Id.ToString(CultureInfo.InvariantCulture);
        }

        private void On(UpdateReferencedAlignmentCommand c)
        {
            Alignment a;
            c.Result.ErrorCode = Alignments.TryGetValue(c.AlignmentTaskGUID, out a) && !a.Task.Deleted ? 0 : -6;
            if (c.Result.ErrorCode == 0)
                Store(a, string.IsNullOrEmpty(c.TaskName) ? null : c.TaskName, c.Horizontal, c.Vertical, c.VerticalPI, c.UseVerticalPI, c.AlignmentType);
        }

        private Alignment AlignmentOf(Guid guid) => Alignments.TryGetValue(guid, out Alignment a) && !a.Task.Deleted ? a : null;

        private void On(GetAlignmentCompleteInfoCommand c)
        {
            var r = (GetAlignmentCompleteInfoCommandResult)c.Result;
            var a = AlignmentOf(c.TaskGUID);
            r.ErrorCode = !CompleteInfoSupported ? -100 : a == null ? 103 : 1;
            if (r.ErrorCode != 1)
                return;
            r.Name = a.Task.Name;
            r.ObjectId = a.Feature.Id.ToString(CultureInfo.InvariantCulture);
            r.RefLinkId = a.RefLinkId;
            r.Horizontal = a.Horizontal;
            r.Vertical = a.Vertical;
            r.VerticalPI = a.VerticalPI;
            r.AlignmentType = a.Type;
        }

        /// <summary>The older command: vertical geometry only as PIs (element ends when it was stored as elements).</summary>
        private void On(GetAlignmentCommand c)
        {
            var r = (GetAlignmentCommandResult)c.Result;
            var a = AlignmentOf(c.AlignmentTaskGUID);
            r.ErrorCode = a == null ? 103 : 1;
            if (a == null)
                return;
            r.AlignmentName = a.Task.Name;
            r.AlignmentType = a.Type;
            if (c.IsHorizontal)
                r.HorizontalElements.AddRange(a.Horizontal);
            if (c.IsVertical)
                r.VerticalElements.AddRange(a.VerticalPI.Count > 0 || a.Vertical.Count == 0 ? a.VerticalPI
                    : a.Vertical.Select(v => new VerticalAlignmentPIElement { Station = v.StartStation, Height = v.StartElevation })
                        .Concat(new[] { new VerticalAlignmentPIElement { Station = a.Vertical.Last().EndStation, Height = a.Vertical.Last().EndElevation } }).ToList());
        }

        private void On(GetReflinkFromAlignmentCommand c)
        {
            var r = (GetReflinkFromAlignmentCommandResult)c.Result;
            var a = AlignmentOf(c.TaskGUID);
            r.ReflinkId = a?.RefLinkId ?? 0;
            r.ErrorCode = a == null ? -6 : a.RefLinkId == 0 ? -9 : 0;
        }

        /// <summary>
        /// Points along the alignment: full (x, y, z), horizontal (x, y, undefined z) or vertical
        /// (station, 0, z), each keyed by its station.
        /// </summary>
        private void On(GetAlignmentPolylineCommand c)
        {
            var r = (GetAlignmentPolylineCommandResult)c.Result;
            var a = AlignmentOf(c.TaskGUID);
            r.ErrorCode = a == null ? 103 : c.OptionValue > 0 ? 0 : -1;
            if (r.ErrorCode != 0)
                return;
            var points = Polyline(a, c.Option == GetAlignmentPolylineCommand.CalcOption.UsingChordHeight, c.OptionValue);
            if (c.ResultType == GetAlignmentPolylineCommand.GeomertryResultType.HorizontalGeomerty)
                points = points.Select(p => new KeyValuePair<double, Point>(p.Key, new Point(p.Value.X, p.Value.Y, Undefined))).ToList();
            else if (c.ResultType == GetAlignmentPolylineCommand.GeomertryResultType.VerticalGeometry)
                points = points.Select(p => new KeyValuePair<double, Point>(p.Key, new Point(p.Key, 0, p.Value.Z))).ToList();
            r.Polyline = points;
        }

        /// <summary>Each point of the line string projected on the alignment (a task's, or the one described): its station and the point there.</summary>
        private void On(GetStationNumberCommand c)
        {
            var r = (GetStationNumberCommandResult)c.Result;
            var a = c.AlignmentTaskGuid == Guid.Empty ? new Alignment { Horizontal = c.AlignmentGeometry.Horizontal, Vertical = c.AlignmentGeometry.Vertical } : AlignmentOf(c.AlignmentTaskGuid);
            r.ErrorCode = a == null || a.Horizontal.Count == 0 ? -6 : 0;
            if (r.ErrorCode == 0)
                r.PointsOnAlignment = (c.LineString?.Points ?? new List<NDAPI_Point>()).Select(p => Project(a, p.X, p.Y, Math.Max(c.Tolerance, 1e-9)))
                    .Select(s => new KeyValuePair<double, Point>(s, At(a, s))).ToList();
        }

        // ---- alignment geometry: each horizontal element is the curve of its curvature (linear from
        // 1/FromRadius to 1/ToRadius; positive radius turns left), fitted from its start to its end point.

        private static double Curvature(double radius) => radius == 0 ? 0 : 1 / radius;

        /// <summary>The element's curve at distance t from its start, drawn from the origin with heading 0.</summary>
        private static void Local(HAE e, double t, out double x, out double y)
        {
            double length = e.ToStation - e.FromStation, k0 = Curvature(e.FromRadius);
            double k1 = e.HorizontalElementType == HAE.ElementType.CLOTHOID_HORIZONTAL ? Curvature(e.ToRadius) : k0;
            if (e.HorizontalElementType == HAE.ElementType.LINE_HORIZONTAL || k0 == 0 && k1 == 0)
            {
                x = t;
                y = 0;
            }
            else if (k0 == k1)
            {
                x = Math.Sin(k0 * t) / k0;
                y = (1 - Math.Cos(k0 * t)) / k0;
            }
            else
            {
                x = y = 0;
                const int n = 64;
                for (int i = 0; i < n; i++)
                {
                    double u = (i + 0.5) * t / n, heading = k0 * u + (k1 - k0) * u * u / (2 * length);
                    x += Math.Cos(heading) * t / n;
                    y += Math.Sin(heading) * t / n;
                }
            }
        }

        /// <summary>Plan position at a station (clamped to the alignment).</summary>
        private static void Plan(Alignment a, double station, out double x, out double y)
        {
            var e = a.Horizontal.FirstOrDefault(h => station <= h.ToStation) ?? a.Horizontal.Last();
            double t = Math.Max(0, Math.Min(station, e.ToStation) - e.FromStation);
            Local(e, e.ToStation - e.FromStation, out double ex, out double ey);
            Local(e, t, out double lx, out double ly);
            double scale = Math.Sqrt(((e.EndX - e.StartX) * (e.EndX - e.StartX) + (e.EndY - e.StartY) * (e.EndY - e.StartY)) / Math.Max(ex * ex + ey * ey, 1e-30));
            double turn = Math.Atan2(e.EndY - e.StartY, e.EndX - e.StartX) - Math.Atan2(ey, ex);
            x = e.StartX + scale * (lx * Math.Cos(turn) - ly * Math.Sin(turn));
            y = e.StartY + scale * (lx * Math.Sin(turn) + ly * Math.Cos(turn));
        }

        /// <summary>Elevation at a station from the vertical elements (lines, and curves through both ends with the start gradient) or PIs; undefined without them.</summary>
        private static double Elevation(Alignment a, double station)
        {
            if (a.Vertical.Count > 0)
            {
                var v = a.Vertical.FirstOrDefault(e => station <= e.EndStation) ?? a.Vertical.Last();
                double length = v.EndStation - v.StartStation, t = Math.Max(0, Math.Min(station, v.EndStation) - v.StartStation);
                if (v.VerticalElementType == VerticalAlignmentElement.ElementType.LINE_VERTICAL || length <= 0)
                    return length <= 0 ? v.StartElevation : v.StartElevation + (v.EndElevation - v.StartElevation) * t / length;
                return v.StartElevation + v.StartGradient * t + (v.EndElevation - v.StartElevation - v.StartGradient * length) * t * t / (length * length);
            }
            var pi = a.VerticalPI.OrderBy(p => p.Station).ToList();
            if (pi.Count == 0)
                return Undefined;
            Func<int, double> grade = i => (pi[i + 1].Height - pi[i].Height) / (pi[i + 1].Station - pi[i].Station);
            int k = Math.Max(0, Math.Min(pi.Count - 2, pi.FindLastIndex(p => p.Station <= station)));
            double z = pi.Count == 1 ? pi[0].Height : pi[k].Height + grade(k) * (station - pi[k].Station);
            for (int i = 1; i + 1 < pi.Count; i++)
            {
                double g1 = grade(i - 1), g2 = grade(i), half = pi[i].Radius * Math.Abs(g2 - g1) / 2, u = station - (pi[i].Station - half);
                if (half > 0 && u > 0 && u < 2 * half)
                    z = pi[i].Height - g1 * half + g1 * u + (g2 - g1) * u * u / (4 * half);
            }
            return z;
        }

        private static Point At(Alignment a, double station)
        {
            Plan(a, station, out double x, out double y);
            return new Point(x, y, Elevation(a, station));
        }

        /// <summary>
        /// Stations along the alignment with their points: every step (or, by chord height, as many as
        /// keep each arc's chords within it), each element start and the end.
        /// </summary>
        private static List<KeyValuePair<double, Point>> Polyline(Alignment a, bool byChordHeight, double value)
        {
            var stations = new SortedSet<double>();
            foreach (var e in a.Horizontal)
            {
                double length = e.ToStation - e.FromStation;
                double radius = Math.Min(Math.Abs(e.FromRadius) > 0 ? Math.Abs(e.FromRadius) : double.MaxValue, Math.Abs(e.ToRadius) > 0 && e.HorizontalElementType == HAE.ElementType.CLOTHOID_HORIZONTAL ? Math.Abs(e.ToRadius) : double.MaxValue);
                double step = !byChordHeight ? value
                    : e.HorizontalElementType == HAE.ElementType.LINE_HORIZONTAL || radius == double.MaxValue ? length
                    : 2 * radius * Math.Acos(Math.Max(-1, 1 - value / radius));
                int n = Math.Max(1, (int)Math.Ceiling(length / step - 1e-9));
                for (int i = 0; i <= n; i++)
                    stations.Add(e.FromStation + (byChordHeight ? length * i / n : Math.Min(i * step, length)));
            }
            return stations.Select(s => new KeyValuePair<double, Point>(s, At(a, s))).ToList();
        }

        /// <summary>The station of the alignment point nearest to (x, y): sampled, then narrowed to the tolerance.</summary>
        private static double Project(Alignment a, double x, double y, double tolerance)
        {
            Func<double, double> distance = s => { Plan(a, s, out double px, out double py); return (px - x) * (px - x) + (py - y) * (py - y); };
            double start = a.Horizontal.First().FromStation, end = a.Horizontal.Last().ToStation, step = (end - start) / 1000;
            double best = Enumerable.Range(0, 1001).Select(i => start + i * step).OrderBy(distance).First();
            double lo = Math.Max(start, best - step), hi = Math.Min(end, best + step);
            while (hi - lo > tolerance)
            {
                double m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (distance(m1) < distance(m2)) hi = m2; else lo = m1;
            }
            return (lo + hi) / 2;
        }

        // ---- surfaces

        /// <summary>The triangles of a surface geometry: a TIN's, or a bounded surface's triangulation.</summary>
        private static List<NDAPI_Point[]> Triangles(Geometry g)
        {
            var set = g is NDAPI_TinSurface tin ? new TriangleSet { Vertices = tin.Vertexes, Indexes = tin.Indexes }
                : g is NDAPI_BoundedSurface b ? Geo.Triangulate(b) : new TriangleSet();
            return Enumerable.Range(0, set.Indexes.Count / 3).Select(i => new[] { set.Vertices[(int)set.Indexes[3 * i]], set.Vertices[(int)set.Indexes[3 * i + 1]], set.Vertices[(int)set.Indexes[3 * i + 2]] }).ToList();
        }

        /// <summary>Height of the triangle's plane at (x, y), or NaN when the point is outside the triangle.</summary>
        private static double HeightIn(NDAPI_Point[] t, double x, double y)
        {
            double area = Geo.Cross(t[0], t[1], t[2]);
            if (Math.Abs(area) < 1e-12)
                return double.NaN;
            var p = new NDAPI_Point(x, y, 0);
            double w0 = Geo.Cross(p, t[1], t[2]) / area, w1 = Geo.Cross(t[0], p, t[2]) / area, w2 = 1 - w0 - w1;
            return w0 < -1e-9 || w1 < -1e-9 || w2 < -1e-9 ? double.NaN : w0 * t[0].Z + w1 * t[1].Z + w2 * t[2].Z;
        }

        private static double HeightOn(List<NDAPI_Point[]> triangles, double x, double y)
        {
            foreach (var t in triangles)
            {
                double h = HeightIn(t, x, y);
                if (!double.IsNaN(h))
                    return h;
            }
            return double.NaN;
        }

        private IEnumerable<Feature> Surfaces(Guid task) => Results(task).Where(f => f.Geom is NDAPI_TinSurface || f.Geom is NDAPI_BoundedSurface);

        /// <summary>The heights of the task's surfaces under the point, interpolated in the triangle that holds it.</summary>
        private void On(GetHeightCommand c)
        {
            var r = (GetHeightCommandResult)c.Result;
            r.ErrorCode = Task(c.TaskGUID) == null ? -6 : 1;
            var heights = Surfaces(c.TaskGUID).Select(f => new HeightInfo { ObjectId = f.Id, Height = HeightOn(Triangles(f.Geom), c.Pos.X, c.Pos.Y), SurfaceName = f.Attributes.FirstOrDefault(a => a.Key == "Name").Value ?? "" })
                .Where(h => !double.IsNaN(h.Height)).ToList();
            if (c.LevelModeValue != GetHeightCommand.LevelMode.AllLevels)
                heights = heights.OrderByDescending(h => h.Height).ToList();
            r.Heights = c.LevelModeValue == GetHeightCommand.LevelMode.OnlyOrderedLevel ? heights.Take(1).ToList() : heights;
        }

        private void On(GetSectionCommand c) =>
            ((GetSectionCommandResult)c.Result).ErrorCode = Sections(c.TaskGUID, c.BaseLine, c.CuttingSectionList, c.Method == GetSectionCommand.OperatingMethod.ALongBaseLine, c.FromStation, c.ToStation, c.Step, c.LeftSectionWidth, c.RightSectionWidth, ((GetSectionCommandResult)c.Result).Sections);

        private void On(GetSectionFromResultCommand c) =>
            ((GetSectionFromResultCommandResult)c.Result).ErrorCode = Sections(c.TaskGUID, c.BaseLine, c.CuttingSectionList, c.Method == GetSectionFromResultCommand.OperatingMethod.ALongBaseLine, c.FromStation, c.ToStation, c.Step, c.LeftSectionWidth, c.RightSectionWidth, ((GetSectionFromResultCommandResult)c.Result).Sections);

        /// <summary>
        /// Cuts the task's surfaces along each cutting section given, or across the base line every
        /// step (distance: offset, right positive), or along it (distance: station). A cut's points are
        /// where it crosses triangle edges, with their interpolated heights.
        /// </summary>
        private int Sections(Guid task, List<HAE> baseLine, List<CuttingSection> cuts, bool along, double from, double to, double step, double left, double right, List<Section> sections)
        {
            if (Task(task) == null)
                return -6;
            var paths = (cuts ?? new List<CuttingSection>()).Select(s => Tuple.Create(s.Station, new List<Tuple<double, double, double>> { Tuple.Create(0.0, s.Start.X, s.Start.Y), Tuple.Create(Math.Sqrt((s.End.X - s.Start.X) * (s.End.X - s.Start.X) + (s.End.Y - s.Start.Y) * (s.End.Y - s.Start.Y)), s.End.X, s.End.Y) })).ToList();
            var a = new Alignment { Horizontal = baseLine ?? new List<HAE>() };
            if (a.Horizontal.Count > 0 && along)
                paths.Add(Tuple.Create(from, Polyline(a, false, step > 0 ? step : 1).Where(p => p.Key >= from - 1e-9 && p.Key <= to + 1e-9).Select(p => Tuple.Create(p.Key, p.Value.X, p.Value.Y)).ToList()));
            for (double s = from; a.Horizontal.Count > 0 && !along && step > 0 && s <= to + 1e-9; s += step)
            {
                Plan(a, s, out double x, out double y);
                Plan(a, s + 1e-4, out double x2, out double y2);
                double len = Math.Sqrt((x2 - x) * (x2 - x) + (y2 - y) * (y2 - y)), nx = (y2 - y) / len, ny = -(x2 - x) / len;
                paths.Add(Tuple.Create(s, new List<Tuple<double, double, double>> { Tuple.Create(-left, x - nx * left, y - ny * left), Tuple.Create(right, x + nx * right, y + ny * right) }));
            }
            foreach (var path in paths)
            {
                var section = new Section { Station = path.Item1 };
                foreach (var f in Surfaces(task))
                {
                    var triangles = Triangles(f.Geom);
                    var points = new List<SectionPoint>();
                    for (int i = 0; i + 1 < path.Item2.Count; i++)
                    {
                        var p = path.Item2[i];
                        var q = path.Item2[i + 1];
                        var ts = new SortedSet<double> { 0, 1 };
                        foreach (var t in triangles)
                            for (int k = 0; k < 3; k++)
                                if (Geo.Crossing(p.Item2, p.Item3, q.Item2, q.Item3, t[k], t[(k + 1) % 3], out double u))
                                    ts.Add(u);
                        foreach (double u in ts)
                        {
                            double h = HeightOn(triangles, p.Item2 + u * (q.Item2 - p.Item2), p.Item3 + u * (q.Item3 - p.Item3));
                            double d = p.Item1 + u * (q.Item1 - p.Item1);
                            if (!double.IsNaN(h) && (points.Count == 0 || Math.Abs(points.Last().Distance - d) > 1e-9))
                                points.Add(new SectionPoint { Height = h, Distance = d, ProfileNumber = along ? d : path.Item1 });
                        }
                    }
                    if (points.Count > 0)
                        section.ObjectSections[f.Id] = new ObjectSection { ObjectId = f.Id, SpatialSections = { new SpatialSection { SectionType = SpatialSection.SpatialSectionType.LineString, Points = points } } };
                }
                sections.Add(section);
            }
            return 1;
        }

        private void On(TriangulateBoundedSurfaceCommand c)
        {
            var r = (TriangulateBoundedSurfaceCommandResult)c.Result;
            r.ErrorCode = c.Surface?.OuterBoundary == null ? -5 : 0;
            if (r.ErrorCode == 0)
                r.Triangles = Geo.Triangulate(c.Surface);
        }

        /// <summary>
        /// The profile (x across, to the left of the path, y up) set square to the path at each path
        /// vertex; its edges joined from vertex to vertex, and the end profiles filled when asked.
        /// </summary>
        private void On(TessellateExtrusionCommand c)
        {
            var r = (TessellateExtrusionCommandResult)c.Result;
            var profile = Geo.Vertices(c.Extrusion?.Profile);
            var path = Geo.Vertices(c.Extrusion?.Path);
            r.ErrorCode = profile.Count < 2 || path.Count < 2 ? -5 : 0;
            if (r.ErrorCode != 0)
                return;
            var set = r.Triangles = new TriangleSet();
            int n = profile.Count;
            for (int i = 0; i < path.Count; i++)
            {
                var prev = path[Math.Max(0, i - 1)];
                var next = path[Math.Min(path.Count - 1, i + 1)];
                double dx = next.X - prev.X, dy = next.Y - prev.Y, len = Math.Sqrt(dx * dx + dy * dy), z = path[i].Z == Undefined ? 0 : path[i].Z;
                set.Vertices.AddRange(profile.Select(p => new NDAPI_Point(path[i].X - dy / len * p.X, path[i].Y + dx / len * p.X, z + p.Y)));
            }
            bool closed = c.Extrusion.Profile.IsClosed;
            for (int i = 0; i + 1 < path.Count; i++)
                for (int j = 0; j < (closed ? n : n - 1); j++)
                {
                    uint a = (uint)(i * n + j), b = (uint)(i * n + (j + 1) % n), a2 = a + (uint)n, b2 = b + (uint)n;
                    set.Indexes.AddRange(new[] { a, b, b2, a, b2, a2 });
                }
            if (c.FillEnds && closed)
            {
                var cap = Geo.Triangulate(new NDAPI_BoundedSurface { OuterBoundary = new NDAPI_LineString { IsClosed = true, Points = profile.Select(p => new NDAPI_Point(p.X, p.Y, 0)).ToList() } });
                var index = cap.Vertices.Select(v => (uint)profile.FindIndex(p => p.X == v.X && p.Y == v.Y)).ToList();
                set.Indexes.AddRange(cap.Indexes.Select(i => index[(int)i]));
                set.Indexes.AddRange(cap.Indexes.Select(i => index[(int)i] + (uint)((path.Count - 1) * n)));
            }
        }
    }
}
