using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Client;
using Cyvovo.Novapoint.Service.Geometry;
using Microsoft.Win32;
using Novapoint.Service.TaskConnector;
using Xunit;
using Server = CommandServer.CommandServer;
using Task = Novapoint.Service.TaskConnector.Task;
using TcException = Novapoint.Service.TaskConnector.Exception;

namespace Tests
{
    /// <summary>The stand-in service on a free port, with the client's registry port pointed at it.</summary>
    public sealed class StandInService : IDisposable
    {
        public Server Server { get; } = new Server(0);

        public StandInService()
        {
            Server.Start();
            // The server's port is written under the current user's key before the client
            // singleton is reset.
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Brimeto\Novapoint\DCMConnect"))
                key.SetValue("DCMPort", Server.Port);
            NovapointClient.Instance.Reset(false);
        }

        public void Dispose()
        {
            // The connection manager is disconnected before the server stops.
            TaskConnectionManager.Disconnect();
            Server.Stop();
        }
    }

    /// <summary>007's task connector through its public API against the stand-in service.</summary>
    [Collection("CommandService")]
    public class TaskConnectorTests : IClassFixture<StandInService>
    {
        private readonly StandInService m_service;

        public TaskConnectorTests(StandInService service)
        {
            m_service = service;
        }

        [Fact]
        public void ModelInfoVersionsAndTransactions()
        {
            // The model's version is set first, so VersionNumber must report it; both version
            // calls return 0 here, and the lowest API version is 1.0.0.0.
            m_service.Server.Model.MainApplicationVersion = new Version(2, 7, 1, 0);
            Assert.Equal(0, TaskConnectionManager.VersionNumber(out Version main, out Version _));
            Assert.Equal(new Version(2, 7, 1, 0), main);
            Assert.Equal((0, new Version(1, 0, 0, 0)), (TaskConnectionManager.LowestApiVersionNumber(out Version api), api));
            Assert.Equal(m_service.Server.Model.Info.Id, TaskConnectionManager.ActiveModelInfo.Id);
            // StartTransaction and EndTransaction raise and lower the server model's batch depth
            // by one.
            TaskConnectionManager.StartTransaction();
            Assert.Equal(1, m_service.Server.Model.BatchDepth);
            TaskConnectionManager.EndTransaction();
            Assert.Equal(0, m_service.Server.Model.BatchDepth);
        }

        [Fact]
        public void Codecs_RoundTrip()
        {
            var guid = Guid.NewGuid();
            string b64 = DCM_NDAPI.EncodeBase64GUID(guid.ToString());
            // A GUID is 16 bytes, which Base64 writes as 24 characters including padding.
            Assert.Equal(24, b64.Length);
            Assert.Equal(guid, new Guid(DCM_NDAPI.DecodeBase64GUID(b64)));
            int typeId = 0, id = 0;
            short version = 0;
            // A type id, a negative id and a version survive encoding to a string and decoding
            // back through the ref arguments.
            DCM_NDAPI.DecodeFeatureId(DCM_NDAPI.EncodeFeatureIdToString(70011, -5, 3), ref typeId, ref id, ref version);
            Assert.Equal((70011, -5, (short)3), (typeId, id, version));
        }

        /// <summary>
        /// The task is made without a folder.
        /// </summary>
        private static GeneralDesignTask NewTask(string name) => TaskConnectionManager.CreateGeneralDesignTask(name, "Standard", (TaskFolder)null);

        /// <summary>
        /// Flattens a task and all its descendants, parent before children.
        /// </summary>
        private static IEnumerable<Task> Tree(Task task) => new[] { task }.Concat(task.ChildTasks.SelectMany(Tree));

        /// <summary>
        /// A task counts as listed when any task in the general design category's trees has its
        /// GUID and is a GeneralDesignTask.
        /// </summary>
        private static bool Listed(Task task) => Tree(TaskConnectionManager.GetTasks(DCM_NDAPI.TaskCategories.GeneralDesign, false)).Any(t => t.GUID == task.GUID && t is GeneralDesignTask);

