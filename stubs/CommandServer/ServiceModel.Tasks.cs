// Stands in for the command service host: its task tree (folders and task definitions with their
// properties, attachments, queries and result features), temporary models, and the commands on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.LocationalAttributes;
using KVs = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>;

namespace CommandServer
{
    public partial class ServiceModel
    {
        /// <summary>A folder (no Guid, no tag) or a task definition.</summary>
        public class Node
        {
            public long Id;
            public Guid Guid;
            public string Name = "", Tag = "";
            public TaskType.TaskType_Type Type = TaskType.TaskType_Type.SINGLE;
            public Node Parent;
            public DateTime Time = DateTime.Now;
            public bool Deleted;
            public KVs Properties = new KVs(), ExecutionProperties = new KVs();
            public Dictionary<string, string> Attachments = new Dictionary<string, string>();
            public Dictionary<string, List<string>> AttachmentLists = new Dictionary<string, List<string>>();
            public Dictionary<string, List<string>> Queries = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, LocationQuery> LocationQueries = new Dictionary<string, LocationQuery>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, string> Textures = new Dictionary<string, string>();
        }

        /// <summary>A feature of a temporary model, or (with an id) a result feature of a task.</summary>
        public class Feature
        {
            public int Id, TypeId;
            public short Version = 1;
            public Guid Task;
            public string ExternalId = "";
            public KVs Attributes = new KVs();
            public Geometry Geom;
            public bool Deleted;
            public List<LocationalAttributeBase> Locational;
            public string Encoded => string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}", TypeId, Id, Version);
        }

