using System;
using System.Collections.Generic;
using System.Drawing;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command that allows to create a terrain boundary feature in EDMSPC.
    /// </summary>
    /// <example language="csharp" title="Create a surface boundary">
    /// Session s = new Session();
    /// CommandInvokerStrategy invokerStrategy = new CommandInvokerStrategy(s);
    /// var cmd = new SurfaceBoundaryFeatureCommand();
    /// cmd.TaskGUID = new Guid("CD03642D-ADBE-4A3E-B4FB-22469284305D");
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("date_levee", "01/01/1996 00:00:00"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("precision_planimetrique", "0.1"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("source_maj", "MESURE_TERRAIN"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("precision_altimetrique", "0.1"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("y_publication", "2015-02-01"));
    /// List&lt;Match_Common.Point&gt; polyLine = new List&lt;Match_Common.Point&gt;();
    /// polyLine.Add(new Match_Common.Point(-73,1000,-20.000));
    /// polyLine.Add(new Match_Common.Point(834,1000, -20.000));
    /// Surfaceboundary.Add(polyLine);
    /// cmd.surfaceboundaries.Add(Surfaceboundary);
    /// invokerStrategy.Invoke(cmd);
    /// Console.WriteLine("Surface boundary created with EDMSPC id:" + cmd.Result.ObjectId.ToString());
    /// </example>
    public class SurfaceBoundaryFeatureCommand : NovapointCommandBase
    {

        #region Ctor


        /// <inheritdoc />
        public SurfaceBoundaryFeatureCommand()
        {
            // All collections are created here so Encode can read their counts directly.
            Attributes = new List<KeyValuePair<string, string>>();
            SurfaceBoundaries = new List<SurfaceBoundary>();
            // The result is built here as well, since the field has no initializer.
            m_result = new SurfaceBoundaryFeatureCommandResult();
        }
        #endregion Ctor

        #region Command implementation

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result =>  m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.SURFACE_BOUNDARY_FEATURE;
        #endregion Command implementation

        #region Streaming

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // The order differs from the road marking command: UpdateMode comes after the
            // attributes here, not before them. Decode follows this order.
            stream.Write(Mode);
            // This command carries no database GUID, only the task GUID as text.
            stream.Write(TaskGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(Attributes.Count);
            foreach (var a in Attributes)
            {
                stream.Write(a.Key);
                stream.Write(a.Value);
            }
            stream.Write(UpdateMode);

            stream.Write(SurfaceBoundaries.Count);
            foreach (var sb in SurfaceBoundaries)
            {
                sb.Encode(stream);
            }

            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out int tmpInt);
            Mode = tmpInt;
            string s;
            stream.Read(out s);
            // Throws if the text read is not a valid GUID.
            TaskGUID = new Guid(s);
            stream.Read(out long tmpL);
            ObjectId = tmpL;
            Attributes.Clear();
            {
                stream.Read(out int n);
                for (int i = 0; i < n; ++i)
                {
                    stream.Read(out string textkey);
                    stream.Read(out string textValue);
                    Attributes.Add(new KeyValuePair<string, string>(textkey, textValue));
                }
            }
            // UpdateMode is read after the attributes, matching its position in Encode.
            stream.Read(out tmpInt);
            UpdateMode = tmpInt;

            // Boundaries are cleared first, so decoding replaces rather than appends.
            SurfaceBoundaries.Clear();
            {
                stream.Read(out int n);
                for (int i = 0; i < n; ++i)
                {
                    var sb = new SurfaceBoundary();
                    sb.Decode(stream);
                    SurfaceBoundaries.Add(sb);
                }
            }
            m_result.Decode(stream);
        }

        #endregion Streaming

        #region Properties

        /// <summary>Flag to specify if the feature is created or just updated.</summary>
        public int Mode { get; set; }

        /// <summary>Task GUID.</summary>
        public Guid TaskGUID { get; set; }

        /// <summary>Feature id in EDMSPC.</summary>
        public long ObjectId { get; set; }

        /// <summary>List of list attributes of the feature.</summary>
        public List<KeyValuePair<string, string> > Attributes { get; set; }

        /// <summary>Surface boundaries.</summary>
        public List<SurfaceBoundary> SurfaceBoundaries { get; set; }

        /// <summary>Mode to used to update.</summary>
        public int UpdateMode { get; set; }
        #endregion Properties

        #region Fields
        private SurfaceBoundaryFeatureCommandResult m_result;
        #endregion fields
    }

}