        private static NDAPI_LineString Line(bool closed, params double[] xy)
        {
            var line = new NDAPI_LineString { IsClosed = closed };
            // Reads xy as x, y pairs with z 0; an odd trailing value is ignored.
            for (int i = 0; i + 1 < xy.Length; i += 2)
                line.Points.Add(new NDAPI_Point(xy[i], xy[i + 1], 0));
            return line;
        }

        /// <summary>A task with a 3-4-5 line and a 20 x 10 rectangle as its result features, added in one session.</summary>
        private static (Task task, Feature line, Feature plot) TaskWithTwoFeatures()
        {
            var task = NewTask("Road");
            var line = new Feature { Geometry = Line(false, 0, 0, 3, 4) };
            line.Attributes.Add(new KeyValuePair<string, string>("Name", "Kerb"));
            var plot = new Feature { Geometry = Line(true, 0, 0, 20, 0, 20, 10, 0, 10) };
            var session = new Session();
            // Both features are created inside one session, and the tests use the ids they carry
            // after EndSession.
            Assert.True(session.StartSession(task));
            task.CreateFeature(session, line);
            task.CreateFeature(session, plot);
            Assert.True(session.EndSession());
            return (task, line, plot);
        }

        [Fact]
        public void Tasks_AreCreatedFoundByGuidAndCategoryAndDeleted()
        {
            var folder = TaskConnectionManager.CreateTaskFolder("Design", null);
            var task = TaskConnectionManager.CreateGeneralDesignTask("Bridge", "Standard", folder);
            Assert.Equal(("Design", "Bridge"), (folder.Name, TaskConnectionManager.GetTaskByGUID(task.GUID).Name));
            Assert.True(Listed(task));
            var road = TaskWithTwoFeatures();
            // Looking up by the line's net element id finds exactly the task that owns the line.
            Assert.Equal(road.task.GUID, Assert.Single(TaskConnectionManager.GetTasksByNetElementId(road.line.Id, DCM_NDAPI.TaskCategories.GeneralDesign)).GUID);
            var set = TaskConnectionManager.CreateClassificationSetTask("Codes", Guid.Empty);
            set.CreateClassificationTask("Asphalt");
            set.RetrieveClassificationTasks();
            Assert.Equal("Asphalt", Assert.Single(set.ChildTasks).Name);
            // Deleting the task definition hides it from the category listing, and UnDelete brings
            // it back.
            task.Delete(Task.DeleteMode.DeleteTaskDefinition);
            Assert.False(Listed(task));
            task.UnDelete();
            Assert.True(Listed(task));
        }

        [Fact]
        public void TaskProperties_AttachmentsAndQueries()
        {
            var task = NewTask("Properties");
            Assert.Null(task.GetProperty("Owner"));
            task.SetProperty("Owner", "Ann");
            // A second SetProperty replaces the first value; an unset property reads as null.
            task.SetProperty("Owner", "Bo");
            Assert.Equal("Bo", task.GetProperty("Owner"));
            task.MiscProjectFiles = new List<string> { "a.xml", "b.xml" };
            Assert.Equal(new[] { "a.xml", "b.xml" }, task.MiscProjectFiles);
            Assert.Null(task.MainProjectFile);
            string file = Path.GetTempFileName();
            task.MainProjectFile = file;
            Assert.Equal(file, task.MainProjectFile);
            var source = TaskWithTwoFeatures();
            // The calculation basis holds feature ids as strings, and its query resolves them to
            // the task that owns the feature.
            task.CalculationBasis = new List<string> { source.line.Id.ToString() };
            Assert.Equal(new[] { source.line.Id.ToString() }, task.CalculationBasis);
            Assert.Equal(source.task.GUID, Assert.Single(task.CalculationBasisQuery.SelectedTasks).GUID);
            task.CalculationBasisQuery.LocationQuery = new LocationQuery { ReflinkId = 7, FromPosition = 0.25 };
            Assert.Equal((7, 0.25), (task.CalculationBasisQuery.LocationQuery.ReflinkId, task.CalculationBasisQuery.LocationQuery.FromPosition));
        }

