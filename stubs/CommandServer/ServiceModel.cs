// Stands in for the command service host: the in-memory state it answers from. Each command is handled
// by an On(...) method taking that command class; this file holds the admin and model commands.
using System;
using System.Collections.Generic;
using System.Reflection;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Commands;

namespace CommandServer
{
    public partial class ServiceModel
    {
        public Version MainApplicationVersion { get; set; } = new Version(1, 4, 0, 0);

        public Version QuadriDllVersion { get; set; } = new Version(1, 4, 0, 0);

        public ModelInfo Info { get; set; } = new ModelInfo { Name = "In-memory model", Id = Guid.NewGuid(), CoordinateSystem = string.Empty };

        /// <summary>Open batch updates (begins not yet ended).</summary>
        public int BatchDepth { get; private set; }

        /// <summary>Messages sent with ProcessInfoCommand.</summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>Calls the On overload for the command's class; false when there is none.</summary>
        public bool Handle(NovapointCommandBase command)
        {
            var handler = GetType().GetMethod("On", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { command.GetType() }, null);
            if (handler == null)
                return false;
            handler.Invoke(this, new object[] { command });
            return true;
        }

        private void On(VersionNumberCommand c)
        {
            var r = (VersionNumberCommandResult)c.Result;
            r.MainApplicationVersion = MainApplicationVersion;
            r.ErrorCode = 0;
        }

        private void On(VersionNumberQuadriDllCommand c)
        {
            var r = (VersionNumberQuadriDllCommandResult)c.Result;
            r.QuadriDllVersion = QuadriDllVersion;
            r.ErrorCode = 0;
        }

        private void On(GetModelInformationCommand c)
        {
            var r = (GetModelInformationCommandResult)c.Result;
            r.Info = Info;
            r.ErrorCode = 0;
        }

        private void On(BatchUpdateCommand c)
        {
            var r = (BatchUpdateCommandResult)c.Result;
            r.IsBegin = c.IsBegin;
            r.ErrorCode = c.IsBegin || BatchDepth > 0 ? 0 : -1;
            BatchDepth += c.IsBegin ? 1 : (BatchDepth > 0 ? -1 : 0);
        }

        private void On(ProcessInfoCommand c)
        {
            Messages.Add(c.InfoType + ": " + c.Message);
            Console.WriteLine("{0}: {1} {2}", c.InfoType, c.Message, c.DetailedText);
            c.Result.ErrorCode = 0;
        }
    }
}
