/*
 * Reads alignment, profile, stationing and corridor data from a repository whose Civil schema has
 * major version 1 or lower, and writes each alignment marked for import into a COM alignment
 * object. Open connects, sorts every queried instance into typed wrapper maps by class name, links
 * the wrappers through the relationship instances, spreads corridor-membership flags, and calls
 * ParseGeometry on each alignment with this importer. Import must follow Open. Each Import call
 * writes the next accepted alignment's Hips and Vips lists, sync ids and stationing XML, with
 * m_currentAlignment as a cursor kept between calls. The Populate methods turn curve chains into
 * lists of points, arcs, spirals and transitions and then drop near-collinear points. Dispose
 * drops the cached maps and closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Bentley.ECSystem.Session;
using Bentley.ECSystem.Repository;
using Bentley.DesignSync;
using Bentley.DesignSync.Interfaces;
using Bentley.DgnECPlugin3;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.Geometry;
using Bentley.Geometry.Common;
using Bentley.ECObjects;
using Bentley.EC.Persistence;
using System.Xml;

namespace iModelImportExport
{
    /// <summary>
    /// Hidden from COM even though the assembly talks to COM objects; callers reach it from .NET.
    /// </summary>
    [ComVisible(false)]
    public class importerImpl : IDisposable
    {
        /// <summary>
        /// Repository file name given to the constructor and used by Open to create the connection.
        /// </summary>
        private string m_filename;
        /// <summary>
        /// Set by Open; a non-null value is what IsValid checks, so Import does nothing until Open
        /// succeeds and again after Dispose.
        /// </summary>
        private DesignSyncConnection m_consensusConnection;
        /// <summary>
        /// Index into the list from ListAcceptedAlignments that the next Import call writes. Open
        /// resets it to 0 and each successful Import advances it by one.
        /// </summary>
        private int m_currentAlignment;
        /// <summary>
        /// Profile wrappers keyed by the EC instance they wrap; filled only once Open has finished
        /// every step.
        /// </summary>
        private Dictionary<IECInstance, IModelProfile> m_profiles;
        /// <summary>
        /// Alignment wrappers keyed by their EC instance. Import indexes the accepted ones in this
        /// map's enumeration order, so that order must not change between calls.
        /// </summary>
        private Dictionary<IECInstance, IModelAlignment> m_alignments;

        #region Constructors/Destructors

        ~importerImpl()
        {
        }

        #endregion

        #region IModelHelper interface

        /// <summary>
        /// Returns a fresh list each time, so the caller can change it without touching the cache.
        /// Before Open has finished, it returns an empty list.
        /// </summary>
        internal List<IModelAlignment> ListAcceptedAlignments()
        {
            List<IModelAlignment> alignments = new List<IModelAlignment>();
            if (m_alignments != null)
            {
                foreach (IModelAlignment alignment in m_alignments.Values)
                {
                    // Only alignments with ToImport set are counted. Import indexes this list with
                    // m_currentAlignment, so the positions only stay stable if the flags are not
                    // changed between Import calls.
                    if (alignment.ToImport)
                        alignments.Add(alignment);
                }
            }

            return alignments;
        }

        /// <summary>
        /// Returns every alignment wrapper, whether accepted or not, as a new list; the list is
        /// empty before Open has filled the map.
        /// </summary>
        internal List<IModelAlignment> ListAlignmentInstances()
        {
            List<IModelAlignment> alignments = new List<IModelAlignment>();
            if (m_alignments != null)
            {
                foreach (IModelAlignment alignment in m_alignments.Values)
                    alignments.Add(alignment);
            }

            return alignments;
        }

        #region IImportHelper interface

        /// <summary>
        /// Only stores the name. No connection is made until Open.
        /// </summary>
        public importerImpl(string modelName)
        {
            m_filename = modelName;
        }

        /// <summary>
        /// True only between a successful Open and Dispose.
        /// </summary>
        protected bool IsValid()
        {
            return m_consensusConnection != null;
        }

        /// <summary>
        /// The two arguments are not read here. Open rebuilds every map from scratch, and
        /// m_alignments and m_profiles are replaced only at the end, so an exception part way
        /// leaves the previous values (null on the first call).
        /// </summary>
        public void Open(object qtmProject, object multiLib)
        {
            m_currentAlignment = 0;

            // Opens the file through the DgnECPlugin3 provider in a new session and wraps it in a
            // DesignSync connection; Dispose closes this connection.
            RepositoryConnection repository = DesignSyncHelper.Open(SessionManager.CreateSession(), "Bentley.DgnECPlugin3", m_filename, new ConnectionInfo(0), true);
            m_consensusConnection = DesignSyncConnectionServiceFactory.CreateInstance(new HostManagerDSConnection(), repository);
            if (IsValid())
            {
                var context = PersistenceServiceFactory.GetService().GetSchemaContext(m_consensusConnection.Connection);

                // Looks up the latest Civil schema known to the connection's schema context.
                IECSchema civilSchema = ECObjects.LocateSchema(
                    "Civil",
                    SchemaMatchType.Latest,
                    null,
                    context);

                // Only major version 1 or lower is accepted; a missing schema or major version 2
                // or higher throws InvalidOperationException before anything is queried.
                if (null == civilSchema || civilSchema.VersionMajor > 1)
                    throw new InvalidOperationException();

                // Fetches every instance of every class in the Civil schema in one query,
                // relationships included; the two loops below sort them.
                IList<IECInstance> instances = m_consensusConnection.QueryAll(new string[] { civilSchema.FullName }, null);

                // Each map is keyed by the EC instance itself, so the relationship pass can
                // resolve Source and Target directly. Dictionary.Add throws if the query returns
                // the same instance twice.
                Dictionary<IECInstance, IModelProfile> profiles = new Dictionary<IECInstance,IModelProfile>();
                Dictionary<IECInstance, IModelAlignment> alignments = new Dictionary<IECInstance, IModelAlignment>();
                Dictionary<IECInstance, IModelStationing> stationing = new Dictionary<IECInstance, IModelStationing>();
                Dictionary<IECInstance, IModelStationEquation> equations = new Dictionary<IECInstance, IModelStationEquation>();
                // LinearEntity3d instances are wrapped as alignments too, but they are kept apart
                // from the real alignments and are never parsed or imported themselves.
                Dictionary<IECInstance, IModelAlignment> entities = new Dictionary<IECInstance, IModelAlignment>();
                Dictionary<IECInstance, IModelCorridor> corridors = new Dictionary<IECInstance, IModelCorridor>();
                Dictionary<IECInstance, IModelCorridorLine> corrLines = new Dictionary<IECInstance, IModelCorridorLine>();
                Dictionary<IECInstance, IModelCorridorSurface> corrSurfaces = new Dictionary<IECInstance, IModelCorridorSurface>();
                Dictionary<IECInstance, IModelSurfaceRange> surfRanges = new Dictionary<IECInstance, IModelSurfaceRange>();
                Dictionary<IECInstance, IModelSurfaceLine> surfLines = new Dictionary<IECInstance, IModelSurfaceLine>();

                // Relationships are kept aside and handled only after every object has been
                // wrapped, because a relationship can come before its endpoints in the query
                // result.
                List<IECRelationshipInstance> relInstances = new List<IECRelationshipInstance>();

                // Catch-all maps, keyed by class name, for instances and relationships the
                // switches do not handle.
                Dictionary<string, List<IECInstance>> otherInstances = new Dictionary<string, List<IECInstance>>();
                Dictionary<string, List<IECInstance>> otherRelationships = new Dictionary<string, List<IECInstance>>();

                foreach (IECInstance instance in instances)
                {
                    IECRelationshipInstance relInstance = instance as IECRelationshipInstance;
                    if (relInstance != null)
                    {
                        List<IECInstance> theseInstances = null;
                        if (!otherRelationships.TryGetValue(instance.ClassDefinition.Name, out theseInstances))
                        {
                            theseInstances = new List<IECInstance>();
                            otherRelationships.Add(instance.ClassDefinition.Name, theseInstances);
                        }

                        theseInstances.Add(relInstance);
                        relInstances.Add(relInstance);
                    }
                    else
                    {
                        // The class name alone decides the wrapper type; names are compared
                        // exactly, including case.
                        switch (instance.ClassDefinition.Name)
                        {
                            case "Alignment":
                                alignments.Add(instance, new IModelAlignment(instance));
                                break;
                            case "Profile":
                                profiles.Add(instance, new IModelProfile(instance));
                                break;
                            case "Stationing":
                                stationing.Add(instance, new IModelStationing(instance));
                                break;
                            case "StationEquation":
                                equations.Add(instance, new IModelStationEquation(instance));
                                break;
                            case "LinearEntity3d":
                                entities.Add(instance, new IModelAlignment(instance));
                                break;
                            case "Corridor":
                                corridors.Add(instance, new IModelCorridor(instance));
                                break;
                            case "CorridorLine":
                                corrLines.Add(instance, new IModelCorridorLine(instance));
                                break;
                            case "CorridorSurface":
                                corrSurfaces.Add(instance, new IModelCorridorSurface(instance));
                                break;
                            case "SurfaceRange":
                                surfRanges.Add(instance, new IModelSurfaceRange(instance));
                                break;
                            case "SurfaceLine":
                                surfLines.Add(instance, new IModelSurfaceLine(instance));
                                break;
                            // Any class not listed above is grouped by name in otherInstances and
                            // takes no part in linking.
                            default:
                                List<IECInstance> theseInstances = null;
                                if (!otherInstances.TryGetValue(instance.ClassDefinition.Name, out theseInstances))
                                {
                                    theseInstances = new List<IECInstance>();
                                    otherInstances.Add(instance.ClassDefinition.Name, theseInstances);
                                }

                                theseInstances.Add(instance);
                                break;
                        }
                    }
                }

                foreach (IECRelationshipInstance relInstance in relInstances)
                {
                    // Each case links a source wrapper to a target wrapper only when both ends
                    // were found in the matching maps; in every case except the profile one, a
                    // relationship with an unknown end is dropped silently.
                    switch (relInstance.ClassDefinition.Name)
                    {
                        // Both relationship names share one case so that a profile can move from
                        // alternate to active no matter which relationship comes first in the
                        // query.
                        case "Alignment_Profile":
                        case "Alignment_Profile_Active":
                            IModelProfile prof = null;
                            IModelAlignment align = null;
                            if (profiles.TryGetValue(relInstance.Target, out prof) && alignments.TryGetValue(relInstance.Source, out align))
                            {
                                if (relInstance.ClassDefinition.Name == "Alignment_Profile_Active")
                                {
                                    // since there's a bug in Civil 2009 where both relationships have the same name, combine them both into a single relationship type
                                    // in this case, prefer the declared active profile over anything else
                                    if (align.ActiveProfile != null)
                                        // skip the Alignment_Profile_Active relationship, if we already had a confirmed active profile. Part of a workaround for a Civil 2009 bug.
                                        break;

                                    // Example: a plain Alignment_Profile for profile P puts P in
                                    // AlternateProfiles, and a later Alignment_Profile_Active for
                                    // P makes it active and takes it out of the alternates. The
                                    // reverse order never adds it, because of the check below.
                                    align.ActiveProfile = prof;
                                    if (align.AlternateProfiles.Contains(prof))
                                        align.AlternateProfiles.Remove(prof);
                                }
                                else if (prof != align.ActiveProfile)
                                {
                                    // A profile reached again through the plain relationship after
                                    // it became active is not added as an alternate as well.
                                    align.AlternateProfiles.Add(prof);
                                }
                                // The break taken for a second active profile leaves the switch
                                // before this line, so such a profile keeps whatever Alignment it
                                // already had.
                                prof.Alignment = align;
                            }
                            else
                            {
                                // Profile links with an end that is not a known profile or
                                // alignment are kept by relationship name rather than dropped.
                                List<IECInstance> profileInstances = null;
                                if (!otherInstances.TryGetValue(relInstance.ClassDefinition.Name, out profileInstances))
                                {
                                    profileInstances = new List<IECInstance>();
                                    otherInstances.Add(relInstance.ClassDefinition.Name, profileInstances);
                                }

                                profileInstances.Add(relInstance);
                            }
                            break;
                        case "Alignment_Stationing":
                            IModelAlignment stationedAlign = null;
                            IModelStationing stationingItem = null;
                            if (alignments.TryGetValue(relInstance.Source, out stationedAlign) && stationing.TryGetValue(relInstance.Target, out stationingItem))
                            {
                                // An alignment can hold only one stationing; a second link throws
                                // ApplicationException and aborts Open.
                                if (stationedAlign.Stationing != null)
                                    throw new ApplicationException("Cannot have more than one station");
                                stationedAlign.Stationing = stationingItem;
                            }
                            break;
                        case "Stationing_StationEquation":
                            IModelStationing parentStationing = null;
                            IModelStationEquation equation = null;
                            if (stationing.TryGetValue(relInstance.Source, out parentStationing) && equations.TryGetValue(relInstance.Target, out equation))
                            {
                                // Equations are appended in relationship order. Import writes them
                                // into the stationing XML in this same order.
                                parentStationing.StationEquations.Add(equation);
                            }
                            break;
                        case "Alignment_LinearEntity3d_Active":
                            IModelAlignment originalAlign = null;
                            IModelAlignment activeEntity = null;
                            if (alignments.TryGetValue(relInstance.Source, out originalAlign) && entities.TryGetValue(relInstance.Target, out activeEntity))
                            {
                                // Points the linear entity back at the alignment it belongs to.
                                // The flag loop after this pass follows this link to mark the
                                // alignment as a corridor component.
                                activeEntity.Original = originalAlign;
                            }
                            break;
                        case "Corridor_Alignment":
                            IModelCorridor mainCorridor = null;
                            IModelAlignment mainAlign = null;
                            if (corridors.TryGetValue(relInstance.Source, out mainCorridor) && alignments.TryGetValue(relInstance.Target, out mainAlign))
                            {
                                // A corridor can have only one main alignment; a second one
                                // throws. The alignment itself may be the main alignment of
                                // several corridors.
                                if (mainCorridor.MainEntity != null)
                                    throw new ApplicationException("Can only have one main alignment");
                                mainCorridor.MainEntity = mainAlign;
                                mainAlign.MainOfCorridors.Add(mainCorridor);
                                mainAlign.CorridorComponent = true;
                            }
                            break;
                        case "Corridor_CorridorLine":
                            IModelCorridor lineCorridor = null;
                            IModelCorridorLine corrLine = null;
                            if (corridors.TryGetValue(relInstance.Source, out lineCorridor) && corrLines.TryGetValue(relInstance.Target, out corrLine))
                            {
                                lineCorridor.CorridorLines.Add(corrLine);
                            }
                            break;
                        case "CorridorLine_LinearEntity3d":
                            IModelCorridorLine entityCorrLine = null;
                            IModelAlignment lineEntity = null;
                            if (corrLines.TryGetValue(relInstance.Source, out entityCorrLine) && entities.TryGetValue(relInstance.Target, out lineEntity))
                            {
                                // A corridor line can have only one linear entity; a second one
                                // throws. The entity is flagged now, but its Original may not be
                                // linked yet, so that flag is spread after the pass.
                                if (entityCorrLine.LinearEntity != null)
                                    throw new ApplicationException("Can only have one linear entity");
                                entityCorrLine.LinearEntity = lineEntity;
                                lineEntity.CorridorComponent = true;
                            }
                            break;
                        case "Corridor_CorridorSurface":
                            IModelCorridor surfaceCorridor = null;
                            IModelCorridorSurface surface = null;
                            if (corridors.TryGetValue(relInstance.Source, out surfaceCorridor) && corrSurfaces.TryGetValue(relInstance.Target, out surface))
                            {
                                surfaceCorridor.Surfaces.Add(surface);
                            }
                            break;
                        case "CorridorSurface_SurfaceRange":
                            IModelCorridorSurface rangeSurface = null;
                            IModelSurfaceRange range = null;
                            if (corrSurfaces.TryGetValue(relInstance.Source, out rangeSurface) && surfRanges.TryGetValue(relInstance.Target, out range))
                            {
                                rangeSurface.SurfaceRanges.Add(range);
                            }
                            break;
                        case "SurfaceRange_SurfaceLine":
                            IModelSurfaceRange lineRange = null;
                            IModelSurfaceLine line = null;
                            if (surfRanges.TryGetValue(relInstance.Source, out lineRange) && surfLines.TryGetValue(relInstance.Target, out line))
                            {
                                lineRange.SurfaceLines.Add(line);
                            }
                            break;
                        case "SurfaceLine_LinearEntity3d":
                            IModelSurfaceLine entitySurfLine = null;
                            IModelAlignment surfLineEntity = null;
                            if (surfLines.TryGetValue(relInstance.Source, out entitySurfLine) && entities.TryGetValue(relInstance.Target, out surfLineEntity))
                            {
                                // Unlike corridor lines, the entity is not flagged here; the
                                // nested loop after this pass flags it once the whole corridor,
                                // surface, range and line chain is built.
                                if (entitySurfLine.LinearEntity != null)
                                    throw new ApplicationException("Can only have one linear entity");
                                entitySurfLine.LinearEntity = surfLineEntity;
                            }
                            break;
                        default:
                            // Unmatched relationship classes end up in otherInstances, together
                            // with the non-relationship classes.
                            List<IECInstance> theseInstances = null;
                            if (!otherInstances.TryGetValue(relInstance.ClassDefinition.Name, out theseInstances))
                            {
                                theseInstances = new List<IECInstance>();
                                otherInstances.Add(relInstance.ClassDefinition.Name, theseInstances);
                            }

                            theseInstances.Add(relInstance);
                            break;
                    }
                }

                // clean up flags after all is said and done
                foreach (IModelCorridor corridor in corridors.Values)
                {
                    foreach (IModelCorridorSurface corrSurface in corridor.Surfaces)
                    {
                        foreach (IModelSurfaceRange surfRange in corrSurface.SurfaceRanges)
                        {
                            foreach (IModelSurfaceLine surfLine in surfRange.SurfaceLines)
                            {
                                // The flag is set only for surface lines that can be reached from
                                // a corridor through its surfaces and ranges, which is known only
                                // once every relationship is linked.
                                if (surfLine.LinearEntity != null)
                                    surfLine.LinearEntity.CorridorComponent = true;
                            }
                        }
                    }
                }

                // Must run after the surface-line loop so that entities flagged there also pass
                // the flag on to the alignment they came from.
                foreach (IModelAlignment entity in entities.Values)
                {
                    if (entity.CorridorComponent)
                    {
                        if (entity.Original != null)
                            entity.Original.CorridorComponent = true;
                    }
                }

                // One counter, passed by reference, is shared by every FixName call, so a change
                // FixName makes to it for one alignment carries on to the next.
                int unnamedCount = 0;
                foreach (IModelAlignment alignment in alignments.Values)
                {
                    // Only real alignments are parsed and renamed here; profiles and linear
                    // entities are left as they are.
                    alignment.ParseGeometry(this);
                    alignment.FixName(ref unnamedCount);
                }

                // The maps are published only now, so ListAcceptedAlignments never sees a
                // half-linked set.
                m_alignments = alignments;
                m_profiles = profiles;
            }
        }

        /// <summary>
        /// Writes the alignment at the cursor into intoHere, which must implement IQtmAlignment3.
        /// Once every accepted alignment is written, the next call throws
        /// ArgumentOutOfRangeException. Without a successful Open it returns without doing
        /// anything.
        /// </summary>
        public void Import(object intoHere)
        {
            if (IsValid())
            {
                List<IModelAlignment> alignments = ListAcceptedAlignments();
                // Checked before the cast, so running out of alignments is reported even when
                // intoHere has the wrong type.
                if (m_currentAlignment >= alignments.Count)
                    throw new ArgumentOutOfRangeException();

                COMInterfaces.IQtmAlignment3 qtmAlign = intoHere as COMInterfaces.IQtmAlignment3;
                if (intoHere is COMInterfaces.IQtmAlignment3 == false)
                    throw new InvalidCastException();

                IModelAlignment modelAlign = alignments[m_currentAlignment];

                object horizontalGeometry = modelAlign.instance["Geometry"].NativeValue;
                // Hips must have been built when the alignment was parsed during Open; a null list
                // throws.
                EnumUnknownList<object> hips = modelAlign.Hips;
                if (hips == null)
                    throw new ApplicationException();

                EnumUnknownList<object> vips = null;
                // Falls back to the first alternate profile when none is marked active. With no
                // profile at all, the alignment is written with horizontal geometry only and vips
                // stays null.
                IModelProfile profile = modelAlign.ActiveProfile;
                if (profile == null)
                {
                    if (modelAlign.AlternateProfiles.Count > 0)
                        profile = modelAlign.AlternateProfiles.First();
                }
                if (profile != null)
                {
                    object verticalGeometry = profile.instance["Geometry"].NativeValue;
                    vips = modelAlign.Vips;
                    // Vips are needed only when a profile exists; in that case a null list throws.
                    if (vips == null)
                        throw new ApplicationException();
                }

                // Passes both lists and the alignment's name (as set by FixName) to the COM object
                // in one call.
                qtmAlign.AddGeometric(hips, vips, modelAlign.Name);

                // Properties are optional. If the target does not own a property bag, only the
                // geometry is written.
                COMInterfaces.IQtmPropertyOwner propOwner = qtmAlign as COMInterfaces.IQtmPropertyOwner;
                if (propOwner != null)
                {
                    COMInterfaces.IPropertyBag pBag = null;
                    try
                    {
                        // The bag is filled here and written back with SetProperties at the end.
                        // The finally block releases the COM reference even if a write throws.
                        propOwner.GetProperties(out pBag);
                        if (pBag != null)
                        {
                            // Uses SyncId when the instance has one, otherwise ElementID.
                            IECPropertyValue ecSyncId = modelAlign.instance.GetPropertyValue("SyncId");
                            if (ecSyncId == null)
                                ecSyncId = modelAlign.instance.GetPropertyValue("ElementID");

                            // val is passed by ref, so the callee may change it. It is set again
                            // before each Write so that each key gets the sync id string.
                            object val;
                            val = ecSyncId.StringValue;
                            pBag.Write("horizontalsyncid", ref val);
                            val = ecSyncId.StringValue;
                            pBag.Write("parenthorizontalsyncid", ref val);

                            if (profile != null)
                            {
                                IECPropertyValue ecVerticalSyncId = profile.instance.GetPropertyValue("SyncId");
                                if (ecVerticalSyncId == null)
                                    ecVerticalSyncId = profile.instance.GetPropertyValue("ElementID");

                                val = ecVerticalSyncId.StringValue;
                                pBag.Write("verticalsyncid", ref val);
                                val = ecVerticalSyncId.StringValue;
                                pBag.Write("parentverticalsyncid", ref val);
                            }

                            if (modelAlign.Stationing != null) // stationing exists
                            {
                                // The effective start is StartStation, minus DistanceAlong for any
                                // schema other than Civil.01.00. Example: StartStation 1000 and
                                // DistanceAlong 1000 give 0, so with no equations no stationing is
                                // written.
                                double src = modelAlign.Stationing.instance["StartStation"].DoubleValue;
                                if (modelAlign.Stationing.instance.ClassDefinition.Schema.FullName != "Civil.01.00")  // 2009 and later use the "DistanceAlong" as an offset
                                    src -= modelAlign.Stationing.instance["DistanceAlong"].DoubleValue;

                                // Stationing XML is written only when the start differs from zero
                                // or there are equations. Otherwise the key is left unset.
                                if ((src != 0.0) || (modelAlign.Stationing.StationEquations.Count > 0))
                                {
                                    // Produces one element, for example <Stationing
                                    // SchemaVersion="…" StartStation="…" DistanceAlong="…"> with
                                    // one StationEquation child per equation. Values are the EC
                                    // string forms, not reformatted numbers.
                                    XmlDocument doc = new XmlDocument();
                                    XmlElement root = doc.CreateElement("Stationing");
                                    root.SetAttribute("SchemaVersion", modelAlign.Stationing.instance.ClassDefinition.Schema.FullName);
                                    root.SetAttribute("StartStation", modelAlign.Stationing.instance["StartStation"].StringValue);
                                    // DistanceAlong is written only for schemas where it was
                                    // subtracted above, so a reader can redo the same calculation.
                                    if (modelAlign.Stationing.instance.ClassDefinition.Schema.FullName != "Civil.01.00")  // 2009 and later use the "DistanceAlong" as an offset
                                        root.SetAttribute("DistanceAlong", modelAlign.Stationing.instance["DistanceAlong"].StringValue);

                                    foreach (IModelStationEquation eq in modelAlign.Stationing.StationEquations)
                                    {
                                        XmlElement newEq = doc.CreateElement("StationEquation");
                                        newEq.SetAttribute("DistanceAlong", eq.instance["DistanceAlong"].StringValue);
                                        newEq.SetAttribute("EquivalentStation", eq.instance["EquivalentStation"].StringValue);
                                        
                                        // Name is optional; the attribute is left out when the
                                        // instance has no such property.
                                        IECPropertyValue value = eq.instance.GetPropertyValue("Name");
                                        if (value != null)
                                            newEq.SetAttribute("Name", value.StringValue);

                                        root.AppendChild(newEq);
                                    }

                                    val = root.OuterXml;
                                    pBag.Write("stationing", ref val);
                                }
                            }

                            // Commits everything written above in one call.
                            propOwner.SetProperties(pBag);
                        }
                    }
                    finally
                    {
                        if (pBag != null)
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(pBag);
                    }
                }

                // Reached only when nothing above threw, so a failed call leaves the cursor on the
                // same alignment.
                ++m_currentAlignment;
            }
        }

        #endregion

        #region Distillation of ECAlignment

        /// <summary>
        /// Builds the raw horizontal list with the overload below, then makes two passes over it in
        /// place: the first removes points that add nothing, the second merges spirals with their
        /// arc into transitions. Returns null when the geometry gives fewer than two entries.
        /// </summary>
        internal EnumUnknownList<object> PopulateHorizontalAlignmentGeometry(IGeometry geom)
        {
            EnumUnknownList<object> outList = new EnumUnknownList<object>();

            DPoint3d firstPoint;
            firstPoint = new DPoint3d();

            if (PopulateHorizontalAlignmentGeometry(outList, geom, ref firstPoint) == false)
                return null;

            // go through all collected points
            for (int i = 1; i < outList.Count - 1; ++i)
            {
                // The first and last entries are never examined, so the alignment's ends always
                // stay. Every entry except a transition is tested by the position GetPoint gives
                // for it.
                Integrator5Lib.IQtmPoint prevPoint = outList[i - 1] as Integrator5Lib.IQtmPoint;
                Integrator5Lib.IQtmPoint curPoint = outList[i] as Integrator5Lib.IQtmPoint;
                Integrator5Lib.IQtmPoint nextPoint = outList[i + 1] as Integrator5Lib.IQtmPoint;

                if (curPoint is MyQtmTransition == false)
                {
                    DPoint3d prevVertex = new DPoint3d();
                    DPoint3d curVertex = new DPoint3d();
                    DPoint3d nextVertex = new DPoint3d();

                    prevPoint.GetPoint(out prevVertex.x, out prevVertex.y, out prevVertex.z);
                    curPoint.GetPoint(out curVertex.x, out curVertex.y, out curVertex.z);
                    nextPoint.GetPoint(out nextVertex.x, out nextVertex.y, out nextVertex.z);

                    // Draws the ray from the previous entry to the next one and measures the
                    // current entry's distance from it in plan.
                    DRay3d tangent = new DRay3d(ref prevVertex, ref nextVertex);
                    double dontCare;
                    DPoint3d closestPointOnLine;
                    tangent.ClosestFractionAndPointXY(ref curVertex, true, out dontCare, out closestPointOnLine);

                    // A point within 0.01 of that line is taken as collinear and removed. Example:
                    // (0,0), (5,0.005), (10,0) drops the middle point. The index is stepped back
                    // so the entry that moves into position i is tested against its new
                    // neighbours.
                    if (closestPointOnLine.DistanceXY(ref curVertex) <= 0.01)
                    {
                        outList.RemoveAt(i);
                        --i;
                    }
                }
            }

            // reprocessing the points to combine entries->curves->exits into transitions leaving just arcs
            for (int i = 1; i < outList.Count - 1; ++i)
            {
                // Looks for an entry spiral, arc and exit spiral in a row. The as casts leave any
                // slot of another type null.
                MyQtmEntrySpiral prevPoint = outList[i - 1] as MyQtmEntrySpiral;
                MyQtmArc curPoint = outList[i] as MyQtmArc;
                MyQtmExitSpiral nextPoint = outList[i + 1] as MyQtmExitSpiral;

                bool premade = false;
                if (curPoint == null)
                {
                    // With no arc at i, the only case handled is an entry spiral followed directly
                    // by an exit spiral, with the exit spiral at i itself.
                    nextPoint = outList[i] as MyQtmExitSpiral;
                    if (prevPoint == null || nextPoint == null)
                        continue;

                    // premade marks that the arc is made here and the exit spiral sits at i rather
                    // than at i + 1.
                    premade = true;

                    // need to create the arc
                    DPoint3d endPoint = prevPoint.GetEndPoint();
                    // The arc gets the entry spiral's radius and direction, and its point is the
                    // spiral's end. Its placement centre is moved by the radius in x and both of
                    // its angles are left at their default values.
                    double northing = endPoint.x;
                    endPoint.x -= prevPoint.Radius;
                    CircularArc arc = new Bentley.Geometry.Common.CircularArc(new PlacementZX(endPoint), prevPoint.Radius, new Angle(), new Angle());

                    curPoint = new MyQtmArc(northing, endPoint.y, endPoint.z, prevPoint.Radius, prevPoint.Clockwise, arc, 0, 1);
                }

                // A spiral that cannot merge with this arc is left as its own entry in the list.
                if (prevPoint != null && !curPoint.CanMerge(prevPoint))
                    prevPoint = null;
                if (nextPoint != null && !curPoint.CanMerge(nextPoint))
                    nextPoint = null;
                // A made-up arc is only useful with its exit spiral, so without one the pair is
                // left unchanged.
                if (premade && nextPoint == null)
                    continue;

                if (prevPoint != null || nextPoint != null)
                {
                    // Adds up the absolute sweeps of the arc and of any spirals that can merge
                    // with it.
                    double totalSweepAngle = Math.Abs(curPoint.GetSweepAngle());
                    if (prevPoint != null)
                        totalSweepAngle += Math.Abs(prevPoint.GetSweepAngle());
                    if (nextPoint != null)
                        totalSweepAngle += Math.Abs(nextPoint.GetSweepAngle());

                    // The limit is 0.9π, about 2.83 rad or 162°. Example: spirals of 0.2 rad each
                    // around a 1.0 rad arc give 1.4 rad and are merged; larger totals are left as
                    // separate entries.
                    if (totalSweepAngle < (Math.PI * 0.9))
                    {
                        // this is a small enough angle that we should be merging this into a single transition
                        DRay3d prevRay, nextRay;
                        // Tangent lengths stay 0 on a side without a spiral, so a side with only a
                        // straight line gets no spiral in the transition.
                        double prevTangent = 0, nextTangent = 0;

                        if (prevPoint != null)
                        {
                            prevRay = prevPoint.GetEntryRay();
                            prevTangent = prevPoint.Length;
                        }
                        else
                        {
                            // With no entry spiral, the incoming tangent runs from the previous
                            // entry's point to the arc's point.
                            Integrator5Lib.IQtmPoint actualPrev = outList[i - 1] as Integrator5Lib.IQtmPoint;
                            DPoint3d prevPt = new DPoint3d();
                            DPoint3d nextPt = new DPoint3d();
                            actualPrev.GetPoint(out prevPt.x, out prevPt.y, out prevPt.z);
                            curPoint.GetPoint(out nextPt.x, out nextPt.y, out nextPt.z);

                            prevRay = new DRay3d(ref prevPt, ref nextPt);
                        }

                        if (nextPoint != null)
                        {
                            nextRay = nextPoint.GetExitRay();
                            nextTangent = nextPoint.Length;
                        }
                        else
                        {
                            // With no exit spiral, the outgoing tangent runs from the arc's point
                            // to the next entry's point.
                            Integrator5Lib.IQtmPoint actualNext = outList[i + 1] as Integrator5Lib.IQtmPoint;
                            DPoint3d prevPt = new DPoint3d();
                            DPoint3d nextPt = new DPoint3d();
                            curPoint.GetPoint(out prevPt.x, out prevPt.y, out prevPt.z);
                            actualNext.GetPoint(out nextPt.x, out nextPt.y, out nextPt.z);

                            nextRay = new DRay3d(ref prevPt, ref nextPt);
                        }

                        double fraction;
                        DPoint3d prevIntersect;
                        double fraction2;
                        DPoint3d nextIntersect;

                        // The transition's point is where the two tangents meet in plan. If they
                        // do not meet (for example when they are parallel),
                        // UnsupportedDataException is thrown.
                        if (DRay3d.IntersectXY(ref prevRay, ref nextRay, out fraction, out prevIntersect, out fraction2, out nextIntersect) == false)
                            throw new UnsupportedDataException(StringTable.GeometryImport_GeometryComputeError);

                        MyQtmTransition newTransition = new MyQtmTransition(
                            prevIntersect.x, prevIntersect.y, prevIntersect.z, 
                            curPoint.Radius, curPoint.Clockwise,
                            prevTangent, nextTangent);

                        // The transition replaces the arc, or the exit spiral when the arc was
                        // made here.
                        outList[i] = newTransition;

                        if (prevPoint != null)
                        {
                            // Removing the entry spiral moves the transition down to i - 1;
                            // stepping i back keeps it pointing at the transition, so the exit
                            // spiral is still at i + 1.
                            outList.RemoveAt(i - 1);
                            --i;
                        }
                        // When the arc was made here, the exit spiral was at i and has already
                        // been overwritten, so there is nothing left to remove.
                        if (nextPoint != null && premade == false)
                        {
                            outList.RemoveAt(i + 1);
                            // The second step back makes the loop's increment land on the
                            // transition again. It does not match as an arc, so the scan moves on.
                            --i;
                        }
                    }
                }
            }

            return outList;
        }

        /// <summary>
        /// Vertical counterpart of the horizontal builder: the raw list from the overload below
        /// with only the collinear pass applied. There is no transition merging. Returns null when
        /// the profile gives fewer than two entries.
        /// </summary>
        internal EnumUnknownList<object> PopulateVerticalAlignmentGeometry(IGeometry geom)
        {
            EnumUnknownList<object> outList = new EnumUnknownList<object>();

            DPoint3d firstPoint = new DPoint3d();
            if (PopulateVerticalAlignmentGeometry(outList, geom, ref firstPoint) == false)
                return null;

            bool softverticies = false;

            // go through all collected points
            for (int i = 1; i < outList.Count - 1; ++i)
            {
                // Positions come from GetVertPoint as station (x) and elevation (y), so the 0.01
                // test below is measured in those units. Curve sections are never removed.
                IMyQtmSection prevPoint = outList[i - 1] as IMyQtmSection;
                IMyQtmSection curPoint = outList[i] as IMyQtmSection;
                IMyQtmSection nextPoint = outList[i + 1] as IMyQtmSection;

                if (curPoint is MyQtmCurveSection == false)
                {
                    DPoint3d prevVertex = new DPoint3d();
                    DPoint3d curVertex = new DPoint3d();
                    DPoint3d nextVertex = new DPoint3d();

                    prevPoint.GetVertPoint(out prevVertex.x, out prevVertex.y);
                    curPoint.GetVertPoint(out curVertex.x, out curVertex.y);
                    nextPoint.GetVertPoint(out nextVertex.x, out nextVertex.y);

                    DRay3d tangent = new DRay3d(ref prevVertex, ref nextVertex);
                    double dontCare;
                    DPoint3d closestPointOnLine;
                    // softverticies is always false here, unlike the true passed in the horizontal
                    // pass.
                    tangent.ClosestFractionAndPointXY(ref curVertex, softverticies, out dontCare, out closestPointOnLine);

                    if (closestPointOnLine.DistanceXY(ref curVertex) <= 0.01)
                    {
                        // Example: sections (0,100), (50,100.004), (100,100) drop the middle one
                        // as a plain change in grade of no size. Stepping back tests the next
                        // entry against its new neighbour.
                        outList.RemoveAt(i);
                        --i;
                    }
                }
            }

            return outList;
        }

        /// <summary>
        /// Collects the horizontal intersection points of an alignment's geometry: line vertices become
        /// points, arcs become arcs at their tangent intersections (split so that no piece turns more than a
        /// quarter circle), spirals become entry or exit spirals at theirs. firstPoint is where the geometry
        /// is expected to start (the end of what the list holds) and is left at its end. Returns false when
        /// there is no geometry; throws UnsupportedDataException for geometry that cannot be expressed.
        /// </summary>
        internal bool PopulateHorizontalAlignmentGeometry(EnumUnknownList<object> list, IGeometry geom, ref DPoint3d firstPoint)
        {
            if (geom == null)
                return false;

            // firstPoint is passed by reference through the whole recursion, so each piece knows
            // where the previous one ended.
            AddHorizontalElements(list, geom, ref firstPoint);
            // A single point, such as a zero-length line, counts as no geometry.
            return list.Count > 1;
        }

        private void AddHorizontalElements(EnumUnknownList<object> list, IGeometry geom, ref DPoint3d firstPoint)
        {
            // Chains are flattened in order, one curve after another, so consecutive curves share
            // endpoints through firstPoint.
            ICurveChain chain = geom as ICurveChain;
            if (chain != null)
            {
                foreach (IGeometry curve in chain.Curves())
                    AddHorizontalElements(list, curve, ref firstPoint);
                return;
            }

            List<DPoint3d> vertices = LinearVertices(geom);
            if (vertices != null)
            {
                // Line vertices go through AddPoint, which skips a vertex that repeats the end of
                // the previous curve.
                foreach (DPoint3d vertex in vertices)
                    AddPoint(list, vertex, ref firstPoint, (x, y, z) => new MyQtmPoint(x, y, z));
                return;
            }

            ICircularArc arc = geom as ICircularArc;
            TransitionSpiral spiral = geom as TransitionSpiral;
            IBoundedParametricCurve curveGeom = geom as IBoundedParametricCurve;
            // Anything other than a line, line string, chain, arc or spiral, or an arc or spiral
            // that is not a bounded parametric curve, throws.
            if (curveGeom == null || (arc == null && spiral == null))
                throw new UnsupportedDataException(StringTable.GeometryImport_GeometryComputeError);

            DPoint3d end = curveGeom.PointAtFraction(1.0);
            // The curve's start is added as a plain point, deduplicated like a line vertex, so the
            // list holds the tangent point before the arc's or spiral's point.
            AddPoint(list, curveGeom.PointAtFraction(0.0), ref firstPoint, (x, y, z) => new MyQtmPoint(x, y, z));

            if (arc != null)
            {
                IPlacement placement;
                double radius;
                Angle startAngle, sweep;
                arc.GetCircularArc(out placement, out radius, out startAngle, out sweep);
                DPoint3d centre;
                DVector3d normal, xAxis;
                ((PlacementZX)placement).GetOriginZX(out centre, out normal, out xAxis);
                // The direction comes from the sign of the sweep times the placement normal's z,
                // so an arc turning negatively about an upward normal counts as clockwise.
                bool clockwise = sweep.Radians * normal.z < 0;

                // Example: a sweep of 3π/4 gives 1.5 quarter turns and therefore 2 pieces, split
                // at fractions 0–0.5 and 0.5–1. A sweep of exactly π/2 gives 1 − 1e-9, which
                // rounds up to 1, so rounding noise does not add a piece. At half a turn or more
                // the end tangents would not meet in one point.
                int pieces = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweep.Radians) / (Math.PI / 2.0) - 1.0e-9));
                for (int p = 0; p < pieces; ++p)
                {
                    double f0 = (double)p / pieces, f1 = (double)(p + 1) / pieces;
                    // Each piece is placed at the meeting point of the tangents at its two
                    // fractions; every piece keeps the whole arc geometry plus its own fraction
                    // range.
                    DPoint3d pi = TangentIntersection(curveGeom, f0, f1);
                    list.Add(new MyQtmArc(pi.x, pi.y, pi.z, radius, clockwise, arc, f0, f1));
                }
            }
            else if (spiral != null)
            {
                // One end of a transition spiral is straight (radius 0), the other joins the arc.
                DPoint3d spi = TangentIntersection(curveGeom, 0.0, 1.0);
                // The tangent intersection of the whole spiral is where it is placed in the list.
                DPoint3d origin;
                DVector3d normal, xAxis;
                ((PlacementZX)spiral.GetPlacement()).GetOriginZX(out origin, out normal, out xAxis);
                // The direction comes from the sign of the bearing change times the placement
                // normal's z, using the same rule as for arcs.
                bool clockwise = (spiral.GetEndBearing() - spiral.GetStartBearing()).Radians * normal.z < 0;
                // The spiral's non-zero radius becomes the radius of the entry or exit spiral. If
                // both radii are zero or both are non-zero, UnsupportedDataException is thrown.
                if (spiral.StartRadius == 0.0 && spiral.EndRadius != 0.0)
                    list.Add(new MyQtmEntrySpiral(spi.x, spi.y, spi.z, spiral.EndRadius, clockwise, spiral.Length(), spiral));
                else if (spiral.EndRadius == 0.0 && spiral.StartRadius != 0.0)
                    list.Add(new MyQtmExitSpiral(spi.x, spi.y, spi.z, spiral.StartRadius, clockwise, spiral.Length(), spiral));
                else
                    throw new UnsupportedDataException(StringTable.GeometryImport_GeometryComputeError);
            }

            // The curve's end is kept as a point, so the alignment always ends at one; it lies on the
            // tangent to what follows, so the collinear pass removes it unless the alignment ends there.
            list.Add(new MyQtmPoint(end.x, end.y, end.z));
            // Added without the duplicate check; the next curve's start is then compared with this
            // point through firstPoint.
            firstPoint = end;
        }

        /// <summary>
        /// Collects the vertical intersection points of a profile, drawn with station as x and elevation as
        /// y: line vertices become sections, vertical curves (a parabola as a three-pole B-spline, or a
        /// circular arc) become curve sections at their tangent intersections. firstPoint is used as in the
        /// horizontal case.
        /// </summary>
        internal bool PopulateVerticalAlignmentGeometry(EnumUnknownList<object> list, IGeometry geom, ref DPoint3d firstPoint)
        {
            if (geom == null)
                return false;

            // The same recursion as the horizontal case, but plain points become sections that
            // keep only x and y.
            AddVerticalElements(list, geom, ref firstPoint);
            return list.Count > 1;
        }

        private void AddVerticalElements(EnumUnknownList<object> list, IGeometry geom, ref DPoint3d firstPoint)
        {
            ICurveChain chain = geom as ICurveChain;
            if (chain != null)
            {
                // Profile pieces are flattened in chain order, sharing endpoints through
                // firstPoint.
                foreach (IGeometry curve in chain.Curves())
                    AddVerticalElements(list, curve, ref firstPoint);
                return;
            }

            List<DPoint3d> vertices = LinearVertices(geom);
            if (vertices != null)
            {
                foreach (DPoint3d vertex in vertices)
                    AddPoint(list, vertex, ref firstPoint, (x, y, z) => new MyQtmSection(x, y));
                return;
            }

            BsplineCurve parabola = geom as BsplineCurve;
            ICircularArc arc = geom as ICircularArc;
            // Only a B-spline of order 3 with exactly three poles is read as a parabola; any other
            // B-spline goes to the final throw.
            if (parabola != null && parabola.GetOrder() == 3 && parabola.GetControlPointCount() == 3)
            {
                // A quadratic B-spline with three poles is a parabola whose middle pole is the
                // intersection of its grades; its radius is the length over the change of grade.
                List<DPoint3d> poles = parabola.ControlPoints().ToList();
                // The first pole is the curve's start and is deduplicated against the previous
                // piece; the third pole is added afterwards as the section that ends the curve.
                AddPoint(list, poles[0], ref firstPoint, (x, y, z) => new MyQtmSection(x, y));
                // Example: poles (0,100), (50,101), (100,99) give length 100, grades 0.02 and
                // −0.04, and radius |100 / −0.06| ≈ 1666.7.
                double length = poles[2].x - poles[0].x;
                double gradeIn = (poles[1].y - poles[0].y) / (poles[1].x - poles[0].x);
                double gradeOut = (poles[2].y - poles[1].y) / (poles[2].x - poles[1].x);
                // The curve section sits at the middle pole with the computed radius and the
                // horizontal length, marked as parabolic.
                list.Add(new MyQtmCurveSection(poles[1].x, poles[1].y, Math.Abs(length / (gradeOut - gradeIn)), length, Integrator5Lib.curveType.parabolic));
                list.Add(new MyQtmSection(poles[2].x, poles[2].y));
                firstPoint = poles[2];
            }
            else if (arc != null)
            {
                // The cast requires any arc reaching this point to also be a bounded parametric
                // curve.
                IBoundedParametricCurve curveGeom = (IBoundedParametricCurve)geom;
                DPoint3d start = curveGeom.PointAtFraction(0.0), end = curveGeom.PointAtFraction(1.0);
                IPlacement placement;
                double radius;
                Angle startAngle, sweep;
                arc.GetCircularArc(out placement, out radius, out startAngle, out sweep);
                AddPoint(list, start, ref firstPoint, (x, y, z) => new MyQtmSection(x, y));
                DPoint3d pvi = TangentIntersection(curveGeom, 0.0, 1.0);
                // A circular vertical curve gets the arc's own radius, and the station difference
                // between its ends as its length.
                list.Add(new MyQtmCurveSection(pvi.x, pvi.y, radius, end.x - start.x, Integrator5Lib.curveType.circular));
                list.Add(new MyQtmSection(end.x, end.y));
                firstPoint = end;
            }
            else
            {
                // Any other profile geometry throws.
                throw new UnsupportedDataException(StringTable.GeometryImport_GeometryComputeError);
            }
        }

        /// <summary>The vertices of a line or line string, or null for any other geometry.</summary>
        internal static List<DPoint3d> LinearVertices(IGeometry geom)
        {
            // A single segment gives exactly its two ends.
            LineSegment segment = geom as LineSegment;
            if (segment != null)
            {
                DPoint3d start, end;
                segment.GetLineSegment(out start, out end);
                return new List<DPoint3d> { start, end };
            }

            LineString lineString = geom as LineString;
            if (lineString != null)
            {
                List<DPoint3d> points = new List<DPoint3d>();
                // Every vertex of the line string is returned in order, including repeats;
                // AddPoint takes out a repeat only when it matches the point before it.
                for (int i = 0; i < lineString.GetPointCount(); ++i)
                {
                    DPoint3d point;
                    lineString.TryGetPoint(i, out point);
                    points.Add(point);
                }
                return points;
            }

            // null tells the callers to treat the geometry as a curve instead of a run of
            // vertices.
            return null;
        }

        /// <summary>
        /// Adds a plain point unless it repeats the point where the list ends, and moves firstPoint to it.
        /// </summary>
        private static void AddPoint(EnumUnknownList<object> list, DPoint3d point, ref DPoint3d firstPoint, Func<double, double, double, object> make)
        {
            // An empty list always takes the point. Later points closer than Common.Tolerance to
            // firstPoint are dropped as repeats.
            if (list.Count == 0 || point.Distance(ref firstPoint) >= Common.Tolerance)
                list.Add(make(point.x, point.y, point.z));
            // Moved even when the point was skipped, so the next comparison is against this point.
            firstPoint = point;
        }

        /// <summary>Where the curve's tangents at two fractions meet, in plan.</summary>
        private static DPoint3d TangentIntersection(IBoundedParametricCurve curve, double f0, double f1)
        {
            // Builds a ray from each of the two points along the tangent there and meets them in
            // the XY plane; z is not taken into account.
            DVector3d t0, t1;
            DPoint3d p0 = curve.PointAtFraction(f0, out t0);
            DPoint3d p1 = curve.PointAtFraction(f1, out t1);
            DRay3d ray0 = new DRay3d(ref p0, ref t0);
            DRay3d ray1 = new DRay3d(ref p1, ref t1);
            double fraction0, fraction1;
            DPoint3d intersect0, intersect1;
            // Rays that do not meet in plan throw UnsupportedDataException, so arcs must be split
            // before their end tangents become parallel.
            if (DRay3d.IntersectXY(ref ray0, ref ray1, out fraction0, out intersect0, out fraction1, out intersect1) == false)
                throw new UnsupportedDataException(StringTable.GeometryImport_GeometryComputeError);
            // Returns the meeting point as found along the first ray.
            return intersect0;
        }

        #endregion

        #endregion        

        #region IDisposable Members

        /// <summary>
        /// Safe to call more than once: the second call finds every field null and does nothing.
        /// After Dispose, IsValid is false, so Import does nothing, and both list methods return
        /// empty lists.
        /// </summary>
        public void Dispose()
        {
            if (m_alignments != null)
                m_alignments = null;
            if (m_profiles != null)
                m_profiles = null;
            if (m_consensusConnection != null)
            {
                // Closes the repository connection opened in Open, then clears the field so that
                // it is not closed twice.
                DesignSyncHelper.Close(m_consensusConnection.Connection);
                m_consensusConnection = null;
            }
        }

        #endregion
    }
}