        [Fact]
        public void Session_MakesTheFeaturesResultFeaturesWithIds()
        {
            var (task, line, plot) = TaskWithTwoFeatures();
            // The two features get distinct positive ids, and both are reported as the task's
            // result features.
            Assert.True(line.Id > 0 && plot.Id > 0 && line.Id != plot.Id);
            Assert.Equal(new[] { line.Id, plot.Id }, task.GetResultFeatureIds().Select(f => f.Id).OrderBy(i => i));
            var session = new Session();
            session.StartSession(task);
            // The external id lets the later UpdateFeature in the same session target that
            // feature; the moved feature's id is then among the results.
            task.CreateFeature(session, new Feature { Geometry = Line(false, 0, 0, 1, 1) }, out Guid externalId);
            var moved = new Feature { Geometry = Line(false, 5, 5, 6, 6) };
            task.UpdateFeature(session, moved, externalId);
            Assert.True(session.EndSession());
            Assert.Contains(moved.Id, task.GetResultFeatureIds().Select(f => f.Id));
        }

        [Fact]
        public void ResultFeatures_ComeBackWithAttributesAndGeometry()
        {
            var (task, line, _) = TaskWithTwoFeatures();
            var read = task.GetResultFeatures().Single(f => f.Id == line.Id);
            Assert.Contains(new KeyValuePair<string, string>("Name", "Kerb"), read.Attributes);
            Assert.Equal(new[] { 0.0, 0, 3, 4 }, ((NDAPI_LineString)read.Geometry).Points.SelectMany(p => new[] { p.X, p.Y }));
            var other = NewTask("Reader");
            // Illustration objects name a whole task by its GUID, so the query returns both of its
            // features.
            other.IllustrationObjects = new List<string> { task.GUID.ToString() };
            Assert.Equal(2, other.IllustrationObjectsQuery.ResultFeatures.Count);
        }

        [Fact]
        public void Quantities_OfTaskQueryAndFeature()
        {
            var (task, line, plot) = TaskWithTwoFeatures();
            // The line is 5 long (3-4-5); the rectangle's perimeter is 2 x (20 + 10) = 60 and its
            // area 20 x 10 = 200; the task's lengths add to 5 + 60 = 65.
            Assert.Equal(5.0, line.Quantities.length, 9);
            Assert.Equal((60.0, 200.0), (plot.Quantities.length, plot.Quantities.area));
            Assert.Equal(65.0, task.Quantities.Sum(q => q.length), 9);
            var other = NewTask("Counter");
            other.CalculationBasis = new List<string> { plot.Id.ToString() };
            // Naming only the rectangle's id as calculation basis limits the query to its area of
            // 200.
            Assert.Equal(200.0, Assert.Single(other.CalculationBasisQuery.Quantities).area, 9);
            var bay = NewTask("Bay");
            // A 10 x 10 square whose right side is a half circle outwards: chord 10, bulge 0.5 (arc height / chord).
            var outline = new NDAPI_Polyline { IsClosed = true, Vertices = { new PolylineVertex(0, 0, 0, 0), new PolylineVertex(10, 0, 0, 0.5), new PolylineVertex(10, 10, 0, 0), new PolylineVertex(0, 10, 0, 0) } };
            bay.CreateMultiFeatures(new List<Feature> { new Feature { Geometry = outline } });
            var arc = Assert.Single(bay.Quantities);
            // Bulge 0.5 on a chord of 10 gives arc height 5, a half circle of radius 5. Length is
            // 10 + 10 + 10 + 5π = 30 + 5π; area is 100 plus half of 25π, i.e. 100 + 12.5π.
            Assert.Equal(30 + 5 * Math.PI, arc.length, 9);
            Assert.Equal(100 + 12.5 * Math.PI, arc.area, 9);
        }

