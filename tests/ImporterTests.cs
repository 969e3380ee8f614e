// Tests of the importer/exporter plug-in (008), driven as the host program drives it: the plug-in classes
// are created directly and get the host's objects as COM objects (HostInterop.HostComObject).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Bentley.Geometry;
using Bentley.Geometry.Common;
using FeatureImporterLib;
using HostInterop;
using iModelImportExport;
using Integrator5Lib;
using Xunit;
using IEnumUnknown = COMInterfaces.IEnumUnknown;
using IPropertyBag = COMInterfaces.IPropertyBag;
using IQtmPropertyOwner = COMInterfaces.IQtmPropertyOwner;

/// <summary>
/// Drives the plug-in classes the way the host does. Helpers build a repository XML file in the
/// temp folder from the plug-in's own embedded schema plus hand-made instances. The importer or
/// exporter under test then reads or writes that file. Small host-side classes, wrapped by
/// HostComObject, receive or supply the data, so the tests can inspect what crossed the COM
/// boundary.
/// </summary>
public class ImporterTests
{
    // ---- repositories made for the tests ----

    static string Xml(IGeometry g, string level = null)
    {
        // The level is attached as extended data before serializing, so the feature importer can
        // group the geometry by it; the cast assumes the geometry derives from NullGeometry.
        if (level != null)
            ((NullGeometry)g).ExtendedDataValueSetter.Add("level", level);
        var sb = new StringBuilder();
        // Written as a fragment with no XML declaration, so the text can sit inside an instance's
        // property element in the repository.
        using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
            ((GeometryBase)g).WriteXml(w);
        return sb.ToString();
    }

    /// <summary>
    /// Props alternate name and value: ("Name", "Main", "SyncId", "h-1") gives two P elements.
    /// Values go in unescaped, so geometry XML becomes child markup of its P element.
    /// </summary>
    static string Instance(string cls, string id, params string[] props)
    {
        var sb = new StringBuilder(string.Format("<Instance schema=\"Civil\" class=\"{0}\" id=\"{1}\">", cls, id));
        for (int i = 0; i < props.Length; i += 2)
            sb.AppendFormat("<P name=\"{0}\">{1}</P>", props[i], props[i + 1]);
        return sb.Append("</Instance>").ToString();
    }

    static string Rel(string cls, string source, string target)
    {
        // Each relationship gets a fresh GUID as its id; source and target are instance ids such
        // as "a" and "p".
        return string.Format("<Relationship schema=\"Civil\" class=\"{0}\" id=\"{1}\" source=\"{2}\" target=\"{3}\" />", cls, Guid.NewGuid(), source, target);
    }

    /// <summary>A repository file holding the plug-in's Civil schema (at that version) and the instances.</summary>
    static string Repo(string version, params string[] instances)
    {
        string schema;
        // The schema text comes from a manifest resource of the assembly that holds importAx, so
        // it is the schema the plug-in carries.
        using (var s = typeof(importAx).Assembly.GetManifestResourceStream("iModelImportExport.Civil.01.01.ecschema.xml"))
            schema = new StreamReader(s).ReadToEnd();
        // Anything before the ECSchema element is cut off so the schema can be nested under
        // Schemas, and its version attribute is rewritten; passing "02.00" yields a schema of
        // another major version.
        schema = schema.Substring(schema.IndexOf("<ECSchema")).Replace("version=\"01.01\"", "version=\"" + version + "\"");
        string path = Path.Combine(Path.GetTempPath(), "imp-" + Guid.NewGuid() + ".icm.dgn");
        File.WriteAllText(path, "<Repository masterUnit=\"m\"><Schemas>" + schema + "</Schemas><Instances>" + string.Concat(instances) + "</Instances></Repository>");
        return path;
    }

    static DPoint3d P(double x, double y, double z = 0) { return new DPoint3d(x, y, z); }

    static LineString Line(params DPoint3d[] points) { return new LineString(points); }

    static CurveChain Chain(params IPrimitiveCurve[] curves) { return new CurveChain(curves); }

