// The host program's part for the importer/exporter plug-in (008): it creates the plug-in classes (there is
// no COM registration here, so directly), hands them its own objects as COM objects, and prints what it gets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using COMInterfaces;
using FeatureImporterLib;
using HostInterop;
using iModelImportExport;
using Integrator5Lib;
using IEnumUnknown = COMInterfaces.IEnumUnknown;
using IQtmAlignment3 = COMInterfaces.IQtmAlignment3;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        // With no argument the file is roads.icm.dgn beside the executable; GetFullPath makes a
        // relative argument absolute against the current directory.
        string file = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "roads.icm.dgn"));

        // Alignment import: open, show the property page's lists, import each accepted alignment.
        var importer = new importAx();
        string name;
        importer.Get(out name);
        Console.WriteLine("Importer: {0}, file {1}", name, file);
        importer.Open(HostComObject.Wrap(new object()), HostComObject.Wrap(new object()), file);
        using (var page = new bentley_iModelPropertyPage())
        {
            // The importer is the page's only object. It must be set before Activate, since the
            // page reads its objects when activated.
            page.SetObjects(1, new object[] { importer });
            // A zero parent leaves the page unparented; left and top default to 0, so the page is
            // 500 by 250.
            page.Activate(IntPtr.Zero, new olePropertyPages.RECT { right = 500, bottom = 250 }, false);
            // Grids returns grids in depth-first control order; the first one found is printed as
            // the main list, the rest as other.
            var grids = Grids(page);
            foreach (var grid in grids)
                foreach (DataGridViewRow row in grid.Rows)
                    Console.WriteLine("  page {0}: {1} import={2}", grid == grids[0] ? "main " : "other", row.Cells["Name"].Value, row.Cells["Import"].Value);
        }
        int count;
        // One Import call is made per counted alignment, each filling a new HostAlignment.
        importer.GetCountToImport(out count);
        for (int i = 0; i < count; ++i)
        {
            var alignment = new HostAlignment();
            importer.Import(HostComObject.Wrap(alignment));
            alignment.Print();
        }
        importer.Close();

        // Feature import, then export of the host's copies of those layers to a new file and again
        // (with one feature more) to the same file, which then gains only the new one.
        var layers = ImportFeatures(file);
        string output = Path.Combine(Path.GetTempPath(), "ImporterHost-export.icm.dgn");
        // File.Delete does not throw when the file is absent; this way the first Export always
        // writes a new file.
        File.Delete(output);
        Export(layers, output);
        // The layers keep the sync ids Copy gave them, so the second export carries the first
        // export's ids plus this new one. The added kerb runs from (1000, 2005) at elevation 50 to
        // (1100, 2005) at 52.
        layers[0].Features.Add(new HostFeature("Added kerb", Guid.NewGuid().ToString(), new double[,] { { 1000, 2005, 50 }, { 1100, 2005, 52 } }));
        Export(layers, output);
        Console.WriteLine("Read back {0}:", output);
        // The returned copies are not used; the call only prints what the file now holds.
        ImportFeatures(output);
        return 0;
    }

    /// <summary>
    /// Checks each child, then descends into it, so grids nested in panels are found too.
    /// </summary>
    static List<DataGridView> Grids(Control parent)
    {
        var grids = new List<DataGridView>();
        foreach (Control c in parent.Controls)
        {
            if (c is DataGridView) grids.Add((DataGridView)c);
            grids.AddRange(Grids(c));
        }
        return grids;
    }

    static List<HostLayer> ImportFeatures(string file)
    {
        var importer = new BentleyFeature();
        // The visitor is wrapped as a COM object before it reaches the importer, then removed once
        // the import is done.
        importer.AddVisitor((qtmCommon.IQtmProgressVisitor)HostComObject.Wrap(new HostProgress()));
        importer.Import(file);
        importer.ClearVisitors();
        var layers = new List<HostLayer>();
        for (uint l = 0; l < importer.GetLayerCount(); ++l)
        {
            QtmObjectLayer layer = importer.GetLayer(l);
            Console.WriteLine("Layer {0}: {1} features, {2} zones", layer.GetName(), layer.GetFeatureCount(), layer.GetZoneCount());
            var copy = new HostLayer(layer.GetName());
            for (uint f = 0; f < layer.GetFeatureCount(); ++f)
                copy.Features.Add(Copy("feature", layer.GetFeature(f).GetName(), layer.GetFeature(f).GetSegmentCount(), layer.GetFeature(f).GetSegment));
            for (uint z = 0; z < layer.GetZoneCount(); ++z)
                copy.Zones.Add(Copy("zone", layer.GetZone(z).GetName(), layer.GetZone(z).GetRingCount(), layer.GetZone(z).GetRing));
            layers.Add(copy);
        }
        return layers;
    }

    /// <summary>Prints an imported feature or zone and returns the host's copy of it, with a new sync id.</summary>
    static HostFeature Copy(string kind, string name, uint count, Func<uint, QtmLine> line)
    {
        Console.WriteLine("  {0} {1}:", kind, name);
        // Null vertices start the copy with no lines; one HostLine is added per segment below.
        var copy = new HostFeature(name, Guid.NewGuid().ToString(), null);
        for (uint s = 0; s < count; ++s)
        {
            QtmLine l = line(s);
            // One row per vertex; columns 0, 1 and 2 hold x, y and elevation.
            var vertices = new double[l.GetVertexCount(), 3];
            var text = new List<string>();
            for (uint v = 0; v < l.GetVertexCount(); ++v)
            {
                // The out arguments write straight into the array cells.
                l.GetVertex(v, out vertices[v, 0], out vertices[v, 1]);
                vertices[v, 2] = l.GetElevation(v);
                text.Add(string.Format("({0:0.###} {1:0.###} {2:0.###})", vertices[v, 0], vertices[v, 1], vertices[v, 2]));
            }
            Console.WriteLine("    {0}{1}", string.Join(" ", text), l.IsClosed() ? " closed" : "");
            copy.Lines.Add(new HostLine(vertices));
        }
        return copy;
    }

    static void Export(List<HostLayer> layers, string file)
    {
        var exporter = new FeatureExporter();
        foreach (var layer in layers)
            exporter.AddLayer((QtmObjectLayer)HostComObject.Wrap(layer));
        exporter.Export(file);
        Console.WriteLine("Exported {0} layers to {1}", layers.Count, file);
    }
}