        public List<Node> Nodes { get; } = new List<Node>();
        public List<Feature> Features { get; } = new List<Feature>();
        public Dictionary<string, List<Feature>> TempModels { get; } = new Dictionary<string, List<Feature>>(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> Templates { get; } = new HashSet<string>();
        private int m_nextId = 1000;

        private Node Task(Guid guid) => Nodes.FirstOrDefault(n => n.Guid == guid && guid != Guid.Empty && !n.Deleted);

        private IEnumerable<Feature> Results(Guid task) => Features.Where(f => f.Task == task && !f.Deleted);

        /// <summary>A parent given as a task Guid text, a folder id or empty (the root); false when it names nothing.</summary>
        private bool Parent(string text, out Node parent)
        {
            parent = null;
            if (string.IsNullOrEmpty(text) || text == "0")
                return true;
            Guid guid;
            long id;
            if (Guid.TryParse(text, out guid))
                parent = guid == Guid.Empty ? null : Task(guid);
            else if (long.TryParse(text, out id))
                parent = Nodes.FirstOrDefault(n => n.Guid == Guid.Empty && n.Id == id);
            return parent != null || Guid.TryParse(text, out guid) && guid == Guid.Empty;
        }

        private Node Add(string name, string tag, Node parent, bool folder, bool composite = false)
        {
            var node = new Node { Id = m_nextId++, Guid = folder ? Guid.Empty : Guid.NewGuid(), Name = name ?? "", Tag = tag ?? "", Parent = parent };
            node.Type = folder ? TaskType.TaskType_Type.COMPOSED : composite ? TaskType.TaskType_Type.COMPOSITE : TaskType.TaskType_Type.SINGLE;
            Nodes.Add(node);
            return node;
        }

        /// <summary>The node as a TaskType; with children, those whose subtree holds a task the filter accepts.</summary>
        private TaskType TypeOf(Node node, bool children, Func<Node, bool> filter = null)
        {
            var type = new TaskType(node.Type) { ID = node.Id, GUID = node.Guid, Name = node.Name, Time = node.Time, ToolType = node.Tag, Status = TaskType.ReservationStatus.ADDED, VersionState = TaskType.TaskVersionState.OK };
            if (children)
                type.ChildTaskTypes = Children(node, filter);
            return type;
        }

        /// <summary>The parent's children (the top level for null) whose subtree holds a task the filter accepts, with theirs.</summary>
        private List<TaskType> Children(Node parent, Func<Node, bool> filter) =>
            Nodes.Where(n => n.Parent == parent && !n.Deleted && Holds(n, filter)).Select(n => TypeOf(n, true, filter)).ToList();

        private bool Holds(Node node, Func<Node, bool> filter) =>
            filter == null || node.Guid != Guid.Empty && filter(node) || Nodes.Any(n => n.Parent == node && !n.Deleted && Holds(n, filter));

        /// <summary>The whole tree under a root named after the model, with the tasks of one tag.</summary>
        private TaskType Tree(string tag)
        {
            var root = TypeOf(new Node { Name = Info.Name, Type = TaskType.TaskType_Type.COMPOSED }, false);
            root.ChildTaskTypes = Children(null, t => string.Equals(t.Tag, tag, StringComparison.OrdinalIgnoreCase));
            return root;
        }

        private void On(GetTaskTypesCommand c)
        {
            var r = (GetTaskTypesCommandResult)c.Result;
            r.ResultTaskType = Tree(c.ToolType);
            r.ErrorCode = 1;
        }

        private void On(GeneralDesignTaskCommand c)
        {
            var r = (GeneralDesignTaskCommandResult)c.Result;
            Node parent;
            if (c.Mode == GeneralDesignTaskCommand.CommandMode.MODE_GET_TASK)
                r.ResultTaskType = Tree(GeneralDesign);
            else if (!Parent(c.TaskDefinitionParent, out parent))
            {
                r.ErrorCode = -3;
                return;
            }
            else
            {
                var task = Add(c.TaskName, GeneralDesign, parent, false);
                task.Properties.Add(new KeyValuePair<string, string>("Template", c.TemplateName));
                r.ResultTaskType = TypeOf(task, true);
            }
            r.ErrorCode = 1;
        }

        private const string GeneralDesign = "GENERALDESIGN";

        private void On(CreateTaskDefinitionCommand c)
        {
            var r = (CreateTaskDefinitionCommandResult)c.Result;
            Node parent;
            if (!Parent(c.TaskDefinitionParent, out parent))
            {
                r.ErrorCode = -5;
                return;
            }
            r.TaskGUID = Add(c.TaskDefinitionName, c.TAG, parent, false, c.CreateCompositeTask).Guid;
            r.ErrorCode = 0;
        }

        private void On(CreateTaskFolderCommand c)
        {
            var r = (CreateTaskFolderCommandResult)c.Result;
            Node parent;
            if (!Parent(c.TaskFolderParent.ToString(CultureInfo.InvariantCulture), out parent))
            {
                r.ErrorCode = -5;
                return;
            }
            r.TaskFolderId = (int)Add(c.TaskFolderName, "", parent, true).Id;
            r.ErrorCode = 0;
        }

        private void On(GetTaskFolderNameFromIdCommand c)
        {
            var r = (GetTaskFolderNameFromIdCommandResult)c.Result;
            var folder = Nodes.FirstOrDefault(n => n.Guid == Guid.Empty && n.Id == c.TaskFolderId);
            r.TaskFolderName = folder?.Name ?? "";
            r.ErrorCode = folder == null ? -5 : 0;
        }

        private void On(GetTaskTypesFromIdCommand c)
        {
            var r = (GetTaskTypesFromIdCommandResult)c.Result;
            var task = Task(c.TaskGUID);
            if (task != null)
                r.ResultTaskType = TypeOf(task, c.GetChildren);
            r.ErrorCode = task == null ? -6 : 0;
        }

        private void On(GetTaskDefinitionNameByIdCommand c)
        {
            var r = (GetTaskDefinitionNameByIdCommandResult)c.Result;
            var task = Task(c.TaskGUID);
            r.TaskDefinitionName = task?.Name ?? "";
            r.TAG = task?.Tag ?? "";
            r.ErrorCode = task == null ? -5 : 0;
        }

        /// <summary>The tasks whose result features hold the object id, of the tag given (any tag when empty).</summary>
        private IEnumerable<Node> TasksWithResult(int objectId, string tag) => Features.Where(f => f.Id == objectId && !f.Deleted).Select(f => Task(f.Task))
            .Where(t => t != null && (string.IsNullOrEmpty(tag) || string.Equals(t.Tag, tag, StringComparison.OrdinalIgnoreCase))).Distinct();

        private void On(GetTaskWithObjectIdAsResultCommand c)
        {
            var r = (GetTaskWithObjectIdAsResultCommandResult)c.Result;
            var task = TasksWithResult(c.ObjectId, c.TAG).FirstOrDefault();
            if (task != null)
            {
                var found = r.TaskTypeFound;
                found.ID = task.Id;
                found.GUID = task.Guid;
                found.Name = task.Name;
                found.Time = task.Time;
                found.ToolType = task.Tag;
                found.Status = TaskType.ReservationStatus.ADDED;
            }
            r.ErrorCode = task == null ? -5 : 0;
        }

        /// <summary>Also answers GetTasksByNetElementIdCommand, which sends the same id and layout.</summary>
        private void On(GetTasksWithObjectIdAsResultCommand c)
        {
            var r = (GetTasksWithObjectIdAsResultCommandResult)c.Result;
            r.TasksFound.AddRange(TasksWithResult(c.ObjectId, c.TAG).Select(t => TypeOf(t, false)));
            r.ErrorCode = 0;
        }

        private void On(DeleteTaskCommand c)
        {
            var task = Nodes.FirstOrDefault(n => n.Guid == c.TaskGUID && c.TaskGUID != Guid.Empty);
            if (task == null)
            {
                c.Result.ErrorCode = -5;
                return;
            }
            if (!c.Erasing)
                task.Deleted = false;
            else if (c.Mode >= DeleteTaskCommand.DeleteMode.DeleteTaskDefinition)
                task.Deleted = true;
            if (c.Mode != DeleteTaskCommand.DeleteMode.DeleteTaskDefinition)
                foreach (var f in Features.Where(f => f.Task == task.Guid))
                    f.Deleted = c.Erasing;
            c.Result.ErrorCode = 0;
        }

        private void On(MarkTaskAsUpdateCommand c)
        {
            var task = Task(c.TaskGUID);
            if (task != null)
                task.Time = DateTime.Now;
            c.Result.ErrorCode = task == null ? -5 : 0;
        }

        private static string TemplateKey(string tag, string config, string folder) => tag + "|" + config + "|" + folder;

        private void On(RegisterTaskTemplateCommand c)
        {
            Templates.Add(TemplateKey(c.TaskTypeTag, c.Config, c.TemplateFolderName));
            c.Result.ErrorCode = 0;
        }

        private void On(UnregisterTaskTemplateCommand c) => c.Result.ErrorCode = Templates.Remove(TemplateKey(c.TaskTypeTag, c.Config, c.TemplateFolderName)) ? 0 : -5;

        private void On(IsTaskTemplateRegisteredCommand c)
        {
            ((IsTaskTemplateRegisteredCommandResult)c.Result).IsRegistered = Templates.Contains(TemplateKey(c.TaskTypeTag, c.Config, c.TemplateFolderName));
            c.Result.ErrorCode = 0;
        }

        /// <summary>Mode 0 reads, 1 replaces, 2 sets the given names; -7 when a read finds none.</summary>
        private int Properties(Guid guid, int mode, KVs given, bool execution, out KVs read)
        {
            read = null;
            var task = Task(guid);
            if (task == null)
                return -5;
            var stored = execution ? task.ExecutionProperties : task.Properties;
            if (mode == 0)
            {
                read = new KVs(stored);
                return stored.Count == 0 && !execution ? -7 : 0;
            }
            if (mode == 1)
                stored.Clear();
            foreach (var p in given ?? new KVs())
            {
                stored.RemoveAll(s => s.Key == p.Key);
                stored.Add(p);
            }
            read = new KVs(stored);
            return 0;
        }

        private void On(TaskDefinitionPropertiesCommand c)
        {
            var r = (TaskDefinitionPropertiesCommandResult)c.Result;
            r.ErrorCode = Properties(c.TaskGUID, c.Mode, c.Properties, false, out KVs read);
            r.Properties = read ?? new KVs();
        }

        private void On(TaskExecutionPropertiesCommand c)
        {
            var r = (TaskExecutionPropertiesCommandResult)c.Result;
            r.ErrorCode = Properties(c.TaskGUID, c.Mode, c.Properties, true, out KVs read);
            r.Properties = read ?? new KVs();
        }

        private void On(GetTaskAttachmentsCommand c)
        {
            var r = (GetTaskAttachmentsCommandResult)c.Result;
            var task = Task(c.TaskGuid);
            List<string> files = null;
            task?.AttachmentLists.TryGetValue(c.AttachmentListName ?? "", out files);
            r.FullFileNames = new List<string>(files ?? new List<string>());
            r.ErrorCode = task == null ? -2 : 0;
        }

        private void On(SetTaskAttachmentsCommand c)
        {
            var task = Task(c.TaskGuid);
            if (task != null)
                task.AttachmentLists[c.AttachmentListName ?? ""] = new List<string>(c.FullFileNames);
            c.Result.ErrorCode = task == null ? -2 : 0;
        }

        private void On(GetTaskAttachmentCommand c)
        {
            var r = (GetTaskAttachmentCommandResult)c.Result;
            var task = Task(c.TaskGUID);
            string file = null;
            task?.Attachments.TryGetValue(c.AttachmentName ?? "", out file);
            r.AttachmentFile = file ?? "";
            r.ErrorCode = task == null ? -2 : file == null ? -3 : 0;
        }

        private void On(SetTaskAttachmentCommand c)
        {
            var task = Task(c.TaskGuid);
            if (task != null)
                task.Attachments[c.AttachmentName ?? ""] = c.AttachmentFile ?? "";
            c.Result.ErrorCode = task == null ? -2 : 0;
        }

        private void On(SetQueryObjectIdsCommand c)
        {
            var task = Task(c.TaskGUID);
            if (task != null)
                task.Queries[c.QueryName ?? ""] = c.ObjectIdList.Concat(c.TaskIdList).ToList();
            c.Result.ErrorCode = task == null ? -5 : 0;
        }

        /// <summary>The query's stored ids, and the tasks they select: those named directly and those owning a named feature.</summary>
        private void On(GetQueryObjectIdsCommand c)
        {
            var r = (GetQueryObjectIdsCommandResult)c.Result;
            var task = Task(c.TaskGUID);
            List<string> ids = null;
            task?.Queries.TryGetValue(c.QueryName ?? "", out ids);
            ids = ids ?? new List<string>();
            r.ObjectIdList = new List<string>(ids);
            r.TaskIdList = ids.Select(id => Guid.TryParse(id, out Guid g) ? Task(g) : Task(FeatureById(id)?.Task ?? Guid.Empty))
                .Where(t => t != null).Select(t => t.Guid.ToString()).Distinct().ToList();
            r.ErrorCode = task == null ? -5 : 0;
        }

        private void On(LocationQueryCommand c)
        {
            var r = (LocationQueryCommandResult)c.Result;
            var task = Task(c.TaskGuid);
            r.ErrorCode = task == null ? -5 : 0;
            if (task == null)
                return;
            if (c.CommandMode == LocationQueryCommand.Mode.MODE_GET)
            {
                LocationQuery stored;
                r.LocationQuery = task.LocationQueries.TryGetValue(c.QueryName ?? "", out stored) ? stored : new LocationQuery();
            }
            else
                task.LocationQueries[c.QueryName ?? ""] = c.LocationQuery;
        }

        /// <summary>TEXTURE tasks under a parent task: each texture file gets its file URI.</summary>
        private void On(TextureTaskCommand c)
        {
            var r = (TextureTaskCommandResult)c.Result;
            uint mode = c.Mode & TextureTaskCommand.MODE_MASK;
            var task = mode == TextureTaskCommand.MODE_CREATE || mode == TextureTaskCommand.MODE_FIND_TASK
                ? Nodes.FirstOrDefault(n => n.Parent != null && n.Parent.Guid == c.TaskGuid && n.Tag == "TEXTURE" && !n.Deleted)
                : Task(c.TaskGuid);
            if (mode == TextureTaskCommand.MODE_CREATE && task == null && Task(c.TaskGuid) != null)
                task = Add(c.TaskName, "TEXTURE", Task(c.TaskGuid), false);
            r.ErrorCode = task == null ? -5 : 0;
            if (task == null)
                return;
            if (mode == TextureTaskCommand.MODE_DELETE)
                task.Deleted = true;
            if (mode == TextureTaskCommand.MODE_CREATE || mode == TextureTaskCommand.MODE_UPDATE)
                task.Textures = (c.TextureFiles ?? new List<string>()).ToDictionary(f => f, f => new Uri(Path.GetFullPath(f)).AbsoluteUri);
            r.TaskGuid = task.Guid;
            r.ResultTaskType = TypeOf(task, false);
            r.TextureUrls = task.Textures.Where(t => mode != TextureTaskCommand.MODE_GET_TASK_INFOR || c.TextureFiles == null || c.TextureFiles.Count == 0 || c.TextureFiles.Contains(t.Key))
                .ToDictionary(t => t.Key, t => t.Value);
        }

        private void On(OpenTempQuadriCommand c)
        {
            string guid = Guid.NewGuid().ToString();
            TempModels[guid] = new List<Feature>();
            ((OpenTempQuadriCommandResult)c.Result).GUID = guid;
            c.Result.ErrorCode = 0;
        }

        private void On(CloseTempQuadriCommand c) => c.Result.ErrorCode = TempModels.Remove(c.GUID ?? "") ? 0 : -5;

        /// <summary>Create puts a feature in a temporary model; convert makes the task's features there its result features.</summary>
        private void On(FeatureCommand c)
        {
            var r = (FeatureCommandResult)c.Result;
            uint mode = c.Mode & FeatureCommand.MODE_MASK;
            List<Feature> temp;
            TempModels.TryGetValue(c.TempDbGuid.ToString(), out temp);
            var task = Task(c.TaskGuid);
            r.ErrorCode = task == null ? -10 : 0;
            if (task == null)
                return;
            switch (mode)
            {
                case FeatureCommand.MODE_CREATE:
                    if (temp == null)
                    {
                        r.ErrorCode = -5;
                        return;
                    }
                    var feature = new Feature { Task = c.TaskGuid, ExternalId = c.RealWorlObjId ?? "", Attributes = c.Attributes ?? new KVs(), Geom = c.SpatialAttribute };
                    int typeId;
                    feature.TypeId = int.TryParse(feature.Attributes.FirstOrDefault(a => a.Key == "FeatureTypeId").Value, out typeId) ? typeId : (int)(c.SpatialAttribute?.Type ?? 0);
                    temp.RemoveAll(f => f.Task == c.TaskGuid && f.ExternalId.Length > 0 && f.ExternalId == feature.ExternalId);
                    temp.Add(feature);
                    r.FeatureAttributes = new Dictionary<string, KVs> { { feature.ExternalId, feature.Attributes } };
                    break;
                case FeatureCommand.MODE_CONVERT:
                case FeatureCommand.MODE_EDIT_CONVERSION_FILE_AND_CONVERT:
                    if (temp == null)
                    {
                        r.ErrorCode = -5;
                        return;
                    }
                    var converted = new List<Feature>();
                    foreach (var f in temp.Where(f => f.Task == c.TaskGuid).ToList())
                    {
                        var old = f.ExternalId.Length == 0 ? null : Results(c.TaskGuid).FirstOrDefault(o => o.ExternalId == f.ExternalId);
                        if (old != null && (c.Mode & FeatureCommand.MODE_FLAG_CREATENEW_IF_DELETED) == 0)
                        {
                            old.Attributes = f.Attributes;
                            old.Geom = f.Geom;
                            old.Version++;
                            converted.Add(old);
                        }
                        else
                        {
                            f.Id = m_nextId++;
                            Features.Add(f);
                            converted.Add(f);
                        }
                        temp.Remove(f);
                    }
                    r.FeatureIDRealWorldObjectIdPairList = converted.Select(f => new KeyValuePair<string, string>(f.Id.ToString(CultureInfo.InvariantCulture), f.ExternalId)).ToList();
                    r.FeatureIDRealWorldIdPairList = converted.Select(f => new KeyValuePair<string, string>(f.Encoded, f.ExternalId)).ToList();
                    task.Time = DateTime.Now;
                    r.ErrorCode = -100;
                    break;
                case FeatureCommand.MODE_GET_ID_PAIR:
                    r.FeatureIDRealWorldObjectIdPairList = Results(c.TaskGuid).Select(f => new KeyValuePair<string, string>(f.Id.ToString(CultureInfo.InvariantCulture), f.ExternalId)).ToList();
                    break;
                case FeatureCommand.MODE_DELETE_ALL_TASK_RESULT_FEATURES:
                    Results(c.TaskGuid).ToList().ForEach(f => f.Deleted = true);
                    break;
                case FeatureCommand.MODE_DELETE_FEATURE_BY_REALWORLD_IDS:
                case FeatureCommand.MODEL_DELETE_FEATURE_BY_EXTERNALIDS:
                    Results(c.TaskGuid).Where(f => c.RealWorldObjIds2Del?.Contains(f.ExternalId) == true).ToList().ForEach(f => f.Deleted = true);
                    break;
                case FeatureCommand.MODEL_DELETE_FEATURE_BY_IDS:
                    Results(c.TaskGuid).Where(f => c.RealWorldObjIds2Del?.Any(id => FeatureById(id) == f) == true).ToList().ForEach(f => f.Deleted = true);
                    break;
                case FeatureCommand.MODE_EDIT_CONVERSION_FILE:
                    break;
                default:
                    r.ErrorCode = -1;
                    break;
            }
        }

        /// <summary>A result feature by its object id or its encoded "type:id:version" id.</summary>
        private Feature FeatureById(string text)
        {
            var parts = (text ?? "").Split(':');
            int id;
            if (!int.TryParse(parts.Length == 3 ? parts[1] : parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                return null;
            return FeatureById(id);
        }

        private Feature FeatureById(int id) => Features.FirstOrDefault(f => f.Id == id && !f.Deleted);

        /// <summary>The features a task's query holds: its result features for "" and RESULT, else the features and tasks the query names.</summary>
        private List<Feature> QueryFeatures(Guid guid, string query, out int error)
        {
            var task = Task(guid);
            error = task == null ? -5 : 0;
            if (task == null)
                return new List<Feature>();
            if (string.IsNullOrEmpty(query) || string.Equals(query, "RESULT", StringComparison.OrdinalIgnoreCase))
                return Results(guid).ToList();
            List<string> ids;
            if (!task.Queries.TryGetValue(query, out ids))
                return new List<Feature>();
            return ids.SelectMany(id => Guid.TryParse(id, out Guid g) ? Results(g) : new[] { FeatureById(id) }.Where(f => f != null)).Distinct().ToList();
        }

        private GetFeatureCommandResult.FeatureInfo InfoOf(Feature f, bool noAttributes = false, bool noGeometry = false) => new GetFeatureCommandResult.FeatureInfo
        {
            ObjectId = f.Id,
            EncodedObjectId = f.Encoded,
            Attributes = noAttributes ? new KVs() : f.Attributes,
            Geom = noGeometry ? null : f.Geom,
            RenderInfos = new List<KVs>()
        };

        private void On(GetFeaturesContentCommand c)
        {
            var r = (GetFeaturesContentCommandResult)c.Result;
            r.FeatureInfoList = QueryFeatures(c.TaskGuid, c.QueryName, out int error).Select(f => InfoOf(f, c.IgnoreAttributes, c.IgnoreGeometry)).ToList();
            r.ErrorCode = error;
        }

        private void On(GetTaskResultFeatureIdsCommand c)
        {
            var r = (GetTaskResultFeatureIdsCommandResult)c.Result;
            r.FeatureIds = QueryFeatures(c.TaskGUID, c.QueryName, out int error)
                .Select(f => new KeyValuePair<string, List<int>>(f.Encoded, new List<int> { (int)(f.Geom?.Type ?? 0) })).ToList();
            r.ErrorCode = error;
        }

        /// <summary>The query's features that have a vertex inside the location query's polygon.</summary>
        private void On(GetClippedFeaturesFromTaskQueryCommand c)
        {
            var r = (GetClippedFeaturesFromTaskQueryCommandResult)c.Result;
            var polygon = c.ClippingRegions?.Polygon ?? new List<Point>();
            r.FeatureInfoList = QueryFeatures(c.TaskGuid, c.QueryName, out int error)
                .Where(f => Geo.InClip(polygon, f.Geom)).Select(f => InfoOf(f)).ToList();
            r.ErrorCode = error;
        }

        private void On(GetTaskSurfacesCommand c)
        {
            var r = (GetTaskSurfacesCommandResult)c.Result;
            LocationQuery where = null;
            if (c.Mode != GetTaskSurfacesCommand.ClippingMode.NO_CLIPPING)
                Task(c.TaskGUID)?.LocationQueries.TryGetValue(c.QueryName ?? "", out where);
            var polygon = where?.Polygon ?? new List<Point>();
            r.FeatureInfoList.AddRange(QueryFeatures(c.TaskGUID, c.QueryName, out int error)
                .Where(f => f.Geom is NDAPI_Surface && Geo.InClip(polygon, f.Geom))
                .Select(f => new GetTaskSurfacesCommandResult.FeatureInfo { ObjectId = f.Id, EncodedObjectId = f.Encoded, Geom = f.Geom }));
            r.ErrorCode = error == 0 ? 1 : error;
        }

        private void On(SetLocationalAttributesCommand c)
        {
            int missing = 0;
            foreach (var t in c.LocationalAttributes)
            {
                var feature = FeatureById(t.Item1.Id);
                if (feature == null)
                    missing++;
                else
                    feature.Locational = t.Item2;
            }
            c.Result.ErrorCode = missing == 0 ? 0 : -6;
        }

        private void On(GetLocationalAttributesCommand c)
        {
            var r = (GetLocationalAttributesCommandResult)c.Result;
            r.LocationalAttributes = c.FeatureIds.Select(id => FeatureById(id.Id))
                .Where(f => f?.Locational != null).Select(f => Tuple.Create(new FeatureId { Id = f.Id, TypeId = f.TypeId, VersionId = f.Version }, f.Locational)).ToList();
            r.ErrorCode = 0;
        }

        /// <summary>Length of curves, area of closed curves and surfaces, per feature; with DoClipGeometries, of their parts inside the location query's polygon (one of under three points clips nothing).</summary>
        private void On(GetQuantitiesCommand c)
        {
            var r = (GetQuantitiesCommandResult)c.Result;
            int error = 0;
            var features = c.ObjectIds != null && c.ObjectIds.Count > 0 ? c.ObjectIds.Select(FeatureById).ToList() : QueryFeatures(c.TaskGUID, c.QueryName, out error);
            if (features.Contains(null))
                error = -6;
            var clip = c.DoClipGeometries && c.LocationQuery?.Polygon?.Count > 2 ? c.LocationQuery.Polygon : null;
            r.QuantityValues = error != 0 ? new List<QuantityValue>() : features.Select(f => new QuantityValue
            {
                featureId = f.Encoded,
                length = Geo.Length(f.Geom, clip),
                area = Geo.Area(f.Geom, clip),
                volume = 0
            }).ToList();
            r.ErrorCode = error;
        }
    }
}