    /// <summary>Straight east from the origin, a spiral into an arc of radius 100 turning left, a spiral out, straight on.</summary>
    static CurveChain SpiralArcSpiral(double entryRadius, bool withArc)
    {
        var curves = new List<IPrimitiveCurve> { new LineSegment(P(0, 0), P(100, 0)) };
        var entry = new TransitionSpiral(P(100, 0), Angle.FromRadians(0), 0, entryRadius, 40, 1);
        curves.Add(entry);
        DVector3d t;
        // The spiral's end point and its tangent there fix where the next piece starts; dir is
        // that heading in radians.
        DPoint3d at = entry.PointAtFraction(1, out t);
        double dir = Math.Atan2(t.Y, t.X);
        if (withArc)
        {
            // The centre lies 100 to the left of the travel direction, (-sin, cos) times the
            // radius, so the arc turns left.
            var c = P(at.x - 100 * Math.Sin(dir), at.y + 100 * Math.Cos(dir));
            // Start angle dir - π/2 points from the centre back to the spiral's end; sweeping 0.5
            // radians adds 0.5 to the heading, as the update below repeats.
            var arc = new CircularArc(c, 100, Angle.FromRadians(dir - Math.PI / 2), Angle.FromRadians(0.5));
            curves.Add(arc);
            at = arc.PointAtFraction(1, out t);
            dir += 0.5;
        }
        // The exit spiral's radius arguments are fixed at 100 and 0, mirroring the entry's 0 and
        // entryRadius. So with entryRadius 120 the two spirals do not meet the same radius, and
        // with withArc false they meet each other directly.
        var exit = new TransitionSpiral(at, Angle.FromRadians(dir), 100, 0, 40, 1);
        curves.Add(exit);
        at = exit.PointAtFraction(1, out t);
        curves.Add(new LineSegment(at, P(at.x + 100 * t.X, at.y + 100 * t.Y)));
        return Chain(curves.ToArray());
    }

    // ---- the host's side ----

