using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Client;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.LocationalAttributes;
using Cyvovo.Novapoint.Service.Streaming;
using Microsoft.Win32;
using Xunit;
using Server = CommandServer.CommandServer;

namespace Tests
{
    /// <summary>005's wire format and 006's client against the stand-in command service.</summary>
    [Collection("CommandService")]
    public class ServiceTests
    {
        [Fact]
        public void BinaryStream_RoundTripsEachPrimitiveAndString()
        {
            var guid = Guid.NewGuid();
            var pairs = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Name", "Vei æøå"), new KeyValuePair<string, string>("Empty", "") };
            var s = new BinaryStream();
            s.Write(true).Write('Ø').Write((byte)200).Write((short)-3).Write((ushort)65000).Write(-7).Write(4000000000u)
             .Write(-1L << 40).Write(ulong.MaxValue).Write(1.5f).Write(Math.PI).Write("Brøyt").Write("").Write(pairs).Write(guid).Write(new IntPtr(42));
            s.Seek(0, System.IO.SeekOrigin.Begin);
            s.Read(out bool b).Read(out char c).Read(out byte by).Read(out short sh).Read(out ushort us).Read(out int i).Read(out uint ui)
             .Read(out long l).Read(out ulong ul).Read(out float f).Read(out double d).Read(out string text).Read(out string empty);
            List<KeyValuePair<string, string>> readPairs = null;
            s.Read(ref readPairs).Read(out Guid g).Read(out IntPtr p);
            Assert.Equal((true, 'Ø', (byte)200, (short)-3, (ushort)65000, -7, 4000000000u), (b, c, by, sh, us, i, ui));
            Assert.Equal((-1L << 40, ulong.MaxValue, 1.5f, Math.PI, "Brøyt", ""), (l, ul, f, d, text, empty));
            Assert.Equal(pairs, readPairs);
            Assert.Equal((guid, new IntPtr(42), s.TotalSize), (g, p, s.CurrentPosition));
        }

