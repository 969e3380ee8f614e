namespace Novapoint.Service.TaskConnector
{
    using Cyvovo.Novapoint.NDAPI;
    using Novapoint.Service.TaskConnector;
    using Cyvovo.Novapoint.Service.Client;
    using Cyvovo.Novapoint.Service.Commands;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Cyvovo.Novapoint.Service;
    using System.Runtime.CompilerServices;
    using System.IO;

    /// <summary>
    /// Class representing a task.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Reference to a Cyvovo.Novapoint.Service.TaskType
        /// </summary>
        protected readonly TaskType m_taskType;

        /// <summary>
        /// Name of the task.
        /// </summary>
        public string Name { get { return this.m_taskType.Name; } }

        /// <summary>
        /// Guid of the task.
        /// </summary>
        public Guid GUID { get { return this.m_taskType.GUID; } }

        /// <summary>
        /// Id of the task.
        /// </summary>
        public long ID { get { return this.m_taskType.ID; } }

        /// <summary>
        /// Option for delete tasks.
        /// </summary>
        public enum DeleteMode : uint
        {
            /// <summary>
            /// Options to delete the result features.
            /// </summary>
            DeleteLastResultFeatures = 1,

            /// <summary>
            /// Option to delete last task execution.
            /// </summary>
            DeleteLastTaskExecution = 2,

            /// <summary>
            /// Option to delete the task definition.
            /// </summary>
            DeleteTaskDefinition = 3,

            /// <summary>
            /// Option to delete the task definition and result features.
            /// </summary>
            DeleteTaskDefinitionAndResultFeatures = 4
        };

        /// <summary>
        /// Name for the result query.
        /// </summary>
        private const string PROPERTY_RESULT = "RESULT";

        /// <summary>
        /// Name for the calculation basis query.
        /// </summary>
        private const string PROPERTY_CALCBASIS = "CALCBASIS";

        /// <summary>
        /// Name for the visualisation query.
        /// </summary>
        private const string PROPERTY_ILLUSTRATIONOBJECTS = "ILLUSTRATIONOBJECTS";

        /// <summary>
        /// Type of the task.
        /// </summary>
        public TypeOfTask TaskType { get { return (TypeOfTask)this.m_taskType.Type; } }
    
        /// <summary>
        /// Type of task.
        /// </summary>
        public enum TypeOfTask : uint
        {
            /// <summary>
            /// Composed task.
            /// </summary>
            COMPOSED,

            /// <summary>
            /// Single task.
            /// </summary>
            SINGLE,

            /// <summary>
            /// Composite task.
            /// </summary>
            COMPOSITE,
        };

        /// <summary>
        /// Time of the task.
        /// </summary>
        public DateTime Time { get { return this.m_taskType.Time; } }

        /// <summary>
        /// Reservation status of the task.
        /// </summary>
        public TaskType.ReservationStatus Status { get { return this.m_taskType.Status; } }

        /// <summary>
        /// Version state of the task.
        /// </summary>
        public TaskType.TaskVersionState VersionState { get { return this.m_taskType.VersionState; } }

        /// <summary>
        /// Child tasks of the task.
        /// </summary>
        public List<Task> ChildTasks { get; }

        /// <summary>
        /// Tool type of the task.
        /// </summary>
        public string ToolType { get { return this.m_taskType.ToolType; } }

        /// <summary>
        /// Delete task.
        /// </summary>
        /// <param name="mode">
        /// Delete option.
        /// </param>
        public void Delete(DeleteMode mode)
        {
            // The final argument true marks the task as deleted; UnDelete makes the same native
            // call with false. Any nonzero return throws, and a code that is not listed, including
            // a positive one other than 101, becomes UnknownError.
            int iReturn = DCM_NDAPI.Instance.DeleteTask(Utilities.GuidToString(this.GUID), (int)mode, true);

            if (iReturn != 0)
            {
                ErrorCode eReason = ErrorCode.UnknownError;
                switch (iReturn)
                {
                    case -2:
                        eReason = ErrorCode.TaskNotFound;
                        break;
                    case -3:
                        eReason = ErrorCode.TaskIsReadOnly;
                        break;
                    // The native layer can report this failure with either of two codes, and both
                    // map to the same error.
                    case -5:
                    case -6:
                        eReason = ErrorCode.TaskCouldNotBeDeleted;
                        break;
                    case -7:
                        eReason = ErrorCode.CannotDeleteTaskWithSuccessors;
                        break;
                    case 101:
                        eReason = ErrorCode.NvdbError;
                        break;
                }
                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// Removing delete-status of the task.
        /// </summary>
        public void UnDelete()
        {
            // Restoring always passes DeleteLastTaskExecution, whatever mode was used to delete.
            // The false argument clears the deleted state instead of setting it.
            int iReturn = DCM_NDAPI.Instance.DeleteTask(Utilities.GuidToString(GUID), (int)DeleteMode.DeleteLastTaskExecution, false);

            if (iReturn != 0)
            {
                ErrorCode eReason = ErrorCode.UnknownError;
                switch (iReturn)
                {
                    case -2:
                        eReason = ErrorCode.TaskNotFound;
                        break;
                    case -3:
                        eReason = ErrorCode.TaskIsReadOnly;
                        break;
                    case -4:
                        eReason = ErrorCode.TaskCouldNotBeUnDeleted;
                        break;
                    case 101:
                        eReason = ErrorCode.NvdbError;
                        break;
                }
                throw new Exception(eReason);
            }
        }
        /// <summary>
        /// Returns ids and geometries for the result features of the task execution saved in Novapoint home folder.
        /// </summary>
        public FeatureSet GetResultFeatures()
        {
            // The empty query string is passed on as is; its meaning is decided inside Utilities.
            return Utilities.GetCompleteFeaturesResultOfQuery(this, "");
        }

        /// <summary>
        /// Return Ids for the result features of the task execution saved in Novapoint home folder.
        /// </summary>
        public FeatureSet GetResultFeatureIds()
        {
            return Utilities.GetFeatureIdsResultOfQuery(this, "");
        }

        /// <summary>
        /// Add a feature to the current task.
        /// </summary>
        /// <param name="feature">The feature we want to add.</param>
        public void CreateFeature(Feature feature)
        {
            string guid;
            // A temporary database is opened for this single feature. Every path after this point,
            // thrown or not, closes it again in the finally block, so a new early exit must stay
            // inside the try.
            int iReturn = DCM_NDAPI.Instance.OpenTempQuadri(out guid);
            if (iReturn != 0)
            {
                throw new Exception(ErrorCode.NvdbError);
            }
            try
            {
                List<KeyValuePair<string, string>> attributes = feature.Attributes;
                iReturn = DCM_NDAPI.Instance.SetFeature(this.GUID, guid, ref attributes, feature.Geometry);
                if (iReturn != 0)
                {
                    ErrorCode eReason;
                    switch (iReturn)
                    {
                        case -3:
                            eReason = ErrorCode.NoCurrentBinder;
                            break;

                        case -4:
                            eReason = ErrorCode.NoActiveModel;
                            break;

                        case -5:
                            eReason = ErrorCode.InvalidParam;
                            break;

                        case -6:
                            eReason = ErrorCode.NoTemplate;
                            break;

                        case -101:
                            eReason = ErrorCode.NvdbError;
                            break;

                        default:
                            eReason = ErrorCode.UnknownError;
                            break;
                    }
                    throw new Exception(eReason);
                }

                FeatureCommand cmd = new FeatureCommand();
                cmd.Mode = FeatureCommand.MODE_CONVERT;
                cmd.TaskGuid = this.GUID;
                cmd.TempDbGuid = new Guid(guid);
                NovapointClient novapointClient = NovapointClient.Instance;
                novapointClient.ProcessCommand(cmd);
                FeatureCommandResult result = (FeatureCommandResult)cmd.Result;

                iReturn = result.ErrorCode;
                // This command reports success as -100, not 0 or 1. The check reads
                // result.ErrorCode while the switch reads iReturn; both hold the same value,
                // because iReturn was copied from it one line earlier.
                if (result.ErrorCode != -100)
                {
                    ErrorCode eReason;
                    switch (iReturn)
                    {
                        case -10:
                            eReason = ErrorCode.TaskNotFound;
                            break;

                        case -12:
                            eReason = ErrorCode.TemplateFolderDoesNotExist;
                            break;

                        case -9:
                            eReason = ErrorCode.TaskParentCouldNotBeCreated;
                            break;

                        default:
                            eReason = ErrorCode.UnknownError;
                            break;
                    }
                    throw new Exception(eReason);
                }
                if (result.FeatureIDRealWorldObjectIdPairList != null)
                {
                    // Only the first returned pair is read, so when several ids come back the
                    // feature keeps the id of the first one; a non-numeric key makes int.Parse
                    // throw FormatException, and the temporary database is still closed in the
                    // finally block.
                    feature.Id = int.Parse(result.FeatureIDRealWorldObjectIdPairList[0].Key);
                }
                // The task is marked as updated only after the command has succeeded. Here the
                // task guid is passed through EncodeBase64GUID, whereas most other calls in this
                // class use Utilities.GuidToString.
                DCM_NDAPI.Instance.MarkTaskAsUpdated(DCM_NDAPI.EncodeBase64GUID(this.GUID.ToString()));
            }
            finally
            {
                // Runs on success and on every exception above, so a temporary database opened by
                // this method does not outlive the call.
                DCM_NDAPI.Instance.CloseTempQuadri(guid);
            }
        }

        /// <summary>
        /// Add a feature to the open session.
        /// </summary>
        /// <param name="session">Open session.</param>
        /// <param name="feature">The feature we want to add.</param>
        public void CreateFeature(Session session, Feature feature)
        {
            Guid externalId = Guid.NewGuid();
            List<KeyValuePair<string, string>> attributes = feature.Attributes;
            // A new guid is made for each call and used as the feature's external id. This
            // overload does not check the session, so a null session throws NullReferenceException
            // here.
            int iReturn = DCM_NDAPI.Instance.SetFeature(this.GUID, session.TempDbGuid, ref attributes, feature.Geometry,
                externalId.ToString());

            if (iReturn == 0)
            {
                // The feature is only recorded in the session once SetFeature has succeeded.
                // Dictionary.Add throws ArgumentException if the same key is already present.
                session.FeatureList.Add(externalId.ToString(), feature);
            }
            else
            {
                ErrorCode eReason;
                switch (iReturn)
                {
                    case -10:
                        eReason = ErrorCode.TaskNotFound;
                        break;

                    case -11:
                        eReason = ErrorCode.ConversionFilenameIsEmpty;
                        break;

                    case -12:
                        eReason = ErrorCode.TemplateFolderDoesNotExist;
                        break;

                    case -9:
                        eReason = ErrorCode.TaskParentCouldNotBeCreated;
                        break;

                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }
                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// Add a feature to the open session.
        /// </summary>
        /// <param name="session">Open session.</param>
        /// <param name="feature">The feature we want to add.</param>
        /// <param name="externalId">External id of the feature.</param>
        public void CreateFeature(Session session, Feature feature, out Guid externalId)
        {
            // Checked before anything is written, so an invalid session leaves the out parameter
            // unassigned and no feature is stored.
            if (session == null || session.IsValidSession() == false)
                throw new Exception(ErrorCode.InvalidSession);

            externalId = Guid.NewGuid();
            List<KeyValuePair<string, string>> attributes = feature.Attributes;
            int iReturn = DCM_NDAPI.Instance.SetFeature(this.GUID, session.TempDbGuid, ref attributes, feature.Geometry,
                externalId.ToString());

            if (iReturn == 0)
            {
                session.FeatureList.Add(externalId.ToString(), feature);
            }
            else
            {
                // For a nonzero return, the exception comes from the shared mapping in
                // TaskConnectionManager rather than from a local switch.
                TaskConnectionManager.GiveExceptionBasedOnError(iReturn);
            }
        }

        /// <summary>
        /// Update an existing feature.
        /// </summary>
        /// <param name="session">Open session.</param>
        /// <param name="feature">Feature that needs to be updated.</param>
        /// <param name="externalId">ExternalID of the feature, to get it use GetResultFeatures function.</param>
        public void UpdateFeature(Session session, Feature feature, Guid externalId)
        {
            // The attributes are read before the session check, so a null feature throws
            // NullReferenceException before InvalidSession can be raised.
            List<KeyValuePair<string, string>> attributes = feature.Attributes;
            if (session == null || session.IsValidSession() == false)
                throw new Exception(ErrorCode.InvalidSession);

            int iReturn = DCM_NDAPI.Instance.SetFeature(this.GUID, session.TempDbGuid, ref attributes, feature.Geometry,
                externalId.ToString());

            if (iReturn == 0)
            {
                // An entry already in session.FeatureList for this external id, for example when
                // the same feature is updated twice in one session, is replaced.
                session.FeatureList[externalId.ToString()] = feature;
            }
            else
            {
                TaskConnectionManager.GiveExceptionBasedOnError(iReturn);
            }
        }

        /// <summary>
        /// Delete result features based on external id.
        /// </summary>
        /// <param name="externalIds">Lis of external id of the result features.</param>
        public void DeleteTaskResultFeature(List<Guid> externalIds)
        {
            List<string> ExternalIdList = new List<string>();
            // A null list throws NullReferenceException here. An empty list still reaches the
            // native call, with an empty id list.
            foreach (var id in externalIds)
            {
                ExternalIdList.Add(id.ToString());
            }

            int i = DCM_NDAPI.Instance.DeleteTaskResultFeaturesByExternalId(this.GUID, ExternalIdList);
            if (i == 0)
            {
                return;
            }
            else
            {
                TaskConnectionManager.GiveExceptionBasedOnError(i);
            }
        }

        /// <summary>
        /// Create feature for multiple features at once.
        /// </summary>
        /// <param name="listFeature">List of features.</param>
        public void CreateMultiFeatures(List<Feature> listFeature)
        {
            // A session of its own is started for the batch. If any feature fails, the exception
            // leaves the loop before EndSession is reached, and the features already added remain
            // in the session.
            Session sess = new Session();
            sess.StartSession(this);
            foreach (var feature in listFeature)
            {
                Guid externalId = Guid.NewGuid();
                List<KeyValuePair<string, string>> attributes = feature.Attributes;
                int iReturn = DCM_NDAPI.Instance.SetFeature(this.GUID, sess.TempDbGuid, ref attributes, feature.Geometry,
                    externalId.ToString());

                if (iReturn == 0)
                {
                    sess.FeatureList.Add(externalId.ToString(), feature);
                }
                else
                {
                    ErrorCode eReason;
                    switch (iReturn)
                    {
                        case -3:
                            eReason = ErrorCode.NoCurrentBinder;
                            break;

                        case -4:
                            eReason = ErrorCode.NoActiveModel;
                            break;

                        case -5:
                            eReason = ErrorCode.CouldNotFindSuitableFeatureType;
                            break;

                        case -6:
                            eReason = ErrorCode.NoTemplate;
                            break;

                        case -101:
                            eReason = ErrorCode.NvdbError;
                            break;

                        default:
                            eReason = ErrorCode.UnknownError;
                            break;
                    }
                    throw new Exception(eReason);
                }
            }
            // Reached only when every feature in the list was stored without error.
            sess.EndSession();
        }

        /// <summary>
        /// Imports file (LandXML or File_GDB) to current task specified by TaskGUID resulting features are loaded in current task. 
        /// </summary>
        /// <param name="filename">Name of the file to import feature specified by its full path. </param>
        /// <param name="format">[opt] Format of the file to import. If this parameter is set to "" format of the filename will be used.
        /// The format must be specified if the file has no extension. For File_GDB format must be set to DIR.</param>
        /// <param name="version">
        /// File version:
        /// <para>when exporting: [opt] version of intergraph to use. If empty, a version will be guessed based on hostname.</para>
        /// <para>when importing: file version must always be specified.</para>
        /// </param>
        /// <returns>True if the file was imported, false if the import failed.</returns>
        public bool ImportFile(string filename, string format = "", string version = "")
        {
            // When format is empty, the format is taken from the filename's extension. A file with
            // no extension needs an explicit format, and a File_GDB needs "DIR".
            int iReturn = DCM_NDAPI.Instance.ImportFile(this.GUID, filename, format, version);
            if (iReturn != 0)
            {
                ErrorCode strReason;
                switch (iReturn)
                {
                    case -3:
                        strReason = ErrorCode.NoCurrentBinder;
                        break;

                    case -4:
                        strReason = ErrorCode.NoActiveModel;
                        break;

                    case -5:
                        strReason = ErrorCode.TaskNotFound;
                        break;
                    case -6:
                        strReason = ErrorCode.ConversionFilenameIsEmpty;
                        break;
                    // Codes -7 and -8 are the only failures reported by returning false; every
                    // other nonzero code throws.
                    case -7:
                        return false;
                    case -8:
                        return false;
                    default:
                        strReason = ErrorCode.UnknownError;
                        break;
                }
                throw new Exception(strReason);
            }

            return true;
        }

        /// <summary>
        /// Gets information about alignment based on the task. The method will utilise the command GetAlignmentCompleteInfoCommand,
        /// and if that command is not supported the old command will be used (GetAlignmentCommand).
        /// </summary>
        /// <returns>Alignment object: with elements the baseline and the references line (if exists).
        /// Possible errors: NvdbError, FeatureNotFound, UnknownError</returns>
        public Alignment GetAlignment()
        {
            var command = new GetAlignmentCompleteInfoCommand { TaskGUID = GUID };
            // A null result is treated as UnknownError, in the same way as a failed call.
            var result = (GetAlignmentCompleteInfoCommandResult)DCM_NDAPI.Instance.ExecuteCommand(command);

            if (result == null)
                throw new Exception(ErrorCode.UnknownError);

            // These commands signal success with 1, not 0.
            if (result.ErrorCode == 1)
            {
                return new Alignment
                {
                    TaskGUID = GUID,
                    Name = result.Name,
                    AlignmentType = (AlignmentType)result.AlignmentType,
                    HorizontalAlignmentElementList = result.Horizontal,
                    VerticalAlignmentPIElementList = result.VerticalPI,
                    VerticalAlignmentElementList = result.Vertical
                };
            }
            else
            {
                // -100 means the newer command is not supported, so the older command is used
                // instead. That fallback does not fill in VerticalAlignmentElementList.
                if (result.ErrorCode == -100)
                    return GetAlignmentOld();

                ErrorCode eReason;
                switch (result.ErrorCode)
                {
                    case 101:
                        eReason = ErrorCode.NvdbError;
                        break;
                    case 103:
                        eReason = ErrorCode.FeatureNotFound;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }
                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// Gets information about alignment based on the task.
        /// </summary>
        internal Alignment GetAlignmentOld()
        {
            var command = new GetAlignmentCommand
            {
                IsHorizontal = true,
                IsVertical = true,
                AlignmentTaskGUID = GUID
            };

            var result = (GetAlignmentCommandResult)DCM_NDAPI.Instance.ExecuteCommand(command);

            if (result == null)
                throw new Exception(ErrorCode.UnknownError);

            if (result.ErrorCode == 1)
            {
                // The older command has no separate PI list; its vertical elements are stored as
                // the PI element list.
                return new Alignment
                {
                    TaskGUID = GUID,
                    Name = result.AlignmentName,
                    AlignmentType = (AlignmentType)result.AlignmentType,
                    HorizontalAlignmentElementList = result.HorizontalElements,
                    VerticalAlignmentPIElementList = result.VerticalElements
                };
            }
            else
            {
                ErrorCode eReason;
                switch (result.ErrorCode)
                {
                    case 101:
                        eReason = ErrorCode.NvdbError;
                        break;
                    case 103:
                        eReason = ErrorCode.FeatureNotFound;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }

                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// Builds the section command from the options and the task guid. Success is signalled by
        /// ErrorCode 1, and a null result throws UnknownError.
        /// </summary>
        public List<Section> GetSection(GetSectionOptions options, List<HorizontalAlignmentElement> elements)
        {
            var command = new GetSectionCommand();
            command.FromStation = options.FromStation;
            command.ToStation = options.ToStation;
            command.LeftSectionWidth = options.LeftSectionWidth;
            command.RightSectionWidth = options.RightSectionWidth;
            command.Step = options.Step;
            command.Offset = options.Offset;
            command.Method = (GetSectionCommand.OperatingMethod)options.Method;
            command.IgnoreIllustrationObjects = options.IgnoreIllustrationObjects;
            command.SectionComputationMode = (GetSectionCommand.ComputationMode)options.ComputationMode;
            command.ComposedSectionFlags = (GetSectionCommand.ComposedSection)options.ComposedSection;
            command.TaskGUID = this.GUID;

            // Baseline elements are added only when the list has items; with null or an empty
            // list, the command's BaseLine is left as it was created.
            if (elements != null && elements.Count > 0)
                command.BaseLine.AddRange(elements);

            var result = (GetSectionCommandResult)DCM_NDAPI.Instance.ExecuteCommand(command);

            if (result == null)
                throw new Exception(ErrorCode.UnknownError);

            if (result.ErrorCode == 1)
            {
                return result.Sections;
            }
            else
            {
                ErrorCode eReason;
                switch (result.ErrorCode)
                {
                    case 101:
                        eReason = ErrorCode.NvdbError;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }

                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// Has the same inputs and error mapping as GetSection, but runs
        /// GetSectionFromResultCommand.
        /// </summary>
        public List<Section> GetSectionFromResult(GetSectionOptions options, List<HorizontalAlignmentElement> elements)
        {
            var command = new GetSectionFromResultCommand();
            command.FromStation = options.FromStation;
            command.ToStation = options.ToStation;
            command.LeftSectionWidth = options.LeftSectionWidth;
            command.RightSectionWidth = options.RightSectionWidth;
            command.Step = options.Step;
            command.Offset = options.Offset;
            command.Method = (GetSectionFromResultCommand.OperatingMethod)options.Method;
            command.IgnoreIllustrationObjects = options.IgnoreIllustrationObjects;
            command.SectionComputationMode = (GetSectionFromResultCommand.ComputationMode)options.ComputationMode;
            command.ComposedSectionFlags = (GetSectionFromResultCommand.ComposedSection)options.ComposedSection;
            command.TaskGUID = this.GUID;

            if (elements != null && elements.Count > 0)
                command.BaseLine.AddRange(elements);

            var result = (GetSectionFromResultCommandResult)DCM_NDAPI.Instance.ExecuteCommand(command);

            if (result == null)
                throw new Exception(ErrorCode.UnknownError);

            if (result.ErrorCode == 1)
            {
                return result.Sections;
            }
            else
            {
                ErrorCode eReason;
                switch (result.ErrorCode)
                {
                    case 101:
                        eReason = ErrorCode.NvdbError;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }

                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// The TaskCategory might not be implemented depending on your version of Novapoint, and will then be set to TaskCategories.Unknown.
        /// TaskCategory can only be retreived via the Solution class.
        /// </summary>
        public virtual DCM_NDAPI.TaskCategories Category { get; internal set; } = DCM_NDAPI.TaskCategories.Unknown;

        /// <summary>
        /// Leaves m_taskType null, so Name, GUID and every call that depends on GUID throw
        /// NullReferenceException until a subclass supplies a task type.
        /// </summary>
        internal Task()
        {
            this.ChildTasks = new List<Task>();
        }

        internal Task(TaskType taskType)
        {
            this.m_taskType = taskType;
            this.ChildTasks = new List<Task>();
        }

        internal Task(TaskType taskType, DCM_NDAPI.TaskCategories category)
        {
            this.m_taskType = taskType;
            this.ChildTasks = new List<Task>();
            // By default, only leaf children that have a tool type receive the given category.
            // Every other child becomes a plain Task, which then applies the same rule to its own
            // children.
            AddTaskTypeChildren(taskType, category, childTask => childTask.ChildTaskTypes.Count == 0 && !string.IsNullOrEmpty(childTask.ToolType));
        }

        internal Task(TaskType taskType, DCM_NDAPI.TaskCategories category, Func<TaskType, bool> useCategoryFunc)
        {
            this.m_taskType = taskType;
            this.ChildTasks = new List<Task>();
            AddTaskTypeChildren(taskType, category, useCategoryFunc);
        }

        /// <summary>
        /// Recursively creates a a list of all children of the provided taskType, creating the correct object based on the provided category
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="category"></param>
        /// <param name="useCategoryFunc">If we don't want child tasks of taskType to be of category, we pass a function to determine under which conditions to do so</param>
        protected void AddTaskTypeChildren(TaskType taskType, DCM_NDAPI.TaskCategories category, Func<TaskType, bool> useCategoryFunc)
        {
            // A null task type, or one without a child list, produces no children and does not
            // throw.
            if (taskType == null || taskType.ChildTaskTypes == null)
                return;
            foreach (var childTaskType in taskType.ChildTaskTypes)
            {
                this.ChildTasks.Add(CreateChildTask(childTaskType, category, useCategoryFunc));
            }
        }

        internal Task CreateChildTask(TaskType childType, DCM_NDAPI.TaskCategories category, Func<TaskType, bool> useCategoryFunc)
        {
            // When a child does not qualify, it stays a plain Task and the category and predicate
            // are passed down, so its own descendants can still qualify.
            if (!useCategoryFunc(childType))
                return new Task(childType, category, useCategoryFunc);
            switch (category)
            {
                case DCM_NDAPI.TaskCategories.Collection:
                    return new CollectionTask(childType);
                case DCM_NDAPI.TaskCategories.Classification:
                    return new ClassificationTask(childType);
                case DCM_NDAPI.TaskCategories.ClassificationSet:
                    return new ClassificationSetTask(childType);
                case DCM_NDAPI.TaskCategories.GeneralDesign:
                    return new GeneralDesignTask(childType);
                // A category without a matching subclass falls back to a plain Task and keeps
                // recursing.
                default:
                    return new Task(childType, category, useCategoryFunc);
            }
        }

        public List<String> MiscProjectFiles
        {
            get
            {
                List<string> attachments;
                // The 0 argument and the "MiscProjectFiles" name are passed to the native call
                // unchanged.
                int iReturn = DCM_NDAPI.Instance.GetTaskAttachments(Utilities.GuidToString(GUID), "MiscProjectFiles", 0,  out attachments);
                if (iReturn == 0)
                {
                    return attachments;
                }
                else
                {
                    switch (iReturn)
                    {
                        case -2: throw new Exception(ErrorCode.TaskNotFound);
                        case 101: throw new Exception(ErrorCode.NvdbError);
                        default: throw new Exception(ErrorCode.UnknownError);
                    }
                }
            }
            set
            {
                int iReturn = DCM_NDAPI.Instance.SetTaskAttachments(Utilities.GuidToString(GUID), "MiscProjectFiles", value);
                if (iReturn != 0)
                {
                    switch (iReturn)
                    {
                        case -2: throw new Exception(ErrorCode.TaskNotFound);
                        case 101: throw new Exception(ErrorCode.NvdbError);
                        default: throw new Exception(ErrorCode.UnknownError);
                    }
                }
            }
        }

        public string MainProjectFile
        {
            get
            {
                string fileName;
                int iReturn = DCM_NDAPI.Instance.GetTaskAttachmentFromNamedProperty(Utilities.GuidToString(GUID), "MainProjectFile", 0, out fileName);
                if (iReturn == 0)
                {
                    return fileName;
                }
                else
                {
                    switch (iReturn)
                    {
                        // -3 means the task has no main project file, so the getter returns null
                        // instead of throwing. Code -2 maps to NoActiveModel here, whereas the
                        // setter maps -2 to TaskNotFound.
                        case -3: return null;
                        case -2: throw new Exception(ErrorCode.NoActiveModel);
                        case 101: throw new Exception(ErrorCode.NvdbError);
                        default: throw new Exception(ErrorCode.UnknownError);
                    }
                }
            }
            set
            {
                // The value is checked locally before the native call, so an empty or whitespace
                // value, or a path that does not exist, throws ArgumentException without changing
                // the task.
                if (string.IsNullOrWhiteSpace(value))
                    throw new ArgumentException(ErrorMessages.TaskSetMainProjectFile_FileCannotBeNullOrEmpty, "value");

                if (File.Exists(value) == false)
                    throw new ArgumentException(ErrorMessages.TaskSetMainProjectFile_FileDoesNotExist, "value");

                int iReturn = DCM_NDAPI.Instance.SetTaskAttachment(Utilities.GuidToString(GUID), "MainProjectFile", value);
                if (iReturn != 0)
                {
                    switch (iReturn)
                    {
                        case -2: throw new Exception(ErrorCode.TaskNotFound);
                        case 101: throw new Exception(ErrorCode.NvdbError);
                        default: throw new Exception(ErrorCode.UnknownError);
                    }
                }
            }
        }

        /// <summary>
        /// Get a list of key value pairs for all properties of the task
        /// </summary>
        public List<KeyValuePair<string, string>> Properties
        {
            get
            {
                List<KeyValuePair<string, string>> results = new List<KeyValuePair<string, string>>();
                // Mode 0 reads the properties and mode 2 writes them back, as in SetProperty. A
                // return of -7 means there are no properties and gives null rather than an
                // exception.
                int iResult = DCM_NDAPI.Instance.TaskDefinitionProperties(0, Utilities.GuidToString(this.GUID), ref results, 0);
                if (iResult == 0)
                    return results;
                else if (iResult == -7)
                    return null;
                else
                {
                    ErrorCode eReason;
                    switch (iResult)
                    {
                        case -2:
                            eReason = ErrorCode.QuadriIsNotRunning;
                            break;
                        case -3:
                            eReason = ErrorCode.NoCurrentBinder;
                            break;
                        case -4:
                            eReason = ErrorCode.NoActiveModel;
                            break;
                        case -6:
                            eReason = ErrorCode.InvalidParam;
                            break;
                        default:
                            eReason = ErrorCode.UnknownError;
                            break;
                    }
                    throw new Exception(eReason);
                }
            }
        }

        /// <summary>
        /// Add or update a property
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="value">Value of the property</param>
        public void SetProperty(string name, string value)
        {
            // Read-modify-write: the full list is read, one entry is changed and the whole list is
            // written back, so updates made by other callers between the read and the write are
            // lost. A null list from the getter is replaced by an empty list.
            List<KeyValuePair<string, string>> props = this.Properties ?? new List<KeyValuePair<string, string>>();
            // Only the first entry with a matching key is replaced; the comparison is ordinal and
            // case-sensitive.
            int foundIndex = props.FindIndex(x => x.Key == name);
            if (foundIndex == -1)
                props.Add(new KeyValuePair<string, string>(name, value));
            else
                props[foundIndex] = new KeyValuePair<string, string>(name, value);
            // A failed write throws the exception for its error code.
            TaskConnectionManager.GiveExceptionBasedOnError(DCM_NDAPI.Instance.TaskDefinitionProperties(2, Utilities.GuidToString(this.GUID), ref props, 0));
        }

        /// <summary>
        /// Returns the value of a named property, or if this property is not set, null
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <returns>Value of the property, or if this property is not set, null</returns>
        public string GetProperty(string name)
        {
            // A task without properties gives null, which is the same answer as when the name is
            // not found.
            List<KeyValuePair<string, string>> props = this.Properties;
            if (props == null)
                return null;

            int foundIndex = props.FindIndex(x => x.Key == name);
            if (foundIndex != -1)
                return props[foundIndex].Value;
            return null;
        }

        /// <summary>
        /// Get task query.
        /// </summary>
        /// <param name="queryName">Name of the query. Can be either default queries:
        /// RESULT, CALCBASIS or ILLUSTRATIONOBJECTS 
        /// or a customized query of the task.</param>
        /// <returns>Returns list of string (object ids) of the query named queryName from the task.</returns>
        public List<String> GetTaskQueryObjectIDs(string queryName)
        {
            List<string> IDs;
            int result = DCM_NDAPI.Instance.GetTaskQueryObjectIDs(Utilities.GuidToString(this.GUID), queryName, out IDs);
            if (result == 0)
                return IDs;
            else
            {
                ErrorCode eReason;
                switch (result)
                {
                    case -1:
                        eReason = ErrorCode.QuadriIsNotRunning;
                        break;
                    case -2:
                        eReason = ErrorCode.TaskNotFound;
                        break;
                    case -3:
                        eReason = ErrorCode.QueryIsNotValid;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }
                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// Set task query. Will create a new query if the specified query name doesn't exist.
        /// </summary>
        /// <param name="queryName">Query name that will be changed. 
        /// Can be either default queries: RESULT, CALCBASIS or ILLUSTRATIONOBJECTS or a customized query of the task.</param>
        /// <param name="IDs">Object IDs of the parts of the task's query, given by queryName, that will be changed.</param>
        public bool SetTaskQueryObjectIDs(string queryName, List<string> IDs)
        {
            int result = DCM_NDAPI.Instance.SetTaskQueryObjectIDs(Utilities.GuidToString(this.GUID), queryName, IDs);
            if (result == 0)
                return true;
            else
            {
                ErrorCode eReason;
                switch (result)
                {
                    case -1:
                        eReason = ErrorCode.QuadriIsNotRunning;
                        break;
                    case -2:
                        eReason = ErrorCode.TaskNotFound;
                        break;
                    case -3:
                        eReason = ErrorCode.QueryIsNotValid;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }
                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// Read the CALCBASIS query of this task as a list of object ids
        /// </summary>
        public List<String> CalculationBasis
        {
            get { return GetTaskQueryObjectIDs(PROPERTY_CALCBASIS); }
            // The bool returned by SetTaskQueryObjectIDs is discarded; failures still reach the
            // caller as exceptions.
            set { SetTaskQueryObjectIDs(PROPERTY_CALCBASIS, value); }
        }

        /// <summary>
        /// Read the CALCBASIS query of this task as a structured query
        /// </summary>
        public Query CalculationBasisQuery
        {
            get
            {
                // A new Query is created on each read; it is bound to this task and the CALCBASIS
                // name.
                return new Query(this, PROPERTY_CALCBASIS);
            }
        }

        /// <summary>
        /// Read the ILLUSTRATIONOBJECTS query of this task as a list of object ids
        /// </summary>
        public List<String> IllustrationObjects
        {
            get { return GetTaskQueryObjectIDs(PROPERTY_ILLUSTRATIONOBJECTS); }
            set { SetTaskQueryObjectIDs(PROPERTY_ILLUSTRATIONOBJECTS, value); }
        }

        /// <summary>
        /// Read the ILLUSTRATIONOBJECTS query of this task as a structured query
        /// </summary>
        public Query IllustrationObjectsQuery
        {
            get
            {
                return new Query(this, PROPERTY_ILLUSTRATIONOBJECTS);
            }
        }

        /// <summary>
        /// Returns a FeatureSet representing the geometries in the current model that are included in the calculation basis query of this task
        /// </summary>
        /// <returns>A FeatureSet with one entry per interpretation object in the calculation basis query of this task</returns>
        public FeatureSet GetClippedFeaturesFromInputQuery()
        {
            // The default is LOCATION_QUERY, so polygons are reduced to their bounding rectangles
            // instead of being clipped exactly.
            return GetClippedFeaturesFromInputQuery(ClippingMode.LOCATION_QUERY);
        }

        /// <summary>
        /// Returns a FeatureSet representing the geometries in the current model that are included in the calculation basis query of this task
        /// </summary>
        /// <param name="mode">Clipping Mode to use. Use LOCATION_QUERY to include any interpretation objects that are included in the calculation basis area. Use LOCATION_QUERY_POLYGON to reduce interpretation objects to only the included section of the area.</param>
        /// <returns>A FeatureSet with one entry per interpretation object in the calculation basis query of this task</returns>
        public FeatureSet GetClippedFeaturesFromInputQuery(ClippingMode mode)
        {
            return CalculationBasisQuery.GetClippedFeatures(mode);
        }

        /// <summary>
        /// An enum specifying options for how to clip results of GetClippedFeaturesFromInputQuery.
        /// </summary>
        public enum ClippingMode : Int32
        {
            /// <summary>
            /// Returns every interpretation object in the input query that has geometry intersecting with the query area
            /// </summary>
            NO_CLIPPING = 0,
            /// <summary>
            /// Returns every interpretation object in the input query that has geometry intersecting with the query area, rectangles/polygons are reduced to bounding rectangles
            /// </summary>
            LOCATION_QUERY = 1,
            /// <summary>
            /// Returns every interpretation object in the input query that has geometry intersecting with the query area, data from rectangles/polygons are clipped by the actual polygon
            /// </summary>
            LOCATION_QUERY_POLYGON = 2,
            /// <summary>
            /// Returns every interpretation object in the input reflink query that has geometry intersecting with the query area, line geometry from reference system is extracted
            /// </summary>
            LOCATION_QUERY_REFLINK_SECTION = 3
        }

        /// <summary>
        /// Gets a list of Documents or files connected to the task.
        /// </summary>
        public List<KeyValuePair<string, byte[]>> Documents
        {
            get
            {
                List<KeyValuePair<string, string>> data = null;
                int result = DCM_NDAPI.Instance.GetTaskDocuments(Utilities.GuidToString(this.GUID), ref data);
                if (result == 0)
                {
                    List<KeyValuePair<string, byte[]>> documents = new List<KeyValuePair<string, byte[]>>();
                    // If the native call returns 0 but leaves data null, the loop throws
                    // NullReferenceException.
                    foreach (var kvp in data)
                    {
                        // Document contents come as base64 text and are decoded here. A null value
                        // stays null, and text that is not valid base64 throws FormatException.
                        var doc = new KeyValuePair<string, byte[]>(kvp.Key, kvp.Value != null ? Convert.FromBase64String(kvp.Value) : null);
                        documents.Add(doc);
                    }

                    return documents;
                }
                else
                {
                    ErrorCode eReason;
                    switch (result)
                    {
                        case -3:
                            eReason = ErrorCode.TaskNotFound;
                            break;
                        case -1:
                            eReason = ErrorCode.QuadriIsNotRunning;
                            break;
                        default:
                            eReason = ErrorCode.UnknownError;
                            break;
                    }
                    throw new Exception(eReason);
                }
            }
        }

        /// <summary>
        /// Compute the elevation of a point.
        /// </summary>
        /// <param name="mode">mode_full = 0 ; mode_terrain_only = 3 ; mode_full_only_composed = 4</param>
        /// <param name="point">Point.</param>
        /// <returns>List of heights for the point.</returns>
        public List<HeightInfo> ComputeElevation(HeightMode mode, Point point)
        {
            List<HeightInfo> HeightList;
            int iReturn = DCM_NDAPI.Instance.ComputeElevation(this.GUID, mode, point, out HeightList);
            // Success is signalled by 1 here, while ComputeElevations signals it with 0.
            if (1 == iReturn)
            {
                return HeightList;
            }
            else
            {
                ErrorCode eReason;
                switch (iReturn)
                {
                    case -103:
                        eReason = ErrorCode.NoActiveModel;
                        break;
                    case -1:
                        eReason = ErrorCode.QuadriIsNotRunning;
                        break;
                    case 101:
                        eReason = ErrorCode.NvdbError;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }
                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// Compute height elevation for a list of points
        /// </summary>
        /// <param name="mode">mode_full = 0 ; mode_terrain_only = 3 ; mode_full_only_composed = 4</param>
        /// <param name="points">List of query points.</param>
        /// <returns>List of the query points with their heights.</returns>
        public List<KeyValuePair<Point, List<HeightInfo>>> ComputeElevations(HeightMode mode, List<Point> points)
        {
            List<KeyValuePair<Point, List<HeightInfo>>> resultList;
            int iReturn = DCM_NDAPI.Instance.ComputeElevations(this.GUID, mode, points, out resultList);
            // Success is signalled by 0, unlike ComputeElevation, which uses 1.
            if (iReturn == 0)
            {
                return resultList;
            }
            else
            {
                ErrorCode eReason;
                switch (iReturn)
                {
                    case -103:
                        eReason = ErrorCode.NoActiveModel;
                        break;
                    case -1:
                        eReason = ErrorCode.QuadriIsNotRunning;
                        break;
                    case 101:
                        eReason = ErrorCode.NvdbError;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }
                throw new Exception(eReason);
            }
        }

        /// <summary>
        /// An enum specifying mode to be used during calling ComputeElevation
        /// </summary>
        public enum HeightMode : uint
        {
            /// <summary>Computed with all design levels</summary>
            AllLevels = 0U,
            /// <summary>Do not allow levels below a terrain surface</summary>
            TerrainSurfaceSorted = 3U,
            /// <summary>Do not allow levels below a composed surface</summary>
            ComposedSurfaceSorted = 4U,
        }

        /// <summary>
        /// Gets the calculated volumes of a task. Only <code>CollectionTask</code> and <code>ClassificationTask</code> do have volume data.
        /// </summary>
        public List<Cyvovo.Novapoint.Service.Commands.QuantityValue> Quantities
        {
            get
            {
                List<QuantityValue> results;
                // Quantities are always read from the RESULT query of the task.
                int result = DCM_NDAPI.Instance.GetTaskQuantities(Utilities.GuidToString(this.GUID), PROPERTY_RESULT, out results);
                if (result == 0)
                {
                    return results;
                }
                else
                {
                    ErrorCode eReason;
                    switch (result)
                    {
                        case -2:
                            eReason = ErrorCode.QuadriIsNotRunning;
                            break;
                        case -3:
                            eReason = ErrorCode.NoCurrentBinder;
                            break;
                        case -4:
                            eReason = ErrorCode.NoActiveModel;
                            break;
                        case -5:
                            eReason = ErrorCode.TaskNotFound;
                            break;
                        default:
                            eReason = ErrorCode.UnknownError;
                            break;
                    }
                    throw new Exception(eReason);
                }
            }
        }


        public List<Cyvovo.Novapoint.Service.Commands.QuantityValue> ComputeQuantities(Cyvovo.Novapoint.Service.LocationQuery location)
        {
            List<QuantityValue> results;
            // Quantities from the RESULT query are clipped to the given location. The error
            // mapping is the same as for Quantities.
            int result = DCM_NDAPI.Instance.GetClippedQuatitiesFromTaskQuery(Utilities.GuidToString(this.GUID), PROPERTY_RESULT, location, out results);
            if (result == 0)
            {
                return results;
            }
            else
            {
                ErrorCode eReason;
                switch (result)
                {
                    case -2:
                        eReason = ErrorCode.QuadriIsNotRunning;
                        break;
                    case -3:
                        eReason = ErrorCode.NoCurrentBinder;
                        break;
                    case -4:
                        eReason = ErrorCode.NoActiveModel;
                        break;
                    case -5:
                        eReason = ErrorCode.TaskNotFound;
                        break;
                    default:
                        eReason = ErrorCode.UnknownError;
                        break;
                }
                throw new Exception(eReason);
            }
        }
    } // end of Task

}