        [Fact]
        public void Quantities_ClippedToTheLocationQuerysPolygon()
        {
            var (task, _, _) = TaskWithTwoFeatures();
            var left = new LocationQuery { Polygon = new List<Point> { new Point(-5, -5, 0), new Point(1.5, -5, 0), new Point(1.5, 15, 0), new Point(-5, 15, 0) } };
            // The polygon keeps x from -5 to 1.5. The line from (0,0) to (3,4) is cut at half its
            // length, 2.5, with no area. The rectangle keeps a 1.5 x 10 strip: area 15 and
            // boundary 1.5 + 10 + 1.5 = 13.
            Assert.Equal(new[] { (2.5, 0.0), (13.0, 15.0) }, task.ComputeQuantities(left).Select(q => (Math.Round(q.length, 9), Math.Round(q.area, 9))));
        }

        [Fact]
        public void ServiceErrorCode_BecomesExceptionWithItsResourceMessage()
        {
            var task = NewTask("Gone");
            task.Delete(Task.DeleteMode.DeleteTaskDefinition);
            // Reading a property of a deleted task raises the connector's exception, carrying the
            // service's error code and its resource text.
            var e = Assert.Throws<TcException>(() => task.MiscProjectFiles);
            Assert.Equal((ErrorCode.TaskNotFound, " Task not found"), (e.Code, e.Message));
        }

        [Fact]
        public void Session_EndedOrAbortedLeavesNothingBehind()
        {
            var task = NewTask("Aborted");
            var session = new Session();
            session.StartSession(task);
            task.CreateFeature(session, new Feature { Geometry = Line(false, 0, 0, 1, 1) });
            // Abort discards the created feature but leaves the session valid, so it can start
            // again; only EndSession makes it invalid.
            Assert.True(session.Abort());
            Assert.Empty(task.GetResultFeatureIds());
            Assert.True(session.IsValidSession());
            session.StartSession(task);
            Assert.True(session.EndSession());
            Assert.False(session.IsValidSession());
            Assert.Empty(task.GetResultFeatureIds());
        }
        /// <summary>
        /// The end station of LineThenArc: 100 of straight plus a quarter circle of radius 50, 2π x
        /// 50 / 4 = 25π, about 178.54 in all.
        /// </summary>
        private static readonly double ArcEnd = 100 + 25 * Math.PI;

        /// <summary>A 100 m line along x, then a quarter arc of radius 50 turning left to (150, 50); rising from 10 to 20.</summary>
        private static Alignment LineThenArc(string name)
        {
            var a = new Alignment { Name = name };
            a.HorizontalAlignmentElementList.Add(new HorizontalAlignmentElement { ElementNo = 1, HorizontalElementType = HorizontalAlignmentElement.ElementType.LINE_HORIZONTAL, FromStation = 0, ToStation = 100, EndX = 100 });
            // The arc runs from (100, 0) to (150, 50), so its centre is (100, 50), to the left of
            // travel.
            a.HorizontalAlignmentElementList.Add(new HorizontalAlignmentElement { ElementNo = 2, HorizontalElementType = HorizontalAlignmentElement.ElementType.ARC_HORIZONTAL, FromStation = 100, ToStation = ArcEnd, StartX = 100, EndX = 150, EndY = 50, FromRadius = 50, ToRadius = 50 });
            // One straight grade over the whole length, so the elevation at station s is 10 + 10 x
            // s / ArcEnd.
            a.VerticalAlignmentElementList.Add(new VerticalAlignmentElement { ElementsNo = 1, VerticalElementType = VerticalAlignmentElement.ElementType.LINE_VERTICAL, StartStation = 0, EndStation = ArcEnd, StartElevation = 10, EndElevation = 20 });
            return a;
        }

