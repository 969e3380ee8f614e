using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Starts the terrain shaping tool (<i>Outils &gt;&gt; Terrain &gt;&gt; Retopoloyer manuellement</i> in the Novapoint version
    /// 2020i and before Terrassement &gt;&gt; Terrain naturel &gt;&gt;  Modifier la surface &gt;&gt; Surfaciser à partir d'entités &gt;&gt; Manuellement <i>in the latest version of Novapoint.
    /// </i>).
    /// </summary>
    /// <remarks> This command is mapped with the command <i>_VIA_FORCE_MODIF_DEPART</i>.</remarks>
    /// <example language="csharp" title="Example to start the command in a given task">
    /// <code>
    /// Session s = new Session();
    /// CommandInvokerStrategy invokerStrategy = new CommandInvokerStrategy(s);
    /// var cmd = new StartTerrainShapingToolCommand();
    /// cmd.TaskGUID = new Guid("dd3ba5d3-5c8b-431d-a693-43d8315073cf"); // 11_MNT
    /// Point pt1 = new Point(541300.05, 3949595.8150000004, 0.0);
    /// Point pt2 = new Point(541968.08500000008, 3949267.02, 0.0);
    /// cmd.Points.Add(pt1);
    /// cmd.Points.Add(pt2);
    /// invokerStrategy.Invoke(cmd);
    /// </code>
    /// </example>
    public class StartTerrainShapingToolCommand : NovapointCommandBase
    {
        #region Ctor

        /// <inheritdoc />
        public StartTerrainShapingToolCommand()
        {
            // TaskGUID starts empty, so a command sent unset carries the all-zero GUID string.
            TaskGUID = Guid.Empty;
            Points = new List<Point>();
            // This replaces the instance the field initializer created, leaving one result object
            // per command.
            m_result = new StartTerrainShapingToolCommandResult();
        }

        #endregion Ctor

        #region NovapointCommandBase implementation

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.START_TERRAINSHAPING_TOOL;

        #endregion NovapointCommandBase implementation


        #region Streaming

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // Layout: base header, task GUID as text, point count, each point, then the result.
            stream.Write(TaskGUID.ToString());
            stream.Write(Points.Count);
            foreach (var b in Points)
            {
                b.Encode(stream);
            }

            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string text;
            stream.Read(out text);
            // Throws if the text read is not a valid GUID.
            TaskGUID = new Guid(text);
            // The points are cleared before reading so that only the decoded points remain.
            Points.Clear();
            {
                stream.Read(out int n);
                for (var i = 0; i < n; ++i)
                {
                    var sb = new Point();
                    sb.Decode(stream);
                    Points.Add(sb);
                }
            }
            m_result.Decode(stream);
        }

        #endregion Streaming

        #region Properties

        /// <summary>Task GUID where the command should be applied.</summary>
        public Guid TaskGUID { get; set; }

        /// <summary>List of point.</summary>
        public List<Point> Points { get; set; }

        #endregion Properties

        #region Fields
        private StartTerrainShapingToolCommandResult m_result = new StartTerrainShapingToolCommandResult();
        #endregion Fields
    }
}
