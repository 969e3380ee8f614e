using System;
using System.Collections.Generic;
using System.Drawing;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Class that allows to create a roadmarking feature in EDMSPC.
    /// An geometry is a road marking it it fits the following rules:
    ///   - For a circulation lane or a ditch lane : the geometry is opened and attached to at least one other roadmark by at least one end
    ///   - For a lane or crosswalk : the geometry is closed and attached to at least one other roadmark
    ///   - For a stop line or give way line : the geometry is opened and is not attached
    /// </summary>
    /// <example>
    /// <code language="cs" title="Code to create a roadmarking feature in the road model.">
    /// var s = new Session();
    /// var invokerStrategy = new CommandInvokerStrategy(s);
    /// var cmd= new RoadMarkingFeatureCommand();
    /// cmd.TaskGUID = new Guid("CD03642D-ADBE-4A3E-B4FB-22469284305D");
    /// cmd.DBGUID = new Guid("810965F2-5BD3-4C11-BC52-70B48FD4967F");
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("nature", "VITESSE_LIMITE"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("precision_planimetrique", "0.1"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("precision_altimetrique","0.1"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("date_levee", "01/01/1996 00:00:00"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("y_publication", "2015-02-01"));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("statut", ""));
    /// cmd.Attributes.Add(new KeyValuePair&lt;string, string&gt;("source_maj","MESURE_TERRAIN"));
    /// List&lt;Polyline&gt; polylines = new List&lt;Polyline&gt;();
    /// 
    /// var outerBoundary = new Polyline();
    /// outerBoundary.Points.Add(new Point(-9959.8419749999994, 135602.972321, 94.267415234476707));
    /// outerBoundary.Points.Add(new Point(-9991.6609510000008, 135574.92807800001, 94.241978093213415));
    /// var innerBoundary = new Polyline();
    /// innerBoundary.Points.Add(new Point(-9986.9086220000001,  135580.58846800001, 94.001867908560535));
    /// innerBoundary.Points.Add(new Point( -9965.8633239999999, 135599.132157, 94.062991054841244));
    /// 
    /// cmd.Polygons.Add(new RoadmarkingData() { OuterBoundary = outerBoundary, InnerBoundary = { innerBoundary } });
    /// 
    /// invokerStrategy.Invoke(cmd)
    /// Console.WriteLine($"Roadmark created with EDMSPC ID: {cmd.Result.ObjectId}");
    /// </code>
    /// </example>
    /// <remarks>During the creation, the roadmarking feature try to attach to the other existing roadmarking. See <see cref="Polylines.AutomaticAttachment"/>.</remarks>
    public class RoadMarkingFeatureCommand : NovapointCommandBase
    {
        #region Ctor
        /// <inheritdoc />
        public RoadMarkingFeatureCommand()
        {
            // Every collection and the result are created here so Encode can read their counts
            // without null checks; setting any of them to null makes Encode throw.
            Attributes = new List<KeyValuePair<string, string>>();
            ReferenceLine = new Polyline();
            Polygons = new List<RoadmarkingData>();
            m_Result = new RoadMarkingFeatureCommandResult();
        }

        #endregion Ctor

        #region NovapointCommandBase implementation

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_Result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.ROADMARKING_FEATURE;

        #endregion NovapointCommandBase implementation


        #region Streaming

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            // The field order below is the wire layout: base header, Mode, task and database GUIDs
            // as strings, ObjectId, UpdateMode, attributes, polygons, reference line, then the
            // result. Decode must read in exactly this order.
            base.Encode(stream);
            stream.Write(Mode);
            // The GUIDs travel as text, so Decode rebuilds them with the Guid string constructor,
            // which throws if the text is not a valid GUID.
            stream.Write(TaskGUID.ToString());
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(UpdateMode);

            // Attributes are written as a count followed by key and value pairs; duplicate keys
            // are kept and sent as they are, in list order.
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> a in Attributes)
            {
                stream.Write(a.Key);
                stream.Write(a.Value);
            }

            stream.Write(Polygons.Count);
            foreach (var polyline in Polygons)
            {
                polyline.Encode(stream);
            }
            ReferenceLine.Encode(stream);

            // The result is streamed along with the request, so a command decoded on the other
            // side carries its result back in the same message.
            m_Result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string tmpString;
            int tmpInt;
            // Reads mirror Encode one for one; reading a field in a different order shifts every
            // later value.
            stream.Read(out tmpInt);
            Mode = tmpInt;
            stream.Read(out tmpString);
            TaskGUID = new Guid(tmpString);

            stream.Read(out tmpString);
            DBGUID = new Guid(tmpString);

            // ObjectId is read as a 64-bit long to match the Int64 written by Encode.
            long tmp;
            stream.Read(out tmp);
            ObjectId = tmp;

            stream.Read(out tmpInt);
            UpdateMode = tmpInt;

            Attributes.Clear();
            stream.Read(out tmpInt);
            for (int i = 0; i < tmpInt; ++i)
            {
                string key, value;
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }

            // Existing polygons are dropped so a reused command holds only what was decoded.
            Polygons.Clear();
            stream.Read(out tmpInt);
            for (var i = 0; i < tmpInt; i++)
            {
                var rd = new RoadmarkingData();
                rd.Decode(stream);
                Polygons.Add(rd);
            }
            ReferenceLine.Decode(stream);
            m_Result.Decode(stream);
        }

        #endregion Streaming


        #region Properties

        /// <summary>Flag to specify if the feature is created or just updated.</summary>
        public int Mode { get; set; }

        /// <summary>Task GUID.</summary>
        public Guid TaskGUID { get; set; }
        /// <summary>Database GUID</summary>
        public Guid DBGUID { get; set; }

        /// <summary>Feature id in EDMSPC.</summary>
        public Int64 ObjectId { get; set; }

        /// <summary>List of list attributes of the feature.</summary>
        public List<KeyValuePair<string, string> > Attributes { get; set; }
        /// <summary>Reference line.</summary>
        public Polyline ReferenceLine { get; set; }

        /// <summary>Polygons of the roadmarking.</summary>
        public List<RoadmarkingData> Polygons { get; set; }

        /// <summary>Mode used to recreate the feature (delete and create) or update the attributes.</summary>
        public int UpdateMode { get; set; }
        #endregion Properties

        #region Fields
        /// <summary>
        /// The result object is readonly and created once in the constructor, so Result always
        /// returns the same instance that Decode fills in.
        /// </summary>
        private readonly RoadMarkingFeatureCommandResult m_Result;
        #endregion Fields
    }
}