        private Alignment StoredAlignment(string name)
        {
            var owner = NewTask("Owner of " + name);
            // The alignment is stored as a referenced alignment task under a new owner task and
            // read back from the service.
            return TaskConnectionManager.CreateReferencedAlignmentTask(owner, LineThenArc(name), AlignmentType.Road, owner.GUID).GetAlignment();
        }

        [Fact]
        public void Alignment_IsCreatedUpdatedReadAndSampled()
        {
            var a = StoredAlignment("A1");
            Assert.Equal(("A1", AlignmentType.Road, 2, 1), (a.Name, a.AlignmentType, a.HorizontalAlignmentElementList.Count, a.VerticalAlignmentElementList.Count));
            var plan = a.GetHorizontalGeometry(Alignment.CalcOption.UsingStep, 50);
            // Sampling every 50 gives stations 0, 50, 100, 150 and the end station; Near compares
            // them within 1e-6.
            Assert.Equal(new[] { 0, 50, 100, 150, ArcEnd }, plan.Select(p => p.Key).ToArray(), new Near());
            // Points past station 100 lie on the arc, 50 from its centre (100, 50).
            Assert.All(plan.Where(p => p.Key > 100), p => Assert.Equal(50, Math.Sqrt((p.Value.X - 100) * (p.Value.X - 100) + (p.Value.Y - 50) * (p.Value.Y - 50)), 6));
            Assert.All(a.GetFullGeometry(Alignment.CalcOption.UsingStep, 50), p => Assert.Equal(10 + 10 * p.Key / ArcEnd, p.Value.Z, 6));
            // In the vertical geometry each point's X equals its station.
            Assert.All(a.GetVerticalGeometry(Alignment.CalcOption.UsingStep, 50), p => Assert.Equal(p.Key, p.Value.X, 9));
            // The point (50, 7) projects to station 50 at (50, 0) on the straight.
            Assert.Equal((50.0, 50.0, 0.0), Station(GeometryHelper.ComputeStationNumbers(a, Line(false, 50, 7))[0]));
            int link = a.LinkSequenceId;
            // The update keeps only the first horizontal element and switches the type, while the
            // link sequence id stays the same.
            TaskConnectionManager.UpdateReferencedAlignmentTask(a.TaskGUID, "A2", a.HorizontalAlignmentElementList.Take(1).ToList(), a.VerticalAlignmentElementList, AlignmentType.Railway);
            TaskConnectionManager.GetAlignmentCompleteInfo(a.TaskGUID, out string name, out _, out int refLink, out var horizontal, out _, out _, out AlignmentType type);
            Assert.Equal(("A2", AlignmentType.Railway, link, 1), (name, type, refLink, horizontal.Count));
            var free = TaskConnectionManager.CreateNonReferencedAlignmentTask(NewTask("Owner"), LineThenArc("Free"), new List<KeyValuePair<string, string>>(), Guid.Empty);
            Assert.Equal(2, free.GetAlignment().HorizontalAlignmentElementList.Count);
        }

        private static (double, double, double) Station(KeyValuePair<double, Point> p) => (Math.Round(p.Key, 4), Math.Round(p.Value.X, 4), Math.Round(p.Value.Y, 4));

        private class Near : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-6;

            /// <summary>
            /// A constant hash puts every value in one bucket, so equality within 1e-6 alone
            /// decides; near but unequal values could otherwise hash apart.
            /// </summary>
            public int GetHashCode(double x) => 0;
        }

        [Fact]
        public void StationAndPosition_AlongLineThenArcAndOutsideIt()
        {
            var a = LineThenArc("Local");
            Assert.Equal((0.0, ArcEnd), (a.StartStation, a.EndStation));
            // Position is station over total length: station 100 gives 100 / ArcEnd, and position
            // 0.5 gives half the end station.
            Assert.Equal(100 / ArcEnd, a.ComputePositionFromStation(100), 12);
            Assert.Equal(ArcEnd / 2, a.ComputeStationFromPosition(0.5), 12);
            // Stations outside the alignment clamp to positions 0 and 1, but a position above 1
            // throws.
            Assert.Equal((0.0, 1.0), (a.ComputePositionFromStation(-10), a.ComputePositionFromStation(ArcEnd + 1)));
            Assert.Throws<ArgumentException>(() => a.ComputeStationFromPosition(1.5));
        }

