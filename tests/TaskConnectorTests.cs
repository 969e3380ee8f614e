using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Client;
using Cyvovo.Novapoint.Service.Geometry;
using Microsoft.Win32;
using Novapoint.Service.TaskConnector;
using Xunit;
using Server = CommandServer.CommandServer;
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
    }
}
