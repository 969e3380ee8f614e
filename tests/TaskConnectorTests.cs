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
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Brimeto\Novapoint\DCMConnect"))
                key.SetValue("DCMPort", Server.Port);
            NovapointClient.Instance.Reset(false);
        }

        public void Dispose()
        {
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
            m_service.Server.Model.MainApplicationVersion = new Version(2, 7, 1, 0);
            Assert.Equal(0, TaskConnectionManager.VersionNumber(out Version main, out Version _));
            Assert.Equal(new Version(2, 7, 1, 0), main);
            Assert.Equal(m_service.Server.Model.Info.Id, TaskConnectionManager.ActiveModelInfo.Id);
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
            Assert.Equal(24, b64.Length);
            Assert.Equal(guid, new Guid(DCM_NDAPI.DecodeBase64GUID(b64)));
            int typeId = 0, id = 0;
            short version = 0;
            DCM_NDAPI.DecodeFeatureId(DCM_NDAPI.EncodeFeatureIdToString(70011, -5, 3), ref typeId, ref id, ref version);
            Assert.Equal((70011, -5, (short)3), (typeId, id, version));
        }
        private static GeneralDesignTask NewTask(string name) => TaskConnectionManager.CreateGeneralDesignTask(name, "Standard", (TaskFolder)null);

        private static IEnumerable<Task> Tree(Task task) => new[] { task }.Concat(task.ChildTasks.SelectMany(Tree));

        private static bool Listed(Task task) => Tree(TaskConnectionManager.GetTasks(DCM_NDAPI.TaskCategories.GeneralDesign, false)).Any(t => t.GUID == task.GUID && t is GeneralDesignTask);

        private static NDAPI_LineString Line(bool closed, params double[] xy)
        {
            var line = new NDAPI_LineString { IsClosed = closed };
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
            var set = TaskConnectionManager.CreateClassificationSetTask("Codes", Guid.Empty);
            set.CreateClassificationTask("Asphalt");
            set.RetrieveClassificationTasks();
            Assert.Equal("Asphalt", Assert.Single(set.ChildTasks).Name);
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
            task.SetProperty("Owner", "Bo");
            Assert.Equal("Bo", task.GetProperty("Owner"));
            task.MiscProjectFiles = new List<string> { "a.xml", "b.xml" };
            Assert.Equal(new[] { "a.xml", "b.xml" }, task.MiscProjectFiles);
            string file = Path.GetTempFileName();
            task.MainProjectFile = file;
            Assert.Equal(file, task.MainProjectFile);
            var source = TaskWithTwoFeatures();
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
            Assert.True(line.Id > 0 && plot.Id > 0 && line.Id != plot.Id);
            Assert.Equal(new[] { line.Id, plot.Id }, task.GetResultFeatureIds().Select(f => f.Id).OrderBy(i => i));
        }

        [Fact]
        public void ResultFeatures_ComeBackWithAttributesAndGeometry()
        {
            var (task, line, _) = TaskWithTwoFeatures();
            var read = task.GetResultFeatures().Single(f => f.Id == line.Id);
            Assert.Contains(new KeyValuePair<string, string>("Name", "Kerb"), read.Attributes);
            Assert.Equal(new[] { 0.0, 0, 3, 4 }, ((NDAPI_LineString)read.Geometry).Points.SelectMany(p => new[] { p.X, p.Y }));
            var other = NewTask("Reader");
            other.IllustrationObjects = new List<string> { task.GUID.ToString() };
            Assert.Equal(2, other.IllustrationObjectsQuery.ResultFeatures.Count);
        }

        [Fact]
        public void Quantities_OfTaskQueryAndFeature()
        {
            var (task, line, plot) = TaskWithTwoFeatures();
            Assert.Equal(5.0, line.Quantities.length, 9);
            Assert.Equal((60.0, 200.0), (plot.Quantities.length, plot.Quantities.area));
            Assert.Equal(65.0, task.Quantities.Sum(q => q.length), 9);
            var other = NewTask("Counter");
            other.CalculationBasis = new List<string> { plot.Id.ToString() };
            Assert.Equal(200.0, Assert.Single(other.CalculationBasisQuery.Quantities).area, 9);
        }

        [Fact]
        public void ServiceErrorCode_BecomesExceptionWithItsResourceMessage()
        {
            var task = NewTask("Gone");
            task.Delete(Task.DeleteMode.DeleteTaskDefinition);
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
            Assert.True(session.Abort());
            Assert.Empty(task.GetResultFeatureIds());
            Assert.True(session.IsValidSession());
            session.StartSession(task);
            Assert.True(session.EndSession());
            Assert.False(session.IsValidSession());
            Assert.Throws<FormatException>(() => session.EndSession());
            Assert.Empty(task.GetResultFeatureIds());
        }
    }
}