        [Fact]
        public void GetAlignment_FallsBackToTheOlderCommandWhenCompleteInfoIsNotSupported()
        {
            var owner = NewTask("Old service");
            var task = TaskConnectionManager.CreateReferencedAlignmentTask(owner, LineThenArc("Old"), AlignmentType.Road, owner.GUID);
            // With complete info switched off, the alignment read here has no vertical elements,
            // yet the PI list holds the heights 10 and 20.
            m_service.Server.Model.CompleteInfoSupported = false;
            try
            {
                var a = task.GetAlignment();
                Assert.Equal(("Old", 2, 0), (a.Name, a.HorizontalAlignmentElementList.Count, a.VerticalAlignmentElementList.Count));
                Assert.Equal(new[] { 10.0, 20.0 }, a.VerticalAlignmentPIElementList.Select(p => p.Height));
            }
            finally
            {
                // Restored in finally because every test in the class shares the fixture's server
                // model.
                m_service.Server.Model.CompleteInfoSupported = true;
            }
        }

        /// <summary>A task holding a 10 x 10 TIN whose plane rises with x (z = x).</summary>
        private static Task TaskWithSurface()
        {
            var task = NewTask("Terrain");
            // Two triangles over the corners (0,0,0), (10,0,10), (10,10,10) and (0,10,0): every
            // point of the square has z = x.
            var tin = new NDAPI_TinSurface { Vertexes = new List<NDAPI_Point> { new NDAPI_Point(0, 0, 0), new NDAPI_Point(10, 0, 10), new NDAPI_Point(10, 10, 10), new NDAPI_Point(0, 10, 0) }, Indexes = new List<uint> { 0, 1, 2, 0, 2, 3 } };
            task.CreateMultiFeatures(new List<Feature> { new Feature { Geometry = tin } });
            return task;
        }

        [Fact]
        public void Heights_AndSections_OfTheTasksSurface()
        {
            var task = TaskWithSurface();
            // With z = x, the point (4, 3) has height 4, and (2.5, 9) and (7.5, 1) have heights
            // 2.5 and 7.5.
            Assert.Equal(4.0, Assert.Single(task.ComputeElevation(Task.HeightMode.AllLevels, new Point(4, 3, 0))).Height, 9);
            Assert.Equal(new[] { 2.5, 7.5 }, task.ComputeElevations(Task.HeightMode.AllLevels, new List<Point> { new Point(2.5, 9, 0), new Point(7.5, 1, 0) }).Select(p => Math.Round(p.Value.Single().Height, 9)));
            var baseLine = new List<HorizontalAlignmentElement> { new HorizontalAlignmentElement { ElementNo = 1, HorizontalElementType = HorizontalAlignmentElement.ElementType.LINE_HORIZONTAL, FromStation = 0, ToStation = 10, StartY = 5, EndX = 10, EndY = 5 } };
            // Along the baseline y = 5, x runs from 0 to 10 just as the distance does, so on the
            // plane z = x each section point's height equals its distance.
            var options = new GetSectionOptions { FromStation = 0, ToStation = 10, Step = 5, Method = SectionMethod.ALongBaseLine };
            foreach (var sections in new[] { task.GetSection(options, baseLine), task.GetSectionFromResult(options, baseLine) })
            {
                var points = Assert.Single(Assert.Single(sections).ObjectSections.Values).SpatialSections.SelectMany(s => s.Points).ToList();
                Assert.True(points.Count >= 3);
                Assert.All(points, p => Assert.Equal(p.Distance, p.Height, 9));
            }
        }