        [Fact]
        public void StreamHelper_ReadsAMessageSentInChunksBackWhole()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var sender = new TcpClient())
            {
                sender.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                using (var receiver = listener.AcceptSocket())
                {
                    var first = new BinaryStream().Write(1).Write("first chunk");
                    var second = new BinaryStream().Write(2.5).Write("second chunk");
                    Assert.True(StreamHelper.SendStream(sender.Client, first, false));
                    Assert.True(StreamHelper.SendStream(sender.Client, second, true));
                    var read = new BinaryStream();
                    Assert.True(StreamHelper.ReadCompleteStream(receiver, read));
                    read.Read(out int i).Read(out string a).Read(out double d).Read(out string b);
                    Assert.Equal((first.TotalSize + second.TotalSize, 1, "first chunk", 2.5, "second chunk"), (read.TotalSize, i, a, d, b));
                }
            }
            listener.Stop();
        }

        private static T ThroughWire<T>(T command) where T : NovapointCommandBase
        {
            var request = new BinaryStream();
            command.Encode(request);
            request.Seek(0, System.IO.SeekOrigin.Begin);
            return Assert.IsType<T>(new Server(0).Decode(request));
        }

        [Fact]
        public void Commands_EncodedByTheClientDecodeOnTheServiceToTheSameFields()
        {
            var info = ThroughWire(new ProcessInfoCommand { Message = "Kryss", DetailedText = "detalj", InfoType = ProcessInfoCommand.ProcessInfoType.Warn, MarkerType = ProcessInfoCommand.MarkerTypeType.Diamond, ErrorCode = 12, ObjectId = 1L << 33, Location = new Point(1, 2, 3) });
            Assert.Equal(("Kryss", "detalj", ProcessInfoCommand.ProcessInfoType.Warn, ProcessInfoCommand.MarkerTypeType.Diamond, 12, 1L << 33), (info.Message, info.DetailedText, info.InfoType, info.MarkerType, info.ErrorCode, info.ObjectId));
            Assert.Equal((1.0, 2.0, 3.0), (info.Location.X, info.Location.Y, info.Location.Z));

            var task = Guid.NewGuid();
            var ids = ThroughWire(new SetQueryObjectIdsCommand { TaskGUID = task, QueryName = "Q1", ObjectIdList = { "10", "11" }, TaskIdList = { "t" } });
            Assert.Equal((task, "Q1", "10,11", "t"), (ids.TaskGUID, ids.QueryName, string.Join(",", ids.ObjectIdList), string.Join(",", ids.TaskIdList)));

            var ring = new NDAPI_LineString { IsClosed = true, Points = { new NDAPI_Point(0, 0, 1), new NDAPI_Point(4, 0, 2), new NDAPI_Point(4, 3, 3) } };
            var surface = ThroughWire(new TriangulateBoundedSurfaceCommand { Surface = new NDAPI_BoundedSurface { OuterBoundary = ring } }).Surface;
            var outer = Assert.IsType<NDAPI_LineString>(surface.OuterBoundary);
            Assert.True(outer.IsClosed);
            Assert.Equal(new[] { 0.0, 0, 1, 4, 0, 2, 4, 3, 3 }, outer.Points.SelectMany(q => new[] { q.X, q.Y, q.Z }));
        }

        /// <summary>Sends a command to the stand-in as the client encodes it and decodes the answer into its Result.</summary>
        private static T Ask<T>(Server server, T command) where T : NovapointCommandBase
        {
            var request = new BinaryStream();
            command.Encode(request);
            request.Seek(0, System.IO.SeekOrigin.Begin);
            var reply = server.Answer(request);
            reply.Seek(0, System.IO.SeekOrigin.Begin);
            command.Result.Decode(reply);
            return command;
        }

        [Fact]
        public void StandIn_KeepsTasksFoldersPropertiesAttachmentsAndQueries()
        {
            var server = new Server(0);
            int folder = ((CreateTaskFolderCommandResult)Ask(server, new CreateTaskFolderCommand { TaskFolderName = "Veg" }).Result).TaskFolderId;
            var design = ((GeneralDesignTaskCommandResult)Ask(server, new GeneralDesignTaskCommand { Mode = GeneralDesignTaskCommand.CommandMode.MODE_CREATE_TASK, TaskName = "Plan", TaskDefinitionParent = folder.ToString() }).Result).ResultTaskType;
            var created = (CreateTaskDefinitionCommandResult)Ask(server, new CreateTaskDefinitionCommand { TAG = "CLASSIFICATION", TaskDefinitionName = "Klasser" }).Result;
            Assert.Equal(-5, Ask(server, new CreateTaskDefinitionCommand { TAG = "X", TaskDefinitionParent = "77" }).Result.ErrorCode);

            var tree = ((GetTaskTypesCommandResult)Ask(server, new GetTaskTypesCommand { ToolType = "GENERALDESIGN" }).Result).ResultTaskType;
            Assert.Equal(("Veg", "Plan", design.GUID), (tree.ChildTaskTypes.Single().Name, tree.ChildTaskTypes.Single().ChildTaskTypes.Single().Name, tree.ChildTaskTypes[0].ChildTaskTypes[0].GUID));
            Assert.Equal("Veg", ((GetTaskFolderNameFromIdCommandResult)Ask(server, new GetTaskFolderNameFromIdCommand { TaskFolderId = folder }).Result).TaskFolderName);

            var props = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Fase", "1") };
            Ask(server, new TaskDefinitionPropertiesCommand { Mode = 2, TaskGUID = design.GUID, Properties = props });
            var read = (TaskDefinitionPropertiesCommandResult)Ask(server, new TaskDefinitionPropertiesCommand { Mode = 0, TaskGUID = design.GUID, Properties = new List<KeyValuePair<string, string>>() }).Result;
            Assert.Contains(props[0], read.Properties);

            Ask(server, new SetTaskAttachmentsCommand { TaskGuid = design.GUID, AttachmentListName = "MiscProjectFiles", FullFileNames = new List<string> { "/a.txt", "/b.txt" } });
            Assert.Equal(new[] { "/a.txt", "/b.txt" }, ((GetTaskAttachmentsCommandResult)Ask(server, new GetTaskAttachmentsCommand { TaskGuid = design.GUID, AttachmentListName = "MiscProjectFiles" }).Result).FullFileNames);

            Ask(server, new SetQueryObjectIdsCommand { TaskGUID = design.GUID, QueryName = "CALCBASIS", ObjectIdList = { created.TaskGUID.ToString() } });
            var query = (GetQueryObjectIdsCommandResult)Ask(server, new GetQueryObjectIdsCommand { TaskGUID = design.GUID, QueryName = "CALCBASIS" }).Result;
            Assert.Equal(created.TaskGUID.ToString(), query.TaskIdList.Single());

            Ask(server, new DeleteTaskCommand { TaskGUID = created.TaskGUID, Mode = DeleteTaskCommand.DeleteMode.DeleteTaskDefinition, Erasing = true });
            Assert.Equal(-6, Ask(server, new GetTaskTypesFromIdCommand { TaskGUID = created.TaskGUID }).Result.ErrorCode);
            Ask(server, new DeleteTaskCommand { TaskGUID = created.TaskGUID, Mode = DeleteTaskCommand.DeleteMode.DeleteLastTaskExecution, Erasing = false });
            Assert.Equal("Klasser", ((GetTaskTypesFromIdCommandResult)Ask(server, new GetTaskTypesFromIdCommand { TaskGUID = created.TaskGUID }).Result).ResultTaskType.Name);
        }

        [Fact]
        public void StandIn_ConvertsTempModelFeaturesIntoResultFeaturesWithQuantities()
        {
            var server = new Server(0);
            var task = ((CreateTaskDefinitionCommandResult)Ask(server, new CreateTaskDefinitionCommand { TAG = "GENERALDESIGN", TaskDefinitionName = "T" }).Result).TaskGUID;
            string Open() => ((OpenTempQuadriCommandResult)Ask(server, new OpenTempQuadriCommand()).Result).GUID;
            FeatureCommand Create(string temp, string external, Geometry geometry) => Ask(server, new FeatureCommand { Mode = FeatureCommand.MODE_CREATE, TaskGuid = task, TempDbGuid = new Guid(temp), RealWorlObjId = external, SpatialAttribute = geometry, Attributes = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Navn", external) } });

            string aborted = Open();
            Create(aborted, "x", new NDAPI_Point(1, 1, 1));
            Ask(server, new CloseTempQuadriCommand { GUID = aborted });

            string temp = Open();
            var line = new NDAPI_LineString { Points = { new NDAPI_Point(0, 0, 0), new NDAPI_Point(3, 4, 0) } };
            var square = new NDAPI_Polyline { IsClosed = true };
            foreach (var p in new[] { (0, 0), (2, 0), (2, 2), (0, 2) })
                square.AppendVertex(p.Item1, p.Item2, 0, 0);
            Create(temp, "line", line);
            Create(temp, "square", square);
            var converted = (FeatureCommandResult)Ask(server, new FeatureCommand { Mode = FeatureCommand.MODE_CONVERT, TaskGuid = task, TempDbGuid = new Guid(temp) }).Result;
            Assert.Equal(-100, converted.ErrorCode);
            Assert.Equal(new[] { "line", "square" }, converted.FeatureIDRealWorldObjectIdPairList.Select(p => p.Value));
            int lineId = int.Parse(converted.FeatureIDRealWorldObjectIdPairList[0].Key);

            var content = (GetFeaturesContentCommandResult)Ask(server, new GetFeaturesContentCommand { TaskGuid = task, QueryName = "" }).Result;
            Assert.Equal(new[] { "line", "square" }, content.FeatureInfoList.Select(f => f.Attributes.Single().Value));
            Assert.Equal(new[] { 0.0, 0, 0, 3, 4, 0 }, Assert.IsType<NDAPI_LineString>(content.FeatureInfoList[0].Geom).Points.SelectMany(p => new[] { p.X, p.Y, p.Z }));

            var quantities = (GetQuantitiesCommandResult)Ask(server, new GetQuantitiesCommand { ObjectIds = content.FeatureInfoList.Select(f => f.EncodedObjectId).ToList() }).Result;
            Assert.Equal(new[] { (5.0, 0.0), (8.0, 4.0) }, quantities.QuantityValues.Select(q => (q.length, q.area)));

            var extent = new PointExtent { Position = 0.25, NetElementId = 7 };
            var id = new FeatureId { Id = lineId };
            Ask(server, new SetLocationalAttributesCommand { LocationalAttributes = { Tuple.Create(id, new List<LocationalAttributeBase> { extent }) } });
            var located = (GetLocationalAttributesCommandResult)Ask(server, new GetLocationalAttributesCommand { FeatureIds = { id } }).Result;
            Assert.Equal((lineId, 0.25, 7), (located.LocationalAttributes.Single().Item1.Id, ((PointExtent)located.LocationalAttributes[0].Item2.Single()).Position, ((PointExtent)located.LocationalAttributes[0].Item2[0]).NetElementId));
        }

        [Fact]
        public void StandIn_ComputesPointsAndStationsAlongALineThenArcAlignment()
        {
            var server = new Server(0);
            var line = new HorizontalAlignmentElement { HorizontalElementType = HorizontalAlignmentElement.ElementType.LINE_HORIZONTAL, FromStation = 0, ToStation = 100, EndX = 100 };
            var arc = new HorizontalAlignmentElement { HorizontalElementType = HorizontalAlignmentElement.ElementType.ARC_HORIZONTAL, FromStation = 100, ToStation = 100 + 50 * Math.PI, StartX = 100, EndX = 200, EndY = 100, FromRadius = 100, ToRadius = 100 };
            var grade = new VerticalAlignmentElement { VerticalElementType = VerticalAlignmentElement.ElementType.LINE_VERTICAL, StartStation = 0, EndStation = arc.ToStation, StartElevation = 10, EndElevation = 20 };
            var created = (CreateReferencedAlignmentCommandResult)Ask(server, new CreateReferencedAlignmentCommand { TaskName = "A", Horizontal = new List<HorizontalAlignmentElement> { line, arc }, Vertical = new List<VerticalAlignmentElement> { grade }, VerticalPI = new List<VerticalAlignmentPIElement>() }).Result;

            var points = ((GetAlignmentPolylineCommandResult)Ask(server, new GetAlignmentPolylineCommand { TaskGUID = created.AlignmentTaskGUID, Option = GetAlignmentPolylineCommand.CalcOption.UsingStep, OptionValue = 25 * Math.PI }).Result).Polyline;
            var middle = points.Single(p => Math.Abs(p.Key - (100 + 25 * Math.PI)) < 1e-9).Value;
            Assert.Equal((170.711, 29.289, Math.Round(10 + 10 * (100 + 25 * Math.PI) / arc.ToStation, 3)), (Math.Round(middle.X, 3), Math.Round(middle.Y, 3), Math.Round(middle.Z, 3)));
            Assert.Equal((200.0, 100.0, 20.0), (Math.Round(points.Last().Value.X, 6), Math.Round(points.Last().Value.Y, 6), Math.Round(points.Last().Value.Z, 6)));

            var onLine = new NDAPI_LineString { Points = { new NDAPI_Point(40, -3, 0), new NDAPI_Point(100 + 110 * Math.Sqrt(0.5), 100 - 110 * Math.Sqrt(0.5), 0) } };
            var stations = ((GetStationNumberCommandResult)Ask(server, new GetStationNumberCommand { AlignmentTaskGuid = created.AlignmentTaskGUID, LineString = onLine }).Result).PointsOnAlignment;
            Assert.Equal(new[] { 40.0, 100 + 25 * Math.PI }, stations.Select(k => Math.Round(k.Key, 4)).ToArray(), new ToleranceComparer(1e-3));

            server.Model.CompleteInfoSupported = false;
            Assert.Equal(-100, Ask(server, new GetAlignmentCompleteInfoCommand { TaskGUID = created.AlignmentTaskGUID }).Result.ErrorCode);
            Assert.Equal(2, ((GetAlignmentCommandResult)Ask(server, new GetAlignmentCommand { AlignmentTaskGUID = created.AlignmentTaskGUID, IsHorizontal = true, IsVertical = true }).Result).HorizontalElements.Count);
        }

        private class ToleranceComparer : IEqualityComparer<double>
        {
            private readonly double m_tolerance;
            public ToleranceComparer(double tolerance) { m_tolerance = tolerance; }
            public bool Equals(double x, double y) => Math.Abs(x - y) <= m_tolerance;
            public int GetHashCode(double obj) => 0;
        }

        [Fact]
        public void StandIn_InterpolatesHeightsSectionsAndTrianglesOfSurfaces()
        {
            var server = new Server(0);
            var task = ((CreateTaskDefinitionCommandResult)Ask(server, new CreateTaskDefinitionCommand { TAG = "GENERALDESIGN", TaskDefinitionName = "Terreng" }).Result).TaskGUID;
            var tin = new NDAPI_TinSurface { Vertexes = { new NDAPI_Point(0, 0, 0), new NDAPI_Point(4, 0, 4), new NDAPI_Point(4, 4, 4), new NDAPI_Point(0, 4, 0) }, Indexes = { 0, 1, 2, 0, 2, 3 } };
            string temp = ((OpenTempQuadriCommandResult)Ask(server, new OpenTempQuadriCommand()).Result).GUID;
            Ask(server, new FeatureCommand { Mode = FeatureCommand.MODE_CREATE, TaskGuid = task, TempDbGuid = new Guid(temp), RealWorlObjId = "tin", SpatialAttribute = tin });
            Ask(server, new FeatureCommand { Mode = FeatureCommand.MODE_CONVERT, TaskGuid = task, TempDbGuid = new Guid(temp) });

            var inside = (GetHeightCommandResult)Ask(server, new GetHeightCommand { TaskGUID = task, Pos = new Point(1.5, 3, 0) }).Result;
            var outside = (GetHeightCommandResult)Ask(server, new GetHeightCommand { TaskGUID = task, Pos = new Point(5, 3, 0) }).Result;
            Assert.Equal((1, 1.5, 1, 0), (inside.ErrorCode, inside.Heights.Single().Height, outside.ErrorCode, outside.Heights.Count));

            var section = new GetSectionCommand { TaskGUID = task };
            section.CuttingSectionList.Add(new CuttingSection { Station = 7, Start = new Point(-1, 1, 0), End = new Point(5, 1, 0) });
            var cut = ((GetSectionCommandResult)Ask(server, section).Result).Sections.Single();
            Assert.Equal(new[] { (1.0, 0.0), (2.0, 1.0), (5.0, 4.0) }, cut.ObjectSections.Values.Single().SpatialSections.Single().Points.Select(p => (Math.Round(p.Distance, 9), Math.Round(p.Height, 9))));

            var square = new NDAPI_LineString { IsClosed = true, Points = { new NDAPI_Point(0, 0, 0), new NDAPI_Point(4, 0, 0), new NDAPI_Point(4, 4, 0), new NDAPI_Point(0, 4, 0) } };
            var hole = new NDAPI_LineString { IsClosed = true, Points = { new NDAPI_Point(1, 1, 0), new NDAPI_Point(3, 1, 0), new NDAPI_Point(3, 3, 0), new NDAPI_Point(1, 3, 0) } };
            var triangles = ((TriangulateBoundedSurfaceCommandResult)Ask(server, new TriangulateBoundedSurfaceCommand { Surface = new NDAPI_BoundedSurface { OuterBoundary = square, InnerBoundaries = { hole } } }).Result).Triangles;
            var v = triangles.Vertices;
            double area = Enumerable.Range(0, triangles.Indexes.Count / 3).Sum(i => Math.Abs((v[(int)triangles.Indexes[3 * i + 1]].X - v[(int)triangles.Indexes[3 * i]].X) * (v[(int)triangles.Indexes[3 * i + 2]].Y - v[(int)triangles.Indexes[3 * i]].Y) - (v[(int)triangles.Indexes[3 * i + 1]].Y - v[(int)triangles.Indexes[3 * i]].Y) * (v[(int)triangles.Indexes[3 * i + 2]].X - v[(int)triangles.Indexes[3 * i]].X)) / 2);
            Assert.Equal(12.0, area, 9);
        }

        /// <summary>Starts the stand-in on a free port and points the registry value the client reads at it.</summary>
        internal static Server StartStandIn()
        {
            var server = new Server(0);
            server.Start();
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Brimeto\Novapoint\DCMConnect"))
                key.SetValue("DCMPort", server.Port);
            NovapointClient.Instance.Reset(false);
            return server;
        }

        [Fact]
        public void Client_GetsTheVersionTheStandInHolds()
        {
            var server = StartStandIn();
            try
            {
                server.Model.MainApplicationVersion = new Version(3, 1, 4, 15);
                Assert.True(NovapointClient.Instance.Connect());
                var command = new VersionNumberCommand();
                NovapointClient.Instance.ProcessCommand(command);
                var result = (VersionNumberCommandResult)command.Result;
                Assert.Equal((0, new Version(3, 1, 4, 15)), (result.ErrorCode, result.MainApplicationVersion));
            }
            finally
            {
                NovapointClient.Instance.Disconnect();
                server.Stop();
            }
        }
    }
}
