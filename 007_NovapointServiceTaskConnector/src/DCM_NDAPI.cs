/*
 * Turns method calls into service commands for the task connector: most methods fill one command,
 * pass it to Run and copy fields of its result into out or ref parameters. Run and Send share the
 * instance's version-check state, so the first call after connecting or after
 * VersionNumberCheckFlag may send a version query before the real command. Ids are translated on
 * the way in: TaskGuid decodes base64 task ids, ParentId accepts several parent forms, and TagOf
 * turns a category into the service's tag text. Out parameters are mostly read from the result
 * whatever the status, while ref parameters are mostly replaced only on success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Client;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.LocationalAttributes;
using Novapoint.Service.TaskConnector;

namespace Cyvovo.Novapoint.NDAPI
{
    /// <summary>
    /// The task connector's API over the command client: each call builds one service command,
    /// sends it through NovapointClient.Instance (connecting first) and hands back the result's
    /// error code, with its data in the out and ref parameters. A command that cannot be sent
    /// gives -1. Task ids are passed around base64 encoded (see EncodeBase64GUID); the commands
    /// carry them as Guids.
    /// </summary>
    public class DCM_NDAPI
    {
        /// <summary>
        /// Returned when the command never reached the service or no answer came back;
        /// CheckVersions returns it too when its own query fails.
        /// </summary>
        private const int NotSent = -1;

        /// <summary>
        /// Instance returns this shared object; the version-check flags live on it, so callers that
        /// use it share one check state.
        /// </summary>
        private static readonly DCM_NDAPI m_instance = new DCM_NDAPI();

        /// <summary>
        /// Set only by VersionNumberCheckFlag; when false, Run and ExecuteCommand skip the version
        /// comparison entirely.
        /// </summary>
        private bool m_checkVersions;

        /// <summary>
        /// Becomes true only after CheckVersions succeeds, and is cleared by VersionNumberCheckFlag
        /// and Disconnect, so a failed check is retried on the next call.
        /// </summary>
        private bool m_versionsChecked;

        public static DCM_NDAPI Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Task categories; the short names and the DCM_TASKCATEGORY_ names are aliases.
        /// </summary>
        public enum TaskCategories
        {
            /// <summary>
            /// Each short name has the same value as its DCM_TASKCATEGORY_ name, so TagOf and
            /// CategoryOf handle both spellings alike.
            /// </summary>
            UNKNOWN = 0,
            Unknown = UNKNOWN,
            DCM_TASKCATEGORY_COLLECTION = 1,
            Collection = DCM_TASKCATEGORY_COLLECTION,
            DCM_TASKCATEGORY_CLASSIFICATION = 2,
            Classification = DCM_TASKCATEGORY_CLASSIFICATION,
            DCM_TASKCATEGORY_CLASSIFICATIONSET = 3,
            ClassificationSet = DCM_TASKCATEGORY_CLASSIFICATIONSET,
            DCM_TASKCATEGORY_GENERALDESIGN = 4,
            GeneralDesign = DCM_TASKCATEGORY_GENERALDESIGN
        }

        #region codecs

        /// <summary>
        /// Task id as the service's callers pass it: the 16 bytes of the Guid in base64 (24 characters).
        /// </summary>
        public static string EncodeBase64GUID(string guidText)
        {
            // new Guid throws FormatException on text that is not a Guid. ToByteArray stores the
            // first three groups little-endian, so the base64 text does not spell out the hex
            // digits in order; 16 bytes always give 22 characters plus "==", the shape ParentId
            // looks for.
            return Convert.ToBase64String(new Guid(guidText).ToByteArray());
        }

        /// <summary>
        /// Inverse of EncodeBase64GUID: gives the Guid's hyphenated text.
        /// </summary>
        public static string DecodeBase64GUID(string base64Guid)
        {
            // FromBase64String throws FormatException on bad base64, and the Guid constructor
            // throws when the decoded bytes are not exactly 16.
            return new Guid(Convert.FromBase64String(base64Guid)).ToString();
        }

        /// <summary>
        /// Feature id as text: "typeId:id:version" in invariant decimal.
        /// </summary>
        public static string EncodeFeatureIdToString(int typeId, int id, short version)
        {
            // Invariant culture keeps the digits free of group separators; for example typeId 5,
            // id 42, version 3 gives "5:42:3".
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}", typeId, id, version);
        }

        /// <summary>
        /// Inverse of EncodeFeatureIdToString. Parts that are missing or not numbers leave their
        /// ref value unchanged.
        /// </summary>
        public static void DecodeFeatureId(string encoded, ref int typeId, ref int featureId, ref short version)
        {
            // A null string is treated as empty; splitting "" gives one empty part, which fails
            // TryParse, so nothing changes. For "5:x:3" typeId becomes 5 and version 3 while
            // featureId keeps its value; parts after the third are ignored.
            string[] parts = (encoded ?? string.Empty).Split(':');
            int value;
            short shortValue;
            if (parts.Length > 0 && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) typeId = value;
            if (parts.Length > 1 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) featureId = value;
            if (parts.Length > 2 && short.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out shortValue)) version = shortValue;
        }

        /// <summary>
        /// Null or empty gives Guid.Empty, which is sent as is. Malformed text throws while the
        /// command is being built, before Run, so the exception reaches the caller instead of
        /// becoming -1.
        /// </summary>
        private static Guid TaskGuid(string base64Guid)
        {
            return string.IsNullOrEmpty(base64Guid) ? Guid.Empty : new Guid(Convert.FromBase64String(base64Guid));
        }

        /// <summary>
        /// A parent is given as a base64 task id, a Guid text, a folder id or empty; the service
        /// takes the base64 form as its Guid text and the others as they are.
        /// </summary>
        private static string ParentId(string parent)
        {
            // Only a 24-character string ending in "==" is taken for a base64 Guid; a hyphenated
            // Guid (36 characters), a folder number or any other text passes through unchanged,
            // and null becomes empty.
            if (string.IsNullOrEmpty(parent) || parent.Length != 24 || !parent.EndsWith("==", StringComparison.Ordinal))
                return parent ?? string.Empty;
            try
            {
                // Example: a task id made by EncodeBase64GUID comes back as the Guid's hyphenated
                // text.
                return DecodeBase64GUID(parent);
            }
            catch (FormatException)
            {
                // A string that has the right shape but is not valid base64 is passed on as
                // written rather than failing the call.
                return parent;
            }
        }

        /// <summary>
        /// UNKNOWN and any value outside the enum give an empty tag, and that empty tag is what the
        /// command carries.
        /// </summary>
        private static string TagOf(TaskCategories category)
        {
            switch (category)
            {
                case TaskCategories.Collection: return "COLLECTION";
                case TaskCategories.Classification: return "CLASSIFICATION";
                case TaskCategories.ClassificationSet: return "CLASSIFICATIONSET";
                case TaskCategories.GeneralDesign: return "GENERALDESIGN";
                default: return string.Empty;
            }
        }

        private static TaskCategories CategoryOf(string tag)
        {
            // Tries the four known categories in turn and reuses TagOf, so the two mappings cannot
            // drift apart.
            foreach (TaskCategories category in new[] { TaskCategories.Collection, TaskCategories.Classification, TaskCategories.ClassificationSet, TaskCategories.GeneralDesign })
            {
                // The match ignores case, so "collection" and "COLLECTION" both give Collection; a
                // null tag matches nothing.
                if (string.Equals(TagOf(category), tag, StringComparison.OrdinalIgnoreCase)) return category;
            }
            // Any unmatched tag, including empty, gives UNKNOWN rather than an error.
            return TaskCategories.UNKNOWN;
        }

        #endregion

        #region connection

        /// <summary>
        /// Connects when needed and sends the command; false when the service could not be reached
        /// or no answer came back.
        /// </summary>
        private bool Send(ICommand command)
        {
            // Every command goes through the one shared client; Connect is called on each send,
            // not only on the first.
            NovapointClient client = NovapointClient.Instance;
            // The client does not report a lost answer, so the result is marked first: an answer
            // that arrived has overwritten the mark.
            command.Result.ErrorCode = int.MinValue;
            try
            {
                // When Connect reports false, the error code keeps its int.MinValue mark and the
                // method reports the command as not sent.
                if (!client.Connect()) return false;
                client.ProcessCommand(command);
            }
            catch (System.Exception)
            {
                return false;
            }
            // An answer counts as received only if it replaced the mark; a service that genuinely
            // answered int.MinValue would be taken as no answer.
            return command.Result.ErrorCode != int.MinValue;
        }

        /// <summary>
        /// Sends the command and returns its result's error code, or -1 when it was not sent. With
        /// the version check on, the first call of a connection compares the service's versions first.
        /// </summary>
        private int Run(NovapointCommandBase command)
        {
            // With checking on, every call repeats the check until one succeeds, because only
            // success sets m_versionsChecked.
            if (m_checkVersions && !m_versionsChecked)
            {
                int versionStatus = CheckVersions();
                // On a failed check the real command is never sent, yet most callers still read
                // fields of its untouched result into their out parameters.
                if (versionStatus != 0) return versionStatus;
            }
            // Send's false becomes NotSent; otherwise the service's own error code is returned,
            // whatever success value that command uses.
            return Send(command) ? command.Result.ErrorCode : NotSent;
        }

        /// <summary>
        /// -22 when the service's major version differs from the one the client expects
        /// (NovapointClient.ServerVersion), -23 when its minor version is older.
        /// </summary>
        private int CheckVersions()
        {
            // Sent through Send rather than Run, so the check does not call itself again.
            var command = new VersionNumberCommand();
            if (!Send(command)) return NotSent;
            var result = (VersionNumberCommandResult)command.Result;
            // A service-side error in the version query is passed back as that error code, not as
            // -22 or -23.
            if (result.ErrorCode != 0) return result.ErrorCode;
            Version expected = NovapointClient.Instance.ServerVersion;
            Version actual = result.MainApplicationVersion;
            // With an expected version of 5.2: an answer of 6.0 or a missing version gives -22,
            // 5.1 gives -23, and 5.2 or 5.7 passes. Only major and minor are compared.
            if (actual == null || actual.Major != expected.Major) return -22;
            if (actual.Minor < expected.Minor) return -23;
            // Marked only here, after both comparisons pass, so later calls on this connection
            // skip the check.
            m_versionsChecked = true;
            return 0;
        }

        /// <summary>
        /// Sends any command and gives its result, or null when it could not be sent.
        /// </summary>
        public ICommandResult ExecuteCommand(ICommand command)
        {
            // Any failed check, whatever its code, gives null, so the caller cannot tell a version
            // mismatch from an unsent command.
            if (m_checkVersions && !m_versionsChecked && CheckVersions() != 0) return null;
            return Send(command) ? command.Result : null;
        }

        /// <summary>
        /// Switching checking on or off also forgets any earlier successful check, so the next call
        /// compares versions again if checking is on.
        /// </summary>
        public void VersionNumberCheckFlag(bool checkVersions)
        {
            m_checkVersions = checkVersions;
            m_versionsChecked = false;
        }

        public void Disconnect()
        {
            // Clearing the mark after disconnecting makes the next connection check the versions
            // again.
            NovapointClient.Instance.Disconnect();
            m_versionsChecked = false;
        }

        #endregion

        #region temporary model and features

        public int OpenTempQuadri(out string tempDb)
        {
            // The temporary model id is read from the result even when the status reports failure.
            var command = new OpenTempQuadriCommand();
            int status = Run(command);
            tempDb = ((OpenTempQuadriCommandResult)command.Result).GUID;
            return status;
        }

        public int CloseTempQuadri(string tempDb)
        {
            return Run(new CloseTempQuadriCommand { GUID = tempDb });
        }

        public int MarkTaskAsUpdated(string taskId)
        {
            // An empty task id becomes Guid.Empty and is sent without a local check.
            return Run(new MarkTaskAsUpdateCommand { TaskGUID = TaskGuid(taskId) });
        }

        public int SetFeature(Guid task, string tempDb, ref List<KeyValuePair<string, string>> attributes, Service.Geometry.Geometry geometry)
        {
            // Passes an empty external id, so the stored attributes are looked up under ""
            // afterwards.
            return SetFeature(task, tempDb, ref attributes, geometry, string.Empty);
        }

        /// <summary>
        /// Stores one feature in the temporary model; the attributes come back as the service
        /// stored them when it reports them for the external id.
        /// </summary>
        public int SetFeature(Guid task, string tempDb, ref List<KeyValuePair<string, string>> attributes, Service.Geometry.Geometry geometry, string externalId)
        {
            // new Guid(tempDb) throws on text that is not a Guid, before anything is sent. The
            // caller's attribute list itself is placed in the command.
            var command = new FeatureCommand
            {
                Mode = FeatureCommand.MODE_CREATE,
                TaskGuid = task,
                TempDbGuid = new Guid(tempDb),
                Attributes = attributes,
                SpatialAttribute = geometry,
                RealWorlObjId = externalId
            };
            int status = Run(command);
            var result = (FeatureCommandResult)command.Result;
            List<KeyValuePair<string, string>> stored;
            // The caller's list is replaced only on status 0 and only when the result has an entry
            // for this external id; a null id is looked up as "". Otherwise the ref parameter
            // keeps the list that was sent.
            if (status == 0 && result.FeatureAttributes != null && result.FeatureAttributes.TryGetValue(externalId ?? string.Empty, out stored))
                attributes = stored;
            return status;
        }

        public int DeleteTaskResultFeaturesByExternalId(Guid task, List<string> externalIds)
        {
            // Deletion picks features by the external ids given with SetFeature; no temporary
            // model is involved.
            return Run(new FeatureCommand { Mode = FeatureCommand.MODEL_DELETE_FEATURE_BY_EXTERNALIDS, TaskGuid = task, RealWorldObjIds2Del = externalIds });
        }

        /// <summary>
        /// Opens the conversion rule editor of the task for the temporary model; convert also runs
        /// the conversion when the editor closes.
        /// </summary>
        public int ShowConversionRuleEditor(Guid task, string tempDb, bool convert, bool createNewIfDeleted)
        {
            // convert picks between the two editor modes, then the create-new flag is ORed into
            // whichever was chosen.
            uint mode = convert ? FeatureCommand.MODE_EDIT_CONVERSION_FILE_AND_CONVERT : FeatureCommand.MODE_EDIT_CONVERSION_FILE;
            if (createNewIfDeleted) mode |= FeatureCommand.MODE_FLAG_CREATENEW_IF_DELETED;
            // new Guid(tempDb) throws on text that is not a Guid, before anything is sent.
            return Run(new FeatureCommand { Mode = mode, TaskGuid = task, TempDbGuid = new Guid(tempDb) });
        }

        public int ImportFile(Guid task, string fileName, string format, string version)
        {
            return Run(new ImportFromFileCommand { TaskGuid = task, FileName = fileName, Format = format, FormatVersion = version });
        }

        public int SetLocationalAttributes(List<Tuple<FeatureId, List<LocationalAttributeBase>>> locationalAttributes)
        {
            return Run(new SetLocationalAttributesCommand { LocationalAttributes = locationalAttributes });
        }

        public int GetLocationalAttributes(List<FeatureId> featureIds, ref List<Tuple<FeatureId, List<LocationalAttributeBase>>> locationalAttributes)
        {
            var command = new GetLocationalAttributesCommand { FeatureIds = featureIds };
            int status = Run(command);
            // Success here is compared against NDAPI_OK; on any other status the ref list keeps
            // its earlier value.
            if (status == NDAPIConstants.NDAPI_OK)
                locationalAttributes = ((GetLocationalAttributesCommandResult)command.Result).LocationalAttributes;
            return status;
        }

        #endregion

        #region tasks

        public int DeleteTask(string taskId, int mode, bool erasing)
        {
            // The int mode is cast to DeleteMode without checking, so any number is sent as given.
            return Run(new DeleteTaskCommand { TaskGUID = TaskGuid(taskId), Mode = (DeleteTaskCommand.DeleteMode)mode, Erasing = erasing });
        }

        public int GetTasks(TaskCategories category, string externalSystemTag, out TaskType taskType, bool onlyReserved)
        {
            // Uses the general design command in its get mode, filtered by the external system tag
            // and by reservation.
            var command = new GeneralDesignTaskCommand
            {
                Mode = GeneralDesignTaskCommand.CommandMode.MODE_GET_TASK,
                ExternalSystemTag = externalSystemTag,
                OnlyReserved = onlyReserved
            };
            int status = Run(command);
            // taskType is read from the result whatever the status.
            taskType = ((GeneralDesignTaskCommandResult)command.Result).ResultTaskType;
            return status;
        }

        public int GetTasks(TaskCategories category, out TaskType taskType, bool onlyReserved)
        {
            // An UNKNOWN category sends an empty tool type, since TagOf gives "" for it.
            var command = new GetTaskTypesCommand { ToolType = TagOf(category), OnlyReserved = onlyReserved };
            int status = Run(command);
            taskType = ((GetTaskTypesCommandResult)command.Result).ResultTaskType;
            return status;
        }

        public int GetTaskFromId(string taskId, out TaskType taskType)
        {
            // The short overload asks for the task alone, without its children.
            return GetTaskFromId(taskId, out taskType, false);
        }

        public int GetTaskFromId(string taskId, out TaskType taskType, bool getChildren)
        {
            var command = new GetTaskTypesFromIdCommand { TaskGUID = TaskGuid(taskId), GetChildren = getChildren };
            int status = Run(command);
            taskType = ((GetTaskTypesFromIdCommandResult)command.Result).ResultTaskType;
            return status;
        }

        public int GetTasksWithObjectIdAsResult(int objectId, ref List<TaskType> tasks, TaskCategories category)
        {
            var command = new GetTasksWithObjectIdAsResultCommand { ObjectId = objectId, TAG = TagOf(category) };
            int status = Run(command);
            // The ref list is replaced only on status 0; on failure the caller's list stays as it
            // was.
            if (status == 0) tasks = ((GetTasksWithObjectIdAsResultCommandResult)command.Result).TasksFound;
            return status;
        }

        public int GetTaskWithObjectIdAsResult(int objectId, ref TaskType task, TaskCategories category)
        {
            var command = new GetTaskWithObjectIdAsResultCommand { ObjectId = objectId, TAG = TagOf(category) };
            int status = Run(command);
            // The ref task is replaced only on status 0.
            if (status == 0) task = ((GetTaskWithObjectIdAsResultCommandResult)command.Result).TaskTypeFound;
            return status;
        }

        public int GetTasksByNetElementId(int netElementId, ref List<TaskType> tasks, TaskCategories category)
        {
            var command = new GetTasksByNetElementIdCommand { NetElementId = netElementId, TAG = TagOf(category) };
            int status = Run(command);
            // The ref list is replaced only on status 0.
            if (status == 0) tasks = ((GetTasksByNetElementIdCommandResult)command.Result).TasksFound;
            return status;
        }

        public int CreateGeneralDesignTask(string name, string template, out TaskType taskType, string parent)
        {
            var command = new GeneralDesignTaskCommand
            {
                Mode = GeneralDesignTaskCommand.CommandMode.MODE_CREATE_TASK,
                TaskName = name,
                TemplateName = template,
                TaskDefinitionParent = ParentId(parent)
            };
            int status = Run(command);
            taskType = ((GeneralDesignTaskCommandResult)command.Result).ResultTaskType;
            return status;
        }

        public int CreateTask(TaskCategories category, string name, out string taskId, string parent)
        {
            // The short overload creates a plain, non-composite task.
            return CreateTask(category, name, out taskId, parent, false);
        }

        public int CreateTask(TaskCategories category, string name, out string taskId, string parent, bool composite)
        {
            var command = new CreateTaskDefinitionCommand
            {
                TAG = TagOf(category),
                TaskDefinitionName = name,
                TaskDefinitionParent = ParentId(parent),
                CreateCompositeTask = composite
            };
            int status = Run(command);
            // The returned id is the result's Guid in base64, built whatever the status, so a
            // failed call still yields an id string.
            taskId = EncodeBase64GUID(((CreateTaskDefinitionCommandResult)command.Result).TaskGUID.ToString());
            return status;
        }

        public int CreateTaskFolder(string name, out int folderId, int parentId)
        {
            var command = new CreateTaskFolderCommand { TaskFolderName = name, TaskFolderParent = parentId };
            int status = Run(command);
            // The folder id is read from the result whatever the status.
            folderId = ((CreateTaskFolderCommandResult)command.Result).TaskFolderId;
            return status;
        }

        public int GetTaskFolderNameFromId(int folderId, out string name)
        {
            var command = new GetTaskFolderNameFromIdCommand { TaskFolderId = folderId };
            int status = Run(command);
            name = ((GetTaskFolderNameFromIdCommandResult)command.Result).TaskFolderName;
            return status;
        }

        public int RegisterTaskTemplate(TaskCategories category, string config, string templateFolder, string templateSourceFolder)
        {
            return Run(new RegisterTaskTemplateCommand { TaskTypeTag = TagOf(category), Config = config, TemplateFolderName = templateFolder, TemplateSourceFolder = templateSourceFolder });
        }

        public int UnregisterTaskTemplate(TaskCategories category, string config, string templateFolder)
        {
            return Run(new UnregisterTaskTemplateCommand { TaskTypeTag = TagOf(category), Config = config, TemplateFolderName = templateFolder });
        }

        public int IsTaskTemplateRegistered(TaskCategories category, string config, string templateFolder, out bool registered)
        {
            var command = new IsTaskTemplateRegisteredCommand { TaskTypeTag = TagOf(category), Config = config, TemplateFolderName = templateFolder };
            int status = Run(command);
            // registered is read from the result whatever the status.
            registered = ((IsTaskTemplateRegisteredCommandResult)command.Result).IsRegistered;
            return status;
        }

        /// <summary>
        /// Name and category (a boxed TaskCategories, from the task's tag) of a task.
        /// </summary>
        public int GetTaskNameByID(string taskId, ref string name, ref Enum category)
        {
            var command = new GetTaskDefinitionNameByIdCommand { TaskGUID = TaskGuid(taskId) };
            int status = Run(command);
            var result = (GetTaskDefinitionNameByIdCommandResult)command.Result;
            // Both ref values change only on status 0; an unknown tag gives UNKNOWN rather than a
            // failure.
            if (status == 0)
            {
                name = result.TaskDefinitionName;
                category = CategoryOf(result.TAG);
            }
            return status;
        }

        public int TaskDefinitionProperties(int mode, string taskId, ref List<KeyValuePair<string, string>> properties, int updateMode)
        {
            var command = new TaskDefinitionPropertiesCommand { Mode = mode, TaskGUID = TaskGuid(taskId), Properties = properties, UpdateMode = updateMode };
            int status = Run(command);
            var result = (TaskDefinitionPropertiesCommandResult)command.Result;
            // The caller's list goes out as input; it is replaced only on status 0 and when the
            // service sent a list back.
            if (status == 0 && result.Properties != null) properties = result.Properties;
            return status;
        }

        /// <summary>
        /// The documents of the task's execution: names with their contents in base64.
        /// </summary>
        public int GetTaskDocuments(string taskId, ref List<KeyValuePair<string, string>> documents)
        {
            // Mode 0 with an empty property list asks for the documents; the mode has no named
            // constant here.
            var command = new TaskExecutionPropertiesCommand { Mode = 0, TaskGUID = TaskGuid(taskId), Properties = new List<KeyValuePair<string, string>>() };
            int status = Run(command);
            // On success a missing list becomes empty, so the caller gets a list; on failure the
            // ref list keeps its value.
            if (status == 0) documents = ((TaskExecutionPropertiesCommandResult)command.Result).Properties ?? new List<KeyValuePair<string, string>>();
            return status;
        }

        public int GetTaskAttachments(string taskId, string listName, long pathAndExtensionFlag, out List<string> files)
        {
            var command = new GetTaskAttachmentsCommand { TaskGuid = TaskGuid(taskId), AttachmentListName = listName, PathAndExtensionFlag = pathAndExtensionFlag };
            int status = Run(command);
            // The file list is read from the result whatever the status.
            files = ((GetTaskAttachmentsCommandResult)command.Result).FullFileNames;
            return status;
        }

        public int SetTaskAttachments(string taskId, string listName, List<string> files)
        {
            return Run(new SetTaskAttachmentsCommand { TaskGuid = TaskGuid(taskId), AttachmentListName = listName, FullFileNames = files });
        }

        public int GetTaskAttachmentFromNamedProperty(string taskId, string name, long pathAndExtensionFlag, out string file)
        {
            var command = new GetTaskAttachmentCommand { TaskGUID = TaskGuid(taskId), AttachmentName = name, PathAndExtensionFlag = pathAndExtensionFlag };
            int status = Run(command);
            file = ((GetTaskAttachmentCommandResult)command.Result).AttachmentFile;
            return status;
        }

        public int SetTaskAttachment(string taskId, string name, string file)
        {
            return Run(new SetTaskAttachmentCommand { TaskGuid = TaskGuid(taskId), AttachmentName = name, AttachmentFile = file });
        }

        public int GetTaskQueryObjectIDs(string taskId, string queryName, out List<string> objectIds)
        {
            var command = new GetQueryObjectIdsCommand { TaskGUID = TaskGuid(taskId), QueryName = queryName };
            int status = Run(command);
            objectIds = ((GetQueryObjectIdsCommandResult)command.Result).ObjectIdList;
            return status;
        }

        public int SetTaskQueryObjectIDs(string taskId, string queryName, List<string> objectIds)
        {
            // Sets object ids only; an empty task id list is sent alongside.
            return Run(new SetQueryObjectIdsCommand { TaskGUID = TaskGuid(taskId), QueryName = queryName, ObjectIdList = objectIds, TaskIdList = new List<string>() });
        }

        /// <summary>
        /// The tasks a query selects, as base64 task ids.
        /// </summary>
        public int GetTaskQueryTaskIDs(string taskId, string queryName, out List<string> taskIds)
        {
            // Same command as GetTaskQueryObjectIDs, but reads the result's task id list instead.
            var command = new GetQueryObjectIdsCommand { TaskGUID = TaskGuid(taskId), QueryName = queryName };
            int status = Run(command);
            taskIds = new List<string>();
            // Each Guid text is re-encoded to base64; a missing list gives an empty one, and text
            // that is not a Guid throws FormatException.
            foreach (string id in ((GetQueryObjectIdsCommandResult)command.Result).TaskIdList ?? new List<string>())
                taskIds.Add(EncodeBase64GUID(id));
            return status;
        }

        public int CreateTextureTask(Guid parent, string name, List<string> textureFiles, out Guid taskGuid, out Dictionary<string, string> textureUris)
        {
            var command = new TextureTaskCommand { Mode = TextureTaskCommand.MODE_CREATE, TaskGuid = parent, TaskName = name };
            // AddRange throws on a null textureFiles list, before anything is sent.
            command.TextureFiles.AddRange(textureFiles);
            int status = Run(command);
            var result = (TextureTaskCommandResult)command.Result;
            taskGuid = result.TaskGuid;
            // Both out values are read from the result whatever the status.
            textureUris = result.TextureUrls;
            return status;
        }

        public int FindTextureTask(Guid parent, out TaskType taskType)
        {
            var command = new TextureTaskCommand { Mode = TextureTaskCommand.MODE_FIND_TASK, TaskGuid = parent };
            int status = Run(command);
            taskType = ((TextureTaskCommandResult)command.Result).ResultTaskType;
            return status;
        }

        public int GetTextureUris(Guid task, List<string> textureFiles, out Dictionary<string, string> textureUris)
        {
            return RunTexture(TextureTaskCommand.MODE_GET_TASK_INFOR, task, textureFiles, out textureUris);
        }

        public int UpdateTextureFiles(Guid task, List<string> textureFiles, out Dictionary<string, string> textureUris)
        {
            return RunTexture(TextureTaskCommand.MODE_UPDATE, task, textureFiles, out textureUris);
        }

        /// <summary>
        /// Shared by the info and update modes, which differ only in the mode value sent.
        /// </summary>
        private int RunTexture(uint mode, Guid task, List<string> textureFiles, out Dictionary<string, string> textureUris)
        {
            var command = new TextureTaskCommand { Mode = mode, TaskGuid = task };
            command.TextureFiles.AddRange(textureFiles);
            int status = Run(command);
            textureUris = ((TextureTaskCommandResult)command.Result).TextureUrls;
            return status;
        }

        #endregion

        #region alignments

        public int CreateNonReferencedAlignment(string ownerTaskId, string name, List<KeyValuePair<string, string>> attributes,
                                                List<HorizontalAlignmentElement> horizontal, List<VerticalAlignmentElement> vertical,
                                                out string taskName, out string taskId, int updateMode, string parent)
        {
            var command = new CreateNonReferencedAlignmentCommand
            {
                TaskGUID = TaskGuid(ownerTaskId),
                TaskName = name,
                Attributes = attributes ?? new List<KeyValuePair<string, string>>(),
                Horizontal = horizontal,
                Vertical = vertical,
                VerticalPI = new List<VerticalAlignmentPIElement>(),
                UseVerticalPI = false,
                UpdateMode = updateMode,
                TaskDefinitionParent = ParentId(parent)
            };
            int status = Run(command);
            var result = (CreateNonReferencedAlignmentCommandResult)command.Result;
            // taskName echoes the name passed in, not a name from the service.
            taskName = name;
            // The new task's Guid is returned base64 encoded, built whatever the status.
            taskId = EncodeBase64GUID(result.AlignmentTaskGUID.ToString());
            return status;
        }

        /// <summary>
        /// Exactly one of vertical and verticalPI is used: the PI list when vertical is null.
        /// </summary>
        public int CreateReferencedAlignment(string name, List<HorizontalAlignmentElement> horizontal, List<VerticalAlignmentElement> vertical,
                                             List<VerticalAlignmentPIElement> verticalPI, out string taskName, out string taskId,
                                             int alignmentType, int updateMode, string parent)
        {
            var command = new CreateReferencedAlignmentCommand
            {
                TaskName = name,
                Horizontal = horizontal,
                Vertical = vertical ?? new List<VerticalAlignmentElement>(),
                VerticalPI = verticalPI ?? new List<VerticalAlignmentPIElement>(),
                UseVerticalPI = vertical == null,
                AlignmentType = alignmentType,
                UpdateMode = updateMode,
                TaskDefinitionParent = ParentId(parent)
            };
            int status = Run(command);
            var result = (CreateReferencedAlignmentCommandResult)command.Result;
            taskName = name;
            taskId = EncodeBase64GUID(result.AlignmentTaskGUID.ToString());
            return status;
        }

        public int UpdateReferencedAlignment(string taskId, string name, List<HorizontalAlignmentElement> horizontal, List<VerticalAlignmentElement> vertical, int alignmentType, int updateMode)
        {
            // Passing a null vertical list to this overload still switches the command to PI mode,
            // since the mode is chosen from vertical being null.
            return UpdateReferencedAlignment(taskId, name, horizontal, vertical, null, alignmentType, updateMode);
        }

        public int UpdateReferencedAlignment(string taskId, string name, List<HorizontalAlignmentElement> horizontal, List<VerticalAlignmentPIElement> verticalPI, int alignmentType, int updateMode)
        {
            // Always PI mode, because vertical is passed as null.
            return UpdateReferencedAlignment(taskId, name, horizontal, null, verticalPI, alignmentType, updateMode);
        }

        private int UpdateReferencedAlignment(string taskId, string name, List<HorizontalAlignmentElement> horizontal, List<VerticalAlignmentElement> vertical,
                                              List<VerticalAlignmentPIElement> verticalPI, int alignmentType, int updateMode)
        {
            return Run(new UpdateReferencedAlignmentCommand
            {
                AlignmentTaskGUID = TaskGuid(taskId),
                TaskName = name,
                Horizontal = horizontal,
                Vertical = vertical ?? new List<VerticalAlignmentElement>(),
                VerticalPI = verticalPI ?? new List<VerticalAlignmentPIElement>(),
                UseVerticalPI = vertical == null,
                AlignmentType = alignmentType,
                UpdateMode = updateMode
            });
        }

        /// <summary>
        /// Returns 0 when the service answers with its success value 1.
        /// </summary>
        public int GetAlignmentCompleteInfo(string taskId, out string name, out string objectId, out int refLinkId, out List<HorizontalAlignmentElement> horizontal,
                                            out List<VerticalAlignmentElement> vertical, out List<VerticalAlignmentPIElement> verticalPI, out int alignmentType)
        {
            var command = new GetAlignmentCompleteInfoCommand { TaskGUID = TaskGuid(taskId) };
            int status = Run(command);
            var result = (GetAlignmentCompleteInfoCommandResult)command.Result;
            name = result.Name;
            objectId = result.ObjectId;
            refLinkId = result.RefLinkId;
            horizontal = result.Horizontal;
            vertical = result.Vertical;
            verticalPI = result.VerticalPI;
            alignmentType = result.AlignmentType;
            // This command reports success as 1, which is mapped to 0; all other codes, including
            // 0 and -1, are returned unchanged.
            return status == 1 ? 0 : status;
        }

        public int GetAlignmentPolyline(string taskId, Alignment.CalcOption option, double optionValue, GetAlignmentPolylineCommand.GeomertryResultType resultType, out List<KeyValuePair<double, Service.Point>> polyline)
        {
            var command = new GetAlignmentPolylineCommand
            {
                TaskGUID = TaskGuid(taskId),
                Option = (GetAlignmentPolylineCommand.CalcOption)option,
                OptionValue = optionValue,
                ResultType = resultType
            };
            int status = Run(command);
            // The polyline pairs each station with its point and is read from the result whatever
            // the status.
            polyline = ((GetAlignmentPolylineCommandResult)command.Result).Polyline;
            return status;
        }

        public int GetReflinkFromAlignment(string taskId, out int reflinkId)
        {
            var command = new GetReflinkFromAlignmentCommand { TaskGUID = TaskGuid(taskId) };
            int status = Run(command);
            reflinkId = (int)((GetReflinkFromAlignmentCommandResult)command.Result).ReflinkId;
            return status;
        }

        public int ComputeStationNumbers(Guid alignmentTask, AlignmentGeometryDescription alignmentGeometry, double tolerance, NDAPI_LineString lineString, out List<KeyValuePair<double, Service.Point>> pointsOnAlignment)
        {
            var command = new GetStationNumberCommand { AlignmentTaskGuid = alignmentTask, AlignmentGeometry = alignmentGeometry, Tolerance = tolerance, LineString = lineString };
            int status = Run(command);
            // Each station comes paired with its point on the alignment; read whatever the status.
            pointsOnAlignment = ((GetStationNumberCommandResult)command.Result).PointsOnAlignment;
            return status;
        }

        /// <summary>
        /// The parabola through start and end whose tangents there meet in pi: its focal length,
        /// and whether it is convex (a crest: pi above the chord). -5 when the points are on one line.
        /// </summary>
        public int GetParabolaParameters(Service.Point start, Service.Point pi, Service.Point end, ref double focalLength, ref bool convex)
        {
            double vertexRadius;
            // Nothing is sent to the service; the result is computed locally from the three
            // points.
            if (!ParabolaVertexRadius(start, pi, end, out vertexRadius)) return -5;
            // For a parabola the vertex radius of curvature is twice the focal length, so halving
            // it gives the focal length.
            focalLength = vertexRadius / 2.0;
            // Heights are Z when the points differ in Z, otherwise Y (a profile drawn in the plane).
            bool useZ = start.Z != pi.Z || pi.Z != end.Z;
            // chordStart and chordEnd are the heights at the ends of the chord from start to end,
            // and piHeight is the height of the tangent point.
            double chordStart = useZ ? start.Z : start.Y, chordEnd = useZ ? end.Z : end.Y, piHeight = useZ ? pi.Z : pi.Y;
            // X is taken as the station axis: t is pi's fraction of the way from start to end, for
            // example 0, 50 and 100 give t 0.5.
            double t = (pi.X - start.X) / (end.X - start.X);
            // Example: start height 10, end height 20 and t 0.5 give a chord height of 15; a pi
            // height of 18 is above it, so the curve is convex.
            convex = piHeight > chordStart + t * (chordEnd - chordStart);
            return 0;
        }

        /// <summary>
        /// Radius of curvature at the vertex of the same parabola (twice its focal length).
        /// </summary>
        public int GetRadiusOfParabola(Service.Point start, Service.Point pi, Service.Point end, ref double radius)
        {
            double vertexRadius;
            // Like GetParabolaParameters, computed locally with no service call; radius is left
            // unchanged on -5.
            if (!ParabolaVertexRadius(start, pi, end, out vertexRadius)) return -5;
            radius = vertexRadius;
            return 0;
        }

        /// <summary>
        /// For the quadratic Bezier start, pi, end: with c = (pi - start) x (end - pi) and
        /// d = start - 2 pi + end, the vertex radius is 2 |c|^2 / |d|^3.
        /// </summary>
        private static bool ParabolaVertexRadius(Service.Point start, Service.Point pi, Service.Point end, out double radius)
        {
            // a and b are the two tangent legs, start to pi and pi to end.
            double ax = pi.X - start.X, ay = pi.Y - start.Y, az = pi.Z - start.Z;
            double bx = end.X - pi.X, by = end.Y - pi.Y, bz = end.Z - pi.Z;
            // c = a x b, the cross product of the two legs; it is zero when the three points lie
            // on one line.
            double cx = ay * bz - az * by, cy = az * bx - ax * bz, cz = ax * by - ay * bx;
            double c2 = cx * cx + cy * cy + cz * cz;
            // d is the length of b - a, which equals start - 2 pi + end, the second difference of
            // the Bezier.
            double d = Math.Sqrt((bx - ax) * (bx - ax) + (by - ay) * (by - ay) + (bz - az) * (bz - az));
            radius = 0.0;
            // A zero cross product (|c| under 1e-12) or a zero second difference means straight
            // legs, so no finite radius exists.
            if (c2 < 1e-24 || d < 1e-12) return false;
            // Example: start (0,0,0), pi (50,0,1), end (100,0,0) give c = (0,100,0), c2 = 10000
            // and d = 2, so radius = 2 x 10000 / 8 = 2500.
            radius = 2.0 * c2 / (d * d * d);
            return true;
        }

        #endregion

        #region heights, sections and geometry

        public int ComputeElevation(Guid task, Task.HeightMode mode, Service.Point point, out List<HeightInfo> heights)
        {
            // A single query opens the task's surfaces and closes them again.
            return ComputeElevation(task, mode, point, GetHeightCommand.OpenMode.OpenAndClose, out heights);
        }

        private int ComputeElevation(Guid task, Task.HeightMode mode, Service.Point point, GetHeightCommand.OpenMode openMode, out List<HeightInfo> heights)
        {
            // The height mode is cast to LevelMode by its numeric value.
            var command = new GetHeightCommand { TaskGUID = task, Pos = point, LevelModeValue = (GetHeightCommand.LevelMode)mode, OpenModeValue = openMode };
            int status = Run(command);
            heights = ((GetHeightCommandResult)command.Result).Heights;
            return status;
        }

        /// <summary>
        /// One height query per point: the task's surfaces are opened with the first and closed with
        /// the last, or after the first that fails. Returns 0 when every point succeeded, else the
        /// first failing code.
        /// </summary>
        public int ComputeElevations(Guid task, Task.HeightMode mode, List<Service.Point> points, out List<KeyValuePair<Service.Point, List<HeightInfo>>> heights)
        {
            heights = new List<KeyValuePair<Service.Point, List<HeightInfo>>>();
            for (int i = 0; i < points.Count; i++)
            {
                // For three points the modes run Open, NoAction, Close; for two, Open then Close;
                // a lone point gets OpenAndClose.
                GetHeightCommand.OpenMode openMode = points.Count == 1 ? GetHeightCommand.OpenMode.OpenAndClose
                    : i == 0 ? GetHeightCommand.OpenMode.Open
                    : i == points.Count - 1 ? GetHeightCommand.OpenMode.Close : GetHeightCommand.OpenMode.NoAction;
                List<HeightInfo> pointHeights;
                int status = ComputeElevation(task, mode, points[i], openMode, out pointHeights);
                // Success for a height query is 1, not 0, and the loop maps it to 0 only at the
                // end.
                if (status != 1)
                {
                    // A failure before the last point sends one extra Close query so the surfaces
                    // opened by the first query do not stay open; its status is ignored.
                    if (i < points.Count - 1) ComputeElevation(task, mode, points[i], GetHeightCommand.OpenMode.Close, out pointHeights);
                    // heights keeps the pairs for the points that succeeded before the failure.
                    return status;
                }
                heights.Add(new KeyValuePair<Service.Point, List<HeightInfo>>(points[i], pointHeights));
            }
            return 0;
        }

        public int TesselateExtrusion(NDAPI_ExtrusionSolid extrusion, double chordHeight, bool fillEnds, out TriangleSet triangles)
        {
            var command = new TessellateExtrusionCommand { Extrusion = extrusion, ChordHeight = chordHeight, FillEnds = fillEnds };
            int status = Run(command);
            // The triangles are read from the result whatever the status.
            triangles = ((TessellateExtrusionCommandResult)command.Result).Triangles;
            return status;
        }

        public int TriangulateBoundedSurface(NDAPI_BoundedSurface surface, out TriangleSet triangles)
        {
            var command = new TriangulateBoundedSurfaceCommand { Surface = surface };
            int status = Run(command);
            triangles = ((TriangulateBoundedSurfaceCommandResult)command.Result).Triangles;
            return status;
        }

        #endregion

        #region queries, result features and quantities

        public int GetTaskSurfaces(string taskId, string queryName, Task.ClippingMode mode, ref List<GetTaskSurfacesCommandResult.FeatureInfo> features)
        {
            var command = new GetTaskSurfacesCommand { TaskGUID = TaskGuid(taskId), QueryName = queryName, Mode = (GetTaskSurfacesCommand.ClippingMode)mode };
            int status = Run(command);
            // This command signals success with 1; features are replaced only then.
            if (status == 1) features = ((GetTaskSurfacesCommandResult)command.Result).FeatureInfoList;
            return status;
        }

        public int GetLocationQuery(Guid task, string queryName, ref LocationQuery locationQuery)
        {
            var command = new LocationQueryCommand { CommandMode = LocationQueryCommand.Mode.MODE_GET, TaskGuid = task, QueryName = queryName };
            int status = Run(command);
            // The ref query is replaced only on status 0.
            if (status == 0) locationQuery = ((LocationQueryCommandResult)command.Result).LocationQuery;
            return status;
        }

        public int SetLocationQuery(Guid task, string queryName, LocationQuery locationQuery)
        {
            return Run(new LocationQueryCommand { CommandMode = LocationQueryCommand.Mode.MODE_UPDATE, TaskGuid = task, QueryName = queryName, LocationQuery = locationQuery });
        }

        public int GetClippedFeaturesFromTaskQuery(Guid task, string queryName, LocationQuery clippingRegions, ref List<GetFeatureCommandResult.FeatureInfo> features)
        {
            var command = new GetClippedFeaturesFromTaskQueryCommand { TaskGuid = task, QueryName = queryName, ClippingRegions = clippingRegions };
            int status = Run(command);
            // The ref list is replaced only on status 0.
            if (status == 0) features = ((GetClippedFeaturesFromTaskQueryCommandResult)command.Result).FeatureInfoList;
            return status;
        }

        public int GetTaskResultFeatureIdsAndGeometryTypes(Guid task, out List<KeyValuePair<string, List<int>>> featureIds, string queryName)
        {
            var command = new GetTaskResultFeatureIdsCommand { TaskGUID = task, QueryName = queryName };
            int status = Run(command);
            // Each entry pairs a key with a list of ints, read from the result whatever the
            // status.
            featureIds = ((GetTaskResultFeatureIdsCommandResult)command.Result).FeatureIds;
            return status;
        }

        public int GetFeaturesContent(Guid task, string queryName, bool useConversion, bool ignoreAttributes, bool ignoreGeometry, ref List<GetFeatureCommandResult.FeatureInfo> features)
        {
            var command = new GetFeaturesContentCommand { TaskGuid = task, QueryName = queryName, UseConversionFile = useConversion, IgnoreAttributes = ignoreAttributes, IgnoreGeometry = ignoreGeometry };
            int status = Run(command);
            // The ref list is replaced only when the status equals NDAPI_OK.
            if (status == NDAPIConstants.NDAPI_OK) features = ((GetFeaturesContentCommandResult)command.Result).FeatureInfoList;
            return status;
        }

        public int GetTaskQuantities(string taskId, string queryName, out List<QuantityValue> quantities)
        {
            return RunQuantities(new GetQuantitiesCommand { TaskGUID = TaskGuid(taskId), QueryName = queryName }, out quantities);
        }

        public int GetClippedQuatitiesFromTaskQuery(string taskId, string queryName, LocationQuery location, out List<QuantityValue> quantities)
        {
            // Giving a location query together with DoClipGeometries clips the geometries to that
            // location before the quantities are taken.
            return RunQuantities(new GetQuantitiesCommand { TaskGUID = TaskGuid(taskId), QueryName = queryName, LocationQuery = location, DoClipGeometries = true }, out quantities);
        }

        /// <summary>
        /// Quantities of features given by their encoded ids (EncodeFeatureIdToString).
        /// </summary>
        public int GetQuantities(List<string> featureIds, out List<QuantityValue> quantities)
        {
            // No task or query is set; the features are picked only by their ids.
            return RunQuantities(new GetQuantitiesCommand { ObjectIds = featureIds }, out quantities);
        }

        public int GetQuantities(List<string> featureIds, LocationQuery location, out List<QuantityValue> quantities)
        {
            return RunQuantities(new GetQuantitiesCommand { ObjectIds = featureIds, LocationQuery = location, DoClipGeometries = true }, out quantities);
        }

        private int RunQuantities(GetQuantitiesCommand command, out List<QuantityValue> quantities)
        {
            int status = Run(command);
            // A missing list becomes empty, so callers always get a list, even after a failed
            // send.
            quantities = ((GetQuantitiesCommandResult)command.Result).QuantityValues ?? new List<QuantityValue>();
            return status;
        }

        #endregion

        #region model, versions and batches

        public int GetModelInfo(out ModelInfo modelInfo)
        {
            var command = new GetModelInformationCommand();
            int status = Run(command);
            // The model info is read from the result whatever the status.
            modelInfo = ((GetModelInformationCommandResult)command.Result).Info;
            return status;
        }

        public int VersionNumber(out Version mainApplicationVersion, out Version taskConnectorVersion)
        {
            var command = new VersionNumberCommand();
            // This goes through Run, so with checking on the first call also sends the version
            // query from CheckVersions before its own.
            int status = Run(command);
            var result = (VersionNumberCommandResult)command.Result;
            mainApplicationVersion = result.MainApplicationVersion;
            taskConnectorVersion = result.TaskConnectorVersion;
            return status;
        }

        public int VersionNumberQuadriDll(out Version quadriDllVersion, out Version taskConnectorVersion)
        {
            var command = new VersionNumberQuadriDllCommand();
            int status = Run(command);
            var result = (VersionNumberQuadriDllCommandResult)command.Result;
            quadriDllVersion = result.QuadriDllVersion;
            taskConnectorVersion = result.TaskConnectorVersion;
            return status;
        }

        public int BeginBatchUpdate()
        {
            // Begin and End are separate commands; no open batch is recorded here, so the caller
            // must send EndBatchUpdate after BeginBatchUpdate itself.
            return Run(new BatchUpdateCommand { IsBegin = true });
        }

        public int EndBatchUpdate()
        {
            return Run(new BatchUpdateCommand { IsBegin = false });
        }

        #endregion
    }
}