/// <summary>The host's alignment: it takes geometry and properties and prints them.</summary>
class HostAlignment : IQtmAlignment3, IQtmPropertyOwner
{
    /// <summary>
    /// Filled through the wrapped bag that GetProperties hands out, and printed by Print.
    /// </summary>
    private readonly HostPropertyBag m_properties = new HostPropertyBag();
    /// <summary>
    /// Output is collected here and written only when Print runs.
    /// </summary>
    private readonly List<string> m_lines = new List<string>();

    public void AddGeometric(IEnumUnknown horizontal, IEnumUnknown vertical, string name)
    {
        m_lines.Add("Alignment " + name);
        // Every horizontal item is read as an IQtmPoint. Those that also implement
        // IQtmTransitionDetail are printed with their curve instead of as a bare point.
        foreach (object item in Items(horizontal))
        {
            double x, y, z;
            ((IQtmPoint)item).GetPoint(out x, out y, out z);
            var transition = item as IQtmTransitionDetail;
            if (transition == null)
            {
                m_lines.Add(string.Format("  H point ({0:0.###} {1:0.###})", x, y));
                continue;
            }
            double sx, sy, ex, ey, entry, exit, r0, r1, cx, cy, length, radius;
            bool clockwise;
            // The same start and end variables are overwritten by all three calls. Only the spiral
            // lengths, the radius and the clockwise flag from GetCurve are kept.
            transition.GetSpiral(spiralType.@in, out sx, out sy, out ex, out ey, out entry, out r0, out r1, out clockwise);
            transition.GetSpiral(spiralType.@out, out sx, out sy, out ex, out ey, out exit, out r0, out r1, out clockwise);
            transition.GetCurve(out sx, out sy, out ex, out ey, out cx, out cy, out length, out radius, out clockwise);
            m_lines.Add(string.Format("  H transition ({0:0.###} {1:0.###}) radius {2:0.###} {3} spirals {4:0.###}/{5:0.###}", x, y, radius, clockwise ? "right" : "left", entry, exit));
        }
        foreach (object item in Items(vertical))
        {
            // For vertical items GetPoint yields station in x and elevation in y.
            double x, y, z;
            ((IQtmSection)item).GetPoint(out x, out y, out z);
            var curve = item as IQtmCurveSection;
            if (curve == null)
            {
                m_lines.Add(string.Format("  V point station {0:0.###} elevation {1:0.###}", x, y));
                continue;
            }
            double station, elevation, length, radius;
            curveType type;
            curve.GetVerticalCurve(out station, out elevation, out length, out radius, out type);
            m_lines.Add(string.Format("  V curve station {0:0.###} elevation {1:0.###} length {2:0.###} radius {3:0.###} {4}", station, elevation, length, radius, type));
        }
    }

    /// <summary>
    /// Fetches one item per Next call and stops on any non-zero result or a fetch of fewer than
    /// one. For two items: two S_OK calls, then a third that fetches 0 and ends the loop. A null
    /// list yields nothing.
    /// </summary>
    private static IEnumerable<object> Items(IEnumUnknown list)
    {
        if (list == null)
            yield break;
        var item = new object[1];
        uint fetched;
        while (list.Next(1, item, out fetched) == 0 && fetched == 1)
            yield return item[0];
    }

    /// <summary>
    /// Values the importer writes through this bag land in m_properties.
    /// </summary>
    public void GetProperties(out IPropertyBag bag) { bag = (IPropertyBag)HostComObject.Wrap(m_properties); }

    /// <summary>
    /// Incoming properties are ignored.
    /// </summary>
    public void SetProperties(IPropertyBag bag) { }