    class Bag : IPropertyBag
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        /// <summary>
        /// Unknown names read back as null rather than failing.
        /// </summary>
        public void Read(string name, ref object value, COMInterfaces.IErrorLog log) { object v; value = Values.TryGetValue(name, out v) ? v : null; }
        public void Write(string name, ref object value) { Values[name] = value; }
    }

    /// <summary>
    /// Stands in for the host's alignment. The importer hands it the horizontal and vertical items
    /// and the name through AddGeometric, and writes properties into the bag that GetProperties
    /// returns, which the tests read from Properties.
    /// </summary>
    class HostAlignment : COMInterfaces.IQtmAlignment3, IQtmPropertyOwner
    {
        public readonly Bag Properties = new Bag();
        public List<object> H, V;
        public string Name;

        public void AddGeometric(IEnumUnknown horizontal, IEnumUnknown vertical, string name) { H = Items(horizontal); V = Items(vertical); Name = name; }
        public void GetProperties(out IPropertyBag bag) { bag = (IPropertyBag)HostComObject.Wrap(Properties); }
        public void SetProperties(IPropertyBag bag) { }

        /// <summary>
        /// Pulls one element per Next call and stops when Next returns nonzero or fetches nothing;
        /// a null enumerator gives an empty list.
        /// </summary>
        static List<object> Items(IEnumUnknown e)
        {
            var items = new List<object>();
            var one = new object[1];
            uint n;
            while (e != null && e.Next(1, one, out n) == 0 && n == 1)
                items.Add(one[0]);
            return items;
        }
    }

    /// <summary>
    /// Only UserAborted carries data: it reports the Abort flag, while the progress calls are
    /// accepted and dropped.
    /// </summary>
    class Progress : qtmCommon.IQtmProgressVisitor
    {
        public bool Abort;
        public void SetProgressRange(int lower, int upper) { }
        public void UpdateProgress(int progress) { }
        public void UpdateMessage(string message) { }
        public void UserAborted(out bool aborted) { aborted = Abort; }
    }

    /// <summary>
    /// One host layer named "Kerbs" whose Features and Zones lists are served through the host's
    /// layer interface, each item wrapped as a COM object when asked for; it has no point clouds.
    /// </summary>
    class HostLayer : QtmObjectLayer
    {
        public readonly List<HostFeature> Features = new List<HostFeature>(), Zones = new List<HostFeature>();
        public string GetName() { return "Kerbs"; }
        public uint GetFeatureCount() { return (uint)Features.Count; }
        public QtmFeature GetFeature(uint i) { return (QtmFeature)HostComObject.Wrap(Features[(int)i]); }
        public uint GetZoneCount() { return (uint)Zones.Count; }
        public QtmZone GetZone(uint i) { return (QtmZone)HostComObject.Wrap(Zones[(int)i]); }
        public uint GetPointCloudCount() { return 0; }
        public QtmPointCloud GetPointCloud(uint i) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// Serves as both a feature and a zone: its lines are the feature's segments and equally the
    /// zone's rings, so a zone built from two line arrays has two rings. The sync id is stored in
    /// the bag under "syncid".
    /// </summary>
    class HostFeature : QtmFeature, QtmZone, IQtmPropertyOwner
    {
        readonly string m_name;
        readonly Bag m_bag = new Bag();
        public readonly List<HostLine> Lines = new List<HostLine>();
        public HostFeature(string name, string syncId, params double[][] lines)
        {
            m_name = name;
            m_bag.Values["syncid"] = syncId;
            foreach (var l in lines) Lines.Add(new HostLine(l));
        }
        public string GetName() { return m_name; }
        public void GetExtents(out double a, out double b, out double c, out double d) { throw new NotImplementedException(); }
        public uint GetSegmentCount() { return (uint)Lines.Count; }
        public QtmLine GetSegment(uint i) { return (QtmLine)HostComObject.Wrap(Lines[(int)i]); }
        public FeatureType GetFeatureType() { throw new NotImplementedException(); }
        public uint GetRingCount() { return (uint)Lines.Count; }
        public QtmLine GetRing(uint i) { return GetSegment(i); }
        public ZoneType GetZoneType() { return ZoneType.UndefinedZone; }
        public void GetProperties(out IPropertyBag bag) { bag = (IPropertyBag)HostComObject.Wrap(m_bag); }
        public void SetProperties(IPropertyBag bag) { }
    }

    /// <summary>Vertices as x, y, z triples.</summary>
    class HostLine : QtmLine
    {
        readonly double[] m_v;
        public HostLine(double[] v) { m_v = v; }
        public void GetExtents(out double a, out double b, out double c, out double d) { throw new NotImplementedException(); }
        /// <summary>
        /// Vertex i reads entries 3i, 3i+1 and 3i+2. For example, {0,0,1, 10,0,2} has two vertices,
        /// the second at (10, 0) with elevation 2.
        /// </summary>
        public uint GetVertexCount() { return (uint)m_v.Length / 3; }
        public void GetVertex(uint i, out double x, out double y) { x = m_v[3 * i]; y = m_v[3 * i + 1]; }
        public bool HasElevation() { return true; }
        public double GetElevation(uint i) { return m_v[3 * i + 2]; }
        public void GetElevationExtents(out double a, out double b) { throw new NotImplementedException(); }
        public WidthState HasWidth() { return WidthState.NoWidth; }
        public double GetWidth(uint i) { throw new NotImplementedException(); }
        public double GetConstantWidth() { throw new NotImplementedException(); }
        /// <summary>
        /// Reports every line as open, including lines handed over as zone rings.
        /// </summary>
        public bool IsClosed() { return false; }
    }

    static importAx Open(string file)
    {
        var ax = new importAx();
        // Both host arguments are empty objects; only the repository path carries data.
        ax.Open(HostComObject.Wrap(new object()), HostComObject.Wrap(new object()), file);
        return ax;
    }

    static HostAlignment ImportNext(importAx ax)
    {
        var alignment = new HostAlignment();
        // Each call hands the importer a fresh HostAlignment and returns it for inspection.
        ax.Import(HostComObject.Wrap(alignment));
        return alignment;
    }

    static double[] XY(object item)
    {
        double x, y, z;
        ((IQtmPoint)item).GetPoint(out x, out y, out z);
        // Rounded to 3 decimals so exact array comparisons tolerate floating-point noise.
        return new[] { Math.Round(x, 3), Math.Round(y, 3) };
    }

    static BentleyFeature ImportFeatures(string file, Progress progress = null)
    {
        var importer = new BentleyFeature();
        importer.AddVisitor((qtmCommon.IQtmProgressVisitor)HostComObject.Wrap(progress ?? new Progress()));
        importer.Import(file);
        return importer;
    }

    // ---- jobs ----

    [Fact]
    public void AlignmentImport_GivesPointsTransitionsAndSections()
    {
        // The profile rises at 2/100 = 0.02 up to station 100 and falls at -8/200 = -0.04 from
        // station 200. Both grade lines reach 13 at station 150, the B-spline's middle point.
        var profile = Chain(new LineSegment(P(0, 10), P(100, 12)),
            new BsplineCurve(3, new[] { P(100, 12), P(150, 13), P(200, 11) }, null),
            new LineSegment(P(200, 11), P(400, 3)));
        string file = Repo("01.01",
            Instance("Alignment", "a", "Name", "Main", "SyncId", "h-1", "Geometry", Xml(SpiralArcSpiral(100, true))),
            Instance("Profile", "p", "SyncId", "v-1", "Geometry", Xml(profile)),
            Instance("Stationing", "s", "StartStation", "1000", "DistanceAlong", "250"),
            Rel("Alignment_Profile_Active", "a", "p"), Rel("Alignment_Stationing", "a", "s"));
        var ax = Open(file);
        int count;
        ax.GetCountToImport(out count);
        // Only the alignment counts; profile and stationing are tied to it through the
        // relationships.
        Assert.Equal(1, count);
        var a = ImportNext(ax);
        ax.Close();

        Assert.Equal("Main", a.Name);
        // The line, the entry spiral, the arc and the exit spiral collapse into one transition,
        // leaving a point at the origin, the transition and a final item that is not a transition.
        Assert.Equal(3, a.H.Count);
        Assert.Equal(new[] { 0.0, 0.0 }, XY(a.H[0]));
        var t = (IQtmTransitionDetail)a.H[1];
        Assert.Equal(0.0, XY(t)[1], 3);   // the tangents meet on the first straight
        double sx, sy, ex, ey, entry, exit, r0, r1, cx, cy, len, radius;
        bool cw;
        t.GetSpiral(spiralType.@in, out sx, out sy, out ex, out ey, out entry, out r0, out r1, out cw);
        t.GetSpiral(spiralType.@out, out sx, out sy, out ex, out ey, out exit, out r0, out r1, out cw);
        t.GetCurve(out sx, out sy, out ex, out ey, out cx, out cy, out len, out radius, out cw);
        // Both spiral lengths come back as 40 and the curve radius as 100, as SpiralArcSpiral
        // built them; cw false matches its left turn.
        Assert.Equal(new[] { 40.0, 40.0, 100.0 }, new[] { entry, exit, radius });
        Assert.False(cw);
        Assert.False(a.H[2] is IQtmTransitionDetail);

        Assert.Equal(3, a.V.Count);
        double st, el, vl, vr;
        curveType ct;
        ((IQtmCurveSection)a.V[1]).GetVerticalCurve(out st, out el, out vl, out vr, out ct);
        // The vertical curve sits at the grades' intersection (150, 13) with length 100. The last
        // value is length over grade change: 100 / (0.02 - (-0.04)) = 1666.666667, rounded to 6
        // places.
        Assert.Equal(new[] { 150.0, 13.0, 100.0, 1666.666667 }, new[] { st, el, vl, Math.Round(vr, 6) });
        Assert.Equal(curveType.parabolic, ct);
        Assert.Equal(new[] { 400.0, 3.0 }, XY(a.V[2]));

        // The sync ids of the horizontal and vertical geometry and the stationing's attributes end
        // up in the host alignment's property bag.
        Assert.Equal("h-1", a.Properties.Values["horizontalsyncid"]);
        Assert.Equal("v-1", a.Properties.Values["parentverticalsyncid"]);
        Assert.Contains("StartStation=\"1000\" DistanceAlong=\"250\"", (string)a.Properties.Values["stationing"]);
    }

    [Fact]
    public void PropertyPage_ListsAlignmentsAndAppliesChoice()
    {
        // Both alignments share this straight; they differ only in name, sync id and corridor
        // membership.
        var straight = Xml(Line(P(0, 0), P(10, 0)));
        string file = Repo("01.01",
            Instance("Alignment", "a", "Name", "Main", "SyncId", "s", "Geometry", straight),
            Instance("Alignment", "b", "Name", "", "Geometry", straight),
            Instance("Corridor", "c"), Rel("Corridor_Alignment", "c", "a"));
        var ax = Open(file);
        using (var page = new bentley_iModelPropertyPage())
        {
            page.SetObjects(1, new object[] { ax });
            // Activating the page builds its controls: a TableLayoutPanel whose DataGridViews are
            // bound to AlignmentDataBinding rows.
            page.Activate(IntPtr.Zero, new olePropertyPages.RECT { right = 500, bottom = 250 }, false);
            var grids = ((TableLayoutPanel)page.Controls[0]).Controls.OfType<DataGridView>().ToList();
            var rows = grids.Select(g => ((System.Windows.Forms.BindingSource)g.DataSource).Cast<AlignmentDataBinding>().ToList()).ToList();
            // The first grid holds the alignment tied to the corridor. The second holds the other
            // one, whose empty name is shown as "Alignment".
            Assert.Equal(new[] { "Main" }, rows[0].Select(r => r.Name));
            Assert.Equal(new[] { "Alignment" }, rows[1].Select(r => r.Name));
            // IsPageDirty follows the COM property-page convention: 1 (S_FALSE) means not dirty
            // and 0 (S_OK) means dirty. Unticking a row makes the page dirty, and Apply then
            // returns S_OK.
            Assert.Equal(1, page.IsPageDirty());

            rows[1][0].Import = false;
            Assert.Equal(0, page.IsPageDirty());
            Assert.Equal(0, page.Apply());
        }
        int count;
        ax.GetCountToImport(out count);
        Assert.Equal(1, count);
        Assert.Equal("Main", ImportNext(ax).Name);
        ax.Close();
    }

    [Fact]
    public void FeatureImport_GroupsByLevel()
    {
        // Only this first element carries the Kerbs level, not the chain around it, yet the
        // chain's feature is counted on the Kerbs layer.
        var inner = Line(P(0, 0, 1), P(5, 0, 2));
        ((NullGeometry)inner).ExtendedDataValueSetter.Add("level", "Kerbs");
        // A three-point polygon, read back below as a closed four-vertex ring in a Water zone.
        var pond = new Polygon(new[] { P(0, 0), P(4, 0), P(4, 4) });
        string file = Repo("01.01",
            Instance("LinearEntity3d", "f1", "Name", "Kerb", "Geometry", Xml(Line(P(0, 1, 3), P(9, 1, 4)), "Kerbs")),
            Instance("LinearEntity3d", "f2", "Name", "Kerb 2", "Geometry", Xml(Chain(inner, new LineSegment(P(5, 0, 2), P(9, 0, 2))))),
            Instance("LinearEntity3d", "f3", "Name", "Pond", "Geometry", Xml(pond, "Water")),
            Instance("LinearEntity3d", "f4", "Name", "Mark", "Geometry", Xml(Line(P(1, 1), P(2, 2)))),
            Instance("Alignment", "a", "Name", "Not a feature", "Geometry", Xml(Line(P(0, 0), P(1, 0)), "Kerbs")));
        var importer = ImportFeatures(file);
        // Layers are keyed by name: Kerbs and Water come from levels, plus one named after the
        // file path for untagged geometry. The alignment instance adds nothing, and the ordering
        // puts the file-path layer last.
        var layers = Enumerable.Range(0, (int)importer.GetLayerCount()).Select(i => importer.GetLayer((uint)i)).ToDictionary(l => l.GetName());
        Assert.Equal(new[] { "Kerbs", "Water", file }, layers.Keys.OrderBy(k => k == file).ThenBy(k => k));

        var kerbs = layers["Kerbs"];
        Assert.Equal(2u, kerbs.GetFeatureCount());
        var kerb2 = kerbs.GetFeature(1);
        Assert.Equal(2u, kerb2.GetSegmentCount());
        double x, y;
        kerb2.GetSegment(1).GetVertex(1, out x, out y);
        // The second segment of Kerb 2 is the appended straight, whose vertex 1 is (9, 0) at
        // elevation 2.
        Assert.Equal(new[] { 9.0, 0.0, 2.0 }, new[] { x, y, kerb2.GetSegment(1).GetElevation(1) });

        var ring = layers["Water"].GetZone(0).GetRing(0);
        Assert.Equal(4u, ring.GetVertexCount());
        Assert.True(ring.IsClosed());
        Assert.Equal(1u, layers[file].GetFeatureCount());
    }

    [Fact]
    public void FeatureExport_WritesNewFileThenAppendsOnlyNewSyncIds()
    {
        // The file does not exist yet, so the first export writes a new repository.
        string file = Path.Combine(Path.GetTempPath(), "imp-" + Guid.NewGuid() + ".icm.dgn");
        var layer = new HostLayer();
        layer.Features.Add(new HostFeature("Kerb", Guid.NewGuid().ToString(), new double[] { 0, 0, 1, 10, 0, 2 }));
        layer.Zones.Add(new HostFeature("Pond", Guid.NewGuid().ToString(), new double[] { 0, 0, 0, 4, 0, 0, 4, 4, 0 }));
        var exporter = new FeatureExporter();
        exporter.AddLayer((QtmObjectLayer)HostComObject.Wrap(layer));
        exporter.Export(file);

        // Reading back gives one layer named after HostLayer.GetName, holding the kerb as a
        // feature and the pond as a zone.
        var kerbs = ImportFeatures(file).GetLayer(0);
        Assert.Equal("Kerbs", kerbs.GetName());
        Assert.Equal(new[] { 1u, 1u }, new[] { kerbs.GetFeatureCount(), kerbs.GetZoneCount() });
        double x, y;
        kerbs.GetFeature(0).GetSegment(0).GetVertex(1, out x, out y);
        Assert.Equal(new[] { 10.0, 0.0, 2.0 }, new[] { x, y, kerbs.GetFeature(0).GetSegment(0).GetElevation(1) });

        // The same layer is exported again with one extra feature, while the kerb and the pond
        // keep their sync ids.
        layer.Features.Add(new HostFeature("Kerb 2", Guid.NewGuid().ToString(), new double[] { 0, 5, 1, 10, 5, 2 }));
        exporter = new FeatureExporter();
        exporter.AddLayer((QtmObjectLayer)HostComObject.Wrap(layer));
        exporter.Export(file);

        kerbs = ImportFeatures(file).GetLayer(0);
        Assert.Equal(new[] { "Kerb", "Kerb 2" }, Enumerable.Range(0, (int)kerbs.GetFeatureCount()).Select(i => kerbs.GetFeature((uint)i).GetName()));
        Assert.Equal(1u, kerbs.GetZoneCount());
        var doc = new XmlDocument();
        doc.Load(file);
        // Two exports give two History revisions numbered above 0.
        Assert.Equal(2, doc.SelectNodes("/Repository/History/Revision[@number>0]").Count);
    }

    // ---- rules ----

    [Fact]
    public void SpiralsMerge_WithArcOrWithEachOther_ButNotWithAnArcOfAnotherRadius()
    {
        // Builds a one-alignment repository from the geometry and returns the imported horizontal
        // items.
        Func<IGeometry, List<object>> import = g =>
        {
            var ax = Open(Repo("01.01", Instance("Alignment", "a", "Name", "A", "SyncId", "s", "Geometry", Xml(g))));
            var a = ImportNext(ax);
            ax.Close();
            return a.H;
        };
        // Returns the in and out spiral lengths of a transition; a side without a spiral reads 0.
        Func<object, double[]> spirals = o =>
        {
            double sx, sy, ex, ey, inLen, outLen, r0, r1;
            bool cw;
            var t = (IQtmTransitionDetail)o;
            t.GetSpiral(spiralType.@in, out sx, out sy, out ex, out ey, out inLen, out r0, out r1, out cw);
            t.GetSpiral(spiralType.@out, out sx, out sy, out ex, out ey, out outLen, out r0, out r1, out cw);
            return new[] { inLen, outLen };
        };

        // Without an arc the two spirals meet directly and still merge into one transition with 40
        // on each side.
        var noArc = import(SpiralArcSpiral(100, false));
        Assert.Equal(3, noArc.Count);
        Assert.Equal(new[] { 40.0, 40.0 }, spirals(noArc[1]));

        // Entry radius 120 does not match the arc's 100, so nothing merges across it. The result
        // is one transition with only an in spiral and one with only an out spiral, four items in
        // all.
        var otherRadius = import(SpiralArcSpiral(120, true));
        Assert.Equal(4, otherRadius.Count);
        Assert.Equal(new[] { 40.0, 0.0 }, spirals(otherRadius[1]));
        Assert.Equal(new[] { 0.0, 40.0 }, spirals(otherRadius[2]));
    }

    [Fact]
    public void NearCollinearPoints_AreDroppedWithinOneCentimetre()
    {
        var ax = Open(Repo("01.01", Instance("Alignment", "a", "Name", "A", "SyncId", "s", "Geometry",
            Xml(Line(P(0, 0), P(50, 0.005), P(100, 0), P(150, 0.02), P(200, 0), P(200, 100))))));
        var a = ImportNext(ax);
        ax.Close();
        Assert.Equal(new[] { "0,0", "100,0", "150,0.02", "200,0", "200,100" }, a.H.Select(h => string.Join(",", XY(h))));
    }

    [Fact]
    public void SchemaOfAnotherMajorVersion_IsRefused()
    {
        string file = Repo("02.00", Instance("LinearEntity3d", "f", "Name", "Kerb", "Geometry", Xml(Line(P(0, 0), P(1, 0)))));
        // The alignment importer and the feature importer both refuse it.
        Assert.Throws<InvalidOperationException>(() => Open(file));
        Assert.Throws<InvalidOperationException>(() => ImportFeatures(file));
    }

    [Fact]
    public void ZoneWithTwoRings_IsRefusedOnExport()
    {
        var layer = new HostLayer();
        // Two line arrays make a zone with two rings; AddLayer refuses it, before any Export.
        layer.Zones.Add(new HostFeature("Pond", Guid.NewGuid().ToString(), new double[] { 0, 0, 0, 4, 0, 0, 4, 4, 0 }, new double[] { 1, 1, 0, 2, 1, 0, 2, 2, 0 }));
        var e = Assert.Throws<ApplicationException>(() => new FeatureExporter().AddLayer((QtmObjectLayer)HostComObject.Wrap(layer)));
        Assert.Equal("A zone with more than one ring cannot be exported.", e.Message);
    }

    [Fact]
    public void AbortedFeatureImport_ThrowsUserAborted()
    {
        string file = Repo("01.01", Instance("LinearEntity3d", "f", "Name", "Kerb", "Geometry", Xml(Line(P(0, 0), P(1, 0)), "Kerbs")));
        var importer = new BentleyFeature();
        importer.AddVisitor((qtmCommon.IQtmProgressVisitor)HostComObject.Wrap(new Progress { Abort = true }));
        // With Abort set, the visitor reports a user abort and Import ends in
        // UserAbortedException.
        Assert.Throws<UserAbortedException>(() => importer.Import(file));
    }
}