        [Fact]
        public void Elevation_OutsideEveryTriangleGivesNoHeight()
        {
            // (11, 5) lies past the square's x range of 0 to 10.
            Assert.Empty(TaskWithSurface().ComputeElevation(Task.HeightMode.AllLevels, new Point(11, 5, 0)));
        }

        /// <summary>
        /// Sums each triangle's area as half the length of the cross product of two edge vectors;
        /// edges (3,0,0) and (0,4,0) give 12 / 2 = 6.
        /// </summary>
        private static double Area(TriangleSet set) => Enumerable.Range(0, set.Indexes.Count / 3).Sum(i =>
        {
            var p = set.Vertices[(int)set.Indexes[3 * i]];
            var q = set.Vertices[(int)set.Indexes[3 * i + 1]];
            var r = set.Vertices[(int)set.Indexes[3 * i + 2]];
            double ux = q.X - p.X, uy = q.Y - p.Y, uz = q.Z - p.Z, vx = r.X - p.X, vy = r.Y - p.Y, vz = r.Z - p.Z;
            return Math.Sqrt(Math.Pow(uy * vz - uz * vy, 2) + Math.Pow(uz * vx - ux * vz, 2) + Math.Pow(ux * vy - uy * vx, 2)) / 2;
        });

        [Fact]
        public void GeometryServices_TessellateTriangulateAndParabola()
        {
            var square = Line(true, -0.5, 0, 0.5, 0, 0.5, 1, -0.5, 1);
            var path = Line(false, 0, 0, 10, 0);
            // A 1 x 1 square profile swept 10 along x: four side faces of 1 x 10 plus two end caps
            // of 1, 42 in all.
            Assert.Equal(4 * 10 + 2 * 1, Area(GeometryHelper.Tesselate(new NDAPI_ExtrusionSolid { Profile = square, Path = path }, true, 0.1)), 9);
            var ell = Line(true, 0, 0, 20, 0, 20, 10, 10, 10, 10, 20, 0, 20);
            var triangles = GeometryHelper.Triangulate(new NDAPI_BoundedSurface { OuterBoundary = ell });
            // The L shape is a 20 x 20 square less a 10 x 10 corner, 300 in area; its six corners
            // give four triangles.
            Assert.Equal((4, 300.0), (triangles.Indexes.Count / 3, Math.Round(Area(triangles), 9)));
            Assert.True(GeometryHelper.GetParabolaParameters(new Point(0, 0, 0), new Point(50, 0, 5), new Point(100, 0, 0), out double focal, out bool convex));
            Assert.True(GeometryHelper.GetRadiusOfParabola(new Point(0, 0, 0), new Point(50, 0, 5), new Point(100, 0, 0), out double radius));
            // For the arch through (0,0), (50,5) and (100,0) the calls report 250, convex, and a
            // radius of 500. The sagging mirror image is not convex, and three collinear points
            // give no radius.
            Assert.Equal((250.0, true, 500.0), (Math.Round(focal, 9), convex, Math.Round(radius, 9)));
            Assert.True(GeometryHelper.GetParabolaParameters(new Point(0, 0, 0), new Point(50, 0, -5), new Point(100, 0, 0), out _, out convex) && !convex);
            Assert.False(GeometryHelper.GetRadiusOfParabola(new Point(0, 0, 0), new Point(50, 0, 0), new Point(100, 0, 0), out _));
            // Chord 6 with radius 5: the arc height is 5 - 4 = 1 for the minor arc and 5 + 4 = 9
            // for the major arc, each divided by the chord; a negative radius flips the sign.
            Assert.Equal((1.0 / 6, 9.0 / 6, -1.0 / 6), (GeometryHelper.RadiusToBulge(0, 0, 6, 0, 5, false), GeometryHelper.RadiusToBulge(0, 0, 6, 0, 5, true), GeometryHelper.RadiusToBulge(0, 0, 6, 0, -5, false)));
        }
    }
}