    public void Print()
    {
        m_lines.ForEach(Console.WriteLine);
        // SortedDictionary prints the properties in key order.
        foreach (var p in m_properties.Values)
            Console.WriteLine("  property {0} = {1}", p.Key, p.Value);
    }
}

class HostPropertyBag : IPropertyBag
{
    public readonly SortedDictionary<string, object> Values = new SortedDictionary<string, object>();

    public void Read(string pszPropName, ref object pVar, IErrorLog pErrorLog)
    {
        object value;
        // An unknown name reads as null.
        pVar = Values.TryGetValue(pszPropName, out value) ? value : null;
    }

    /// <summary>
    /// Writing an existing name replaces its value.
    /// </summary>
    public void Write(string pszPropName, ref object pVar) { Values[pszPropName] = pVar; }
}

class HostProgress : qtmCommon.IQtmProgressVisitor
{
    public void SetProgressRange(int lower, int upper) { Console.WriteLine("Progress range {0}..{1}", lower, upper); }
    public void UpdateProgress(int progress) { }
    public void UpdateMessage(string message) { Console.WriteLine("Progress: {0}", message); }
    /// <summary>
    /// Never reports a cancel, so the import always runs to its end.
    /// </summary>
    public void UserAborted(out bool aborted) { aborted = false; }
}

/// <summary>The host's feature layer; the features and zones it hands out are COM objects.</summary>
class HostLayer : QtmObjectLayer
{
    private readonly string m_name;
    public readonly List<HostFeature> Features = new List<HostFeature>();
    public readonly List<HostFeature> Zones = new List<HostFeature>();

    public HostLayer(string name) { m_name = name; }
    public string GetName() { return m_name; }
    public uint GetFeatureCount() { return (uint)Features.Count; }
    /// <summary>
    /// The index is cast to int; an index past the end throws ArgumentOutOfRangeException.
    /// </summary>
    public QtmFeature GetFeature(uint index) { return (QtmFeature)HostComObject.Wrap(Features[(int)index]); }
    public uint GetZoneCount() { return (uint)Zones.Count; }
    public QtmZone GetZone(uint index) { return (QtmZone)HostComObject.Wrap(Zones[(int)index]); }
    /// <summary>
    /// Reports no point clouds, so GetPointCloud has nothing to return.
    /// </summary>
    public uint GetPointCloudCount() { return 0; }
    public QtmPointCloud GetPointCloud(uint index) { throw new NotImplementedException(); }
}

/// <summary>The host's feature or zone: lines of vertices, and its sync id as the "syncid" property.</summary>
class HostFeature : QtmFeature, QtmZone, IQtmPropertyOwner
{
    private readonly string m_name;
    private readonly HostPropertyBag m_properties = new HostPropertyBag();
    public readonly List<HostLine> Lines = new List<HostLine>();

    public HostFeature(string name, string syncId, double[,] vertices)
    {
        m_name = name;
        // The sync id is stored as the "syncid" property, which GetProperties exposes.
        m_properties.Values["syncid"] = syncId;
        if (vertices != null)
            Lines.Add(new HostLine(vertices));
    }

    public string GetName() { return m_name; }
    public void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y) { throw new NotImplementedException(); }
    public uint GetSegmentCount() { return (uint)Lines.Count; }
    public QtmLine GetSegment(uint index) { return (QtmLine)HostComObject.Wrap(Lines[(int)index]); }
    public FeatureType GetFeatureType() { throw new NotImplementedException(); }
    /// <summary>
    /// A zone's rings are the same lines as a feature's segments.
    /// </summary>
    public uint GetRingCount() { return (uint)Lines.Count; }
    public QtmLine GetRing(uint index) { return GetSegment(index); }
    public ZoneType GetZoneType() { return ZoneType.UndefinedZone; }
    public void GetProperties(out IPropertyBag bag) { bag = (IPropertyBag)HostComObject.Wrap(m_properties); }
    public void SetProperties(IPropertyBag bag) { }
}

class HostLine : QtmLine
{
    private readonly double[,] m_vertices;

    public HostLine(double[,] vertices) { m_vertices = vertices; }
    public void GetExtents(out double min_x, out double max_x, out double min_y, out double max_y) { throw new NotImplementedException(); }
    /// <summary>
    /// The vertex count is the number of rows in the array.
    /// </summary>
    public uint GetVertexCount() { return (uint)m_vertices.GetLength(0); }
    public void GetVertex(uint index, out double x, out double y) { x = m_vertices[index, 0]; y = m_vertices[index, 1]; }
    /// <summary>
    /// Every vertex has an elevation, taken from column 2.
    /// </summary>
    public bool HasElevation() { return true; }
    public double GetElevation(uint index) { return m_vertices[index, 2]; }
    public void GetElevationExtents(out double min_z, out double max_z) { throw new NotImplementedException(); }
    public WidthState HasWidth() { return WidthState.NoWidth; }
    public double GetWidth(uint index) { throw new NotImplementedException(); }
    public double GetConstantWidth() { throw new NotImplementedException(); }
    /// <summary>
    /// Lines are always reported open, even when the first and last vertices coincide.
    /// </summary>
    public bool IsClosed() { return false; }
}
