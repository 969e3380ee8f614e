/*
 * Wraps the DCM_NDAPI.Instance host interface in static calls that find, create and update tasks,
 * task folders, alignments, templates and texture tasks, and that report versions and the active
 * model. Each method forwards its arguments, often turning a Guid into the host's base64 form with
 * DCM_NDAPI.EncodeBase64GUID, and then reads an integer status. Success is 0 for most calls but 1
 * for GetTasks, GetGeneralDesignTasks and CreateGeneralDesignTask. Failures are either mapped by a
 * local switch or remapped and handed to GiveExceptionBasedOnError, so callers see an Exception
 * carrying an ErrorCode rather than a raw status. The alignment and classification-set create
 * methods read the new task back from the host before wrapping it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.NDAPI;

namespace Novapoint.Service.TaskConnector
{
    /// <summary>
    /// Holds no fields; every member is static and acts through DCM_NDAPI.Instance.
    /// </summary>
    public class TaskConnectionManager
    {

#region TaskExprt

        /// <summary>
        /// Fetches the general-design task tree as a single Task; externalSystemTag and
        /// onlyReserved are forwarded to the host unchanged.
        /// </summary>
        public static Task GetGeneralDesignTasks( string externalSystemTag, bool onlyReserved )
        {
            TaskType taskType;
            // Unlike most calls in this class, this host call signals success with 1, not 0.
            int errorCode = DCM_NDAPI.Instance.GetTasks( DCM_NDAPI.TaskCategories.GeneralDesign, externalSystemTag, out taskType, onlyReserved );
            if ( errorCode == 1 )
            {
                return new Task( taskType, DCM_NDAPI.TaskCategories.GeneralDesign );
            }
            else
            {
                // 103 is rewritten to -4 so GiveExceptionBasedOnError throws NoActiveModel; left
                // as 103 it would reach the helper's default branch and become an ErrorCode only
                // if that value is defined.
                if ( errorCode == 103 ) errorCode = -4;
                GiveExceptionBasedOnError( errorCode );
            }
          
            // Reached only when the status is 0, which this call does not count as success:
            // GiveExceptionBasedOnError returns 0 without throwing, so the caller gets null.
            return null;
        }

        public static Task GetTaskByGUID( Guid taskGuid )
        {
            // Loads the task without its children.
            return GetTaskByGUID(taskGuid, false);
        }

        public static Task GetTaskByGUID( Guid taskGuid, bool getChildren )
        {
            // When children are requested the Task gets the UNKNOWN category; otherwise the
            // one-argument Task constructor is used.
            if (getChildren)
            {
                return new Task( GetTaskTypeByGUID( taskGuid, getChildren ), DCM_NDAPI.TaskCategories.UNKNOWN );
            }

            return new Task( GetTaskTypeByGUID( taskGuid, getChildren ) );
        }

        /// <summary>
        /// The host expects the GUID in base64 form, so the Guid's string form goes through
        /// EncodeBase64GUID first.
        /// </summary>
        internal static TaskType GetTaskTypeByGUID( Guid taskGuid, bool getChildren )
        {
            TaskType taskType;
            int errorCode = DCM_NDAPI.Instance.GetTaskFromId( DCM_NDAPI.EncodeBase64GUID( taskGuid.ToString() ), out taskType, getChildren );
            if ( errorCode == 0 )
            {
                return taskType;
            }
            // -6 yields null instead of an exception; GetTaskByGUID still passes that null to a
            // new Task.
            if ( errorCode == -6 )
            {
                return null;
            }
            // Any other nonzero status throws, so the null below is not reached for it.
            GiveExceptionBasedOnError( errorCode );
            
            return null;
        }

        /// <summary>
        /// Collects every task the host returns for this feature id and category and wraps each
        /// TaskType in a Task, keeping the host's order; no matches give an empty list.
        /// </summary>
        public static List<Task> GetTasksWithObjectIdAsResult( int featureId, DCM_NDAPI.TaskCategories category )
        {
            List<TaskType> tasks = new List<TaskType>();
            // The status is checked before the list is read; any nonzero status throws, so the
            // loop below runs only after a successful call.
            GiveExceptionBasedOnError( DCM_NDAPI.Instance.GetTasksWithObjectIdAsResult( featureId, ref tasks, category ) );

            List<Task> generalTasks = new List<Task>();

            foreach ( TaskType t in tasks )
            {
                generalTasks.Add( new Task( t ) );
            }

            return generalTasks;
        }

        /// <summary>
        /// Same host call as GetTasksWithObjectIdAsResult, but hands back the raw TaskType list
        /// without wrapping.
        /// </summary>
        internal static List<TaskType> GetTaskTypesWithObjectIdAsResult( int featureId, DCM_NDAPI.TaskCategories category )
        {
            List<TaskType> tasks = new List<TaskType>();
            GiveExceptionBasedOnError( DCM_NDAPI.Instance.GetTasksWithObjectIdAsResult( featureId, ref tasks, category ) );

           return tasks;
        }

        public static Task GetTaskWithObjectIdAsResult( int featureId, DCM_NDAPI.TaskCategories category )
        {
            // A failed lookup throws inside the helper, so no Task is built around a null result.
            return new Task( GetTaskTypeWithObjectIdAsResult( featureId, category ) );
        }

        internal static TaskType GetTaskTypeWithObjectIdAsResult( int featureId, DCM_NDAPI.TaskCategories category )
        {
            // The host fills this instance by ref. The COMPOSED type is only its starting value.
            TaskType task = new TaskType( TaskType.TaskType_Type.COMPOSED );
            // Only status 0 is success; any other value throws through GiveExceptionBasedOnError.
            int status = DCM_NDAPI.Instance.GetTaskWithObjectIdAsResult( featureId, ref task, category );

            if ( status == 0 )
            {
                return task;
            }

            GiveExceptionBasedOnError(status);
            return null;
        }

        /// <summary>
        /// Asks the host for the tasks of the given category by net element id refLinkId and wraps
        /// each as a Task; an empty result gives an empty list.
        /// </summary>
        public static List<Task> GetTasksByNetElementId( int refLinkId, DCM_NDAPI.TaskCategories category )
        {
            List<TaskType> tasks = new List<TaskType>();
            GiveExceptionBasedOnError( DCM_NDAPI.Instance.GetTasksByNetElementId( refLinkId, ref tasks, category ) );

            List<Task> generalTasks = new List<Task>();

            foreach ( TaskType t in tasks )
            {
                generalTasks.Add( new Task( t ) );
            }

            return generalTasks;
        }

        /// <summary>
        /// Public raw variant of GetTasksByNetElementId that returns the TaskType list as the host
        /// filled it.
        /// </summary>
        public static List<TaskType> GetTaskTypesByNetElementId( int refLinkId, DCM_NDAPI.TaskCategories category )
        {
            List<TaskType> tasks = new List<TaskType>();
            GiveExceptionBasedOnError( DCM_NDAPI.Instance.GetTasksByNetElementId( refLinkId, ref tasks, category ) );

            return tasks;
        }

        /// <summary>
        /// Creates a general-design task from taskTemplate; parentTask is passed in its
        /// Guid.ToString form, not through EncodeBase64GUID as the lookups do.
        /// </summary>
        public static GeneralDesignTask CreateGeneralDesignTask( string name, string taskTemplate, Guid parentTask )
        {
            TaskType generalTask;

            int status = DCM_NDAPI.Instance.CreateGeneralDesignTask( name, taskTemplate, out generalTask, parentTask.ToString() );

            // Success is 1 here; a null task with a success status returns null instead of
            // throwing.
            if ( status == 1 )
            {
                if ( generalTask != null )
                {
                    return new GeneralDesignTask( generalTask );
                }

                return null;
            }
            else
            {
                // This switch differs from GiveExceptionBasedOnError: 103 gives NoActiveModel
                // directly, and both -1 and -2 give NoTemplate, where the helper would run its
                // process check for -1 and give NvdbError for -2.
                switch ( status )
                {
                    case 101:
                        throw new Exception( ErrorCode.NvdbError );

                    case 103:
                        throw new Exception( ErrorCode.NoActiveModel );

                    case -2:
                    case -1:
                        throw new Exception( ErrorCode.NoTemplate );

                    case -3:
                        throw new Exception( ErrorCode.TaskCouldNotBeCreated );
                    default:
                        throw new Exception( ErrorCode.UnknownError );
                }
            }
        }

        /// <summary>
        /// Same flow and error mapping as the Guid overload, but the parent is identified by the
        /// folder id.
        /// </summary>
        public static GeneralDesignTask CreateGeneralDesignTask( string name, string taskTemplate, TaskFolder parentFolder )
        {
            string parentId = String.Empty;

            // A null folder or a null Id leaves parentId empty, so the host receives an empty
            // parent string.
            if ( parentFolder?.Id != null)
            {
                parentId = parentFolder.Id.ToString();
            }

            TaskType generalTask;
            string parent = parentId;

            int status = DCM_NDAPI.Instance.CreateGeneralDesignTask( name, taskTemplate, out generalTask, parent );

            if ( status == 1 )
            {
                if ( generalTask != null )
                {
                    return new GeneralDesignTask( generalTask );
                }

                return null;
            }
            else
            {
                switch ( status )
                {
                    case 101:
                        throw new Exception( ErrorCode.NvdbError );

                    case 103:
                        throw new Exception( ErrorCode.NoActiveModel );

                    case -2:
                    case -1:
                        throw new Exception( ErrorCode.NoTemplate );

                    case -3:
                        throw new Exception( ErrorCode.TaskCouldNotBeCreated );
                    default:
                        throw new Exception( ErrorCode.UnknownError );
                }
            }
        }

        /// <summary>
        /// Creates the folder and then reads its name back by the new id, so the returned
        /// TaskFolder carries the name the host reports.
        /// </summary>
        public static TaskFolder CreateTaskFolder( string taskFolderName, TaskFolder taskFolderParent )
        {
            int taskFolderId;

            // A null parent folder or a null Id sends 0 as the parent id.
            var status = DCM_NDAPI.Instance.CreateTaskFolder( taskFolderName, out taskFolderId, taskFolderParent?.Id ?? 0);

            if ( status == 0 )
            {
                string name;

                // The second host call reuses status; its failures are handled by the inner
                // switch, not the outer one.
                status = DCM_NDAPI.Instance.GetTaskFolderNameFromId(taskFolderId, out name);

                if (status == 0)
                {
                    return new TaskFolder(taskFolderId, name);
                }
                else
                {
                    // In this name lookup -5 gives TaskNotFound, whereas the same -5 from the
                    // create call gives TaskParentNotFound.
                    switch ( status )
                    {
                        case -2:
                            throw new Exception( ErrorCode.QuadriIsNotRunning );

                        case -3:
                            throw new Exception( ErrorCode.NoCurrentBinder );

                        case -4:
                            throw new Exception( ErrorCode.NoActiveModel );

                        case -5:
                            throw new Exception( ErrorCode.TaskNotFound );

                        case 101:
                            throw new Exception( ErrorCode.NvdbError );

                        default:
                            throw new Exception( ErrorCode.UnknownError );
                    }
                }
            }
            else
            {
                // Create-call failures; -5 and -6 refer to the parent here, and 101 gives
                // NvdbError as elsewhere.
                switch ( status )
                {
                    case -2:
                        throw new Exception( ErrorCode.QuadriIsNotRunning );

                    case -3:
                        throw new Exception( ErrorCode.NoCurrentBinder );

                    case -4:
                        throw new Exception( ErrorCode.NoActiveModel );

                    case -5:
                        throw new Exception( ErrorCode.TaskParentNotFound );

                    case -6:
                        throw new Exception( ErrorCode.TaskParentCouldNotBeCreated );

                    case 101:
                        throw new Exception( ErrorCode.NvdbError );

                    default:
                        throw new Exception( ErrorCode.UnknownError );
                }
            }
        }

        /// <summary>
        /// Encodes the parent GUID to base64 before delegating to the string overload.
        /// </summary>
        public static Task CreateNonReferencedAlignmentTask( Task conversionFileTaskOwner, Alignment alignment, List<KeyValuePair<string,string>> attributes, Guid taskParentGuid )
        {
            return CreateNonReferencedAlignmentTask(conversionFileTaskOwner, alignment, attributes, DCM_NDAPI.EncodeBase64GUID( taskParentGuid.ToString() ));

        }

        public static Task CreateNonReferencedAlignmentTask( Task conversionFileTaskOwner, Alignment alignment, List<KeyValuePair<string, string>> attributes, TaskFolder taskParentFolder )
        {
            // Uses the folder's Id string as the parent without base64 encoding; taskParentFolder
            // is dereferenced directly, so null throws before the host is called.
            return CreateNonReferencedAlignmentTask( conversionFileTaskOwner, alignment, attributes, taskParentFolder.Id.ToString() );

        }

        /// <summary>
        /// Creates an alignment task without a reference, owned by conversionFileTaskOwner, and
        /// returns the new task loaded back by its GUID.
        /// </summary>
        internal static Task CreateNonReferencedAlignmentTask( Task conversionFileTaskOwner, Alignment alignment, List<KeyValuePair<string, string>> attributes, string taskParent )
        {
            // Checked first because the alignment's name and element lists are read in the host
            // call below.
            if ( alignment == null )
            {
                throw new Exception( ErrorCode.InvalidParam );
            }
            string taskNameOut = "";
            string taskGuidOut = "";

            // The owner's GUID is base64-encoded; the attributes and both the horizontal and
            // vertical element lists are sent as given.
            var status = DCM_NDAPI.Instance.CreateNonReferencedAlignment(DCM_NDAPI.EncodeBase64GUID( conversionFileTaskOwner.GUID.ToString()),
                                                                         alignment.Name, 
                                                                         attributes,
                                                                         alignment.HorizontalAlignmentElementList,
                                                                         alignment.VerticalAlignmentElementList,
                                                                         out taskNameOut,
                                                                         out taskGuidOut,
                                                                         1,
                                                                         taskParent);

            if ( status == 0 )
            {
                // The host returns the new GUID in base64; it is decoded, parsed into a Guid and
                // loaded without children, and a string the Guid constructor cannot parse makes it
                // throw.
                return TaskConnectionManager.GetTaskByGUID( new Guid( DCM_NDAPI.DecodeBase64GUID( taskGuidOut ) ) );
            }
            else
            {
                // Local mapping: -2 gives QuadriIsNotRunning and -5 gives NoProject directly, with
                // no process check as in GiveExceptionBasedOnError.
                switch ( status )
                {
                    case -2:
                        throw new Exception( ErrorCode.QuadriIsNotRunning );

                    case -3:
                        throw new Exception( ErrorCode.NoCurrentBinder );

                    case -4:
                        throw new Exception( ErrorCode.NoActiveModel );

                    case -5:
                        throw new Exception( ErrorCode.NoProject );

                    case 101:
                        throw new Exception( ErrorCode.NvdbError );

                    default:
                        throw new Exception( ErrorCode.UnknownError );
                }
            }
        }

        public static Task CreateReferencedAlignmentTask( Task conversionFileTaskOwner, Alignment alignment, AlignmentType alignmentType, Guid taskParentGuid )
        {
            // Encodes the parent GUID to base64 and delegates to the string overload.
            return CreateReferencedAlignmentTask(conversionFileTaskOwner, alignment, alignmentType, DCM_NDAPI.EncodeBase64GUID( taskParentGuid.ToString() ) );
        }

        public static Task CreateReferencedAlignmentTask( Task conversionFileTaskOwner, Alignment alignment, AlignmentType alignmentType , TaskFolder taskParentFolder)
        {
            // Passes the folder Id as plain text; a null folder throws when Id is read.
            return CreateReferencedAlignmentTask( conversionFileTaskOwner, alignment, alignmentType, taskParentFolder.Id.ToString() );
        }

        /// <summary>
        /// Creates a referenced alignment task of the given alignmentType and returns it loaded
        /// back by GUID.
        /// </summary>
        internal static Task CreateReferencedAlignmentTask( Task conversionFileTaskOwner, Alignment alignment, AlignmentType alignmentType, string taskParent )
        {
            if ( alignment == null )
            {
                throw new Exception( ErrorCode.InvalidParam );
            }
            string taskNameOut = "";
            string taskGuidOut = "";

            int status = 0;

            // Exactly one vertical profile is sent: the element list when it has at least one
            // entry, otherwise the PI element list, with null in the other slot. E.g. an empty
            // VerticalAlignmentElementList and three PI elements send null plus those three PI
            // elements.
            if (alignment.VerticalAlignmentElementList != null && alignment.VerticalAlignmentElementList.Count > 0)
            {
                status = DCM_NDAPI.Instance.CreateReferencedAlignment( alignment.Name,
                                                                       alignment.HorizontalAlignmentElementList,
                                                                       alignment.VerticalAlignmentElementList,
                                                                       null,
                                                                       out taskNameOut,
                                                                       out taskGuidOut,
                                                                       (int)alignmentType,
                                                                       1,
                                                                       taskParent );
            }
            else
            {
                status = DCM_NDAPI.Instance.CreateReferencedAlignment( alignment.Name,
                                                                       alignment.HorizontalAlignmentElementList,
                                                                       null,
                                                                       alignment.VerticalAlignmentPIElementList,
                                                                       out taskNameOut,
                                                                       out taskGuidOut,
                                                                       (int)alignmentType,
                                                                       1,
                                                                       taskParent );
            }


            if ( status == 0 )
            {
                // Decoded and reloaded the same way as in CreateNonReferencedAlignmentTask.
                return TaskConnectionManager.GetTaskByGUID( new Guid( DCM_NDAPI.DecodeBase64GUID( taskGuidOut ) ) );
            }
            else
            {
                // -2 is rewritten to -1 so the helper runs its process check and throws
                // ConnectionToQuadriFailed or QuadriIsNotRunning; left as -2 it would become
                // NvdbError.
                if (status == -2)
                {
                    status = -1;
                }
                GiveExceptionBasedOnError( status );
                return null;
            }
        }

        /// <summary>
        /// Unpacks the alignment and forwards both vertical lists; the internal overload picks
        /// which one reaches the host.
        /// </summary>
        public static void UpdateReferencedAlignmentTask( Guid taskGuid, Alignment alignment, AlignmentType alignmentType )
        {
            if ( alignment == null )
            {
                throw new Exception( ErrorCode.InvalidParam );
            }

            UpdateReferencedAlignmentTask( taskGuid, alignment.Name, alignment.HorizontalAlignmentElementList, alignment.VerticalAlignmentElementList, alignment.VerticalAlignmentPIElementList, alignmentType );
        }

        /// <summary>
        /// Updated the task specied with the paramters given.
        /// </summary>
        /// <param name="taskGuid"></param>
        /// <param name="taskName"></param>
        /// <param name="horizontal"></param>
        /// <param name="vertical"></param>
        public static void UpdateReferencedAlignmentTask( Guid taskGuid, string taskName, List<HorizontalAlignmentElement> horizontal, List<VerticalAlignmentElement> vertical, AlignmentType alignmentType )
        {
            // Passes null for the PI list, so a null or empty vertical list leads the internal
            // overload to send null as the vertical profile.
            UpdateReferencedAlignmentTask( taskGuid, taskName, horizontal, vertical, null, alignmentType );

        }

        public static void UpdateReferencedAlignmentTask( Guid taskGuid, string taskName, List<HorizontalAlignmentElement> horizontal, List<VerticalAlignmentPIElement> verticalPI, AlignmentType alignmentType )
        {
            // Passes null for vertical, so the PI list is always the one sent.
            UpdateReferencedAlignmentTask( taskGuid, taskName, horizontal, null, verticalPI, alignmentType );

        }

        internal static void UpdateReferencedAlignmentTask( Guid taskGuid, string taskName, List<HorizontalAlignmentElement> horizontal, List<VerticalAlignmentElement> vertical, List<VerticalAlignmentPIElement> verticalPI, AlignmentType alignmentType )
        {
            int status = 0;

            // Same selection rule as CreateReferencedAlignmentTask: a non-empty element list wins
            // over the PI list, and each branch uses a different host overload.
            if (vertical != null && vertical.Count > 0)
            {
                status = DCM_NDAPI.Instance.UpdateReferencedAlignment( DCM_NDAPI.EncodeBase64GUID( taskGuid.ToString() ), taskName, horizontal, vertical, (int)alignmentType, 1 );
            }
            else
            {
                status = DCM_NDAPI.Instance.UpdateReferencedAlignment( DCM_NDAPI.EncodeBase64GUID( taskGuid.ToString() ), taskName, horizontal, verticalPI, (int)alignmentType, 1 );
            }

            if ( status == 0 )
            {
                return;
            }

            // Same -2 to -1 rewrite as in CreateReferencedAlignmentTask, for the same connection
            // check.
            if (status == -2)
            {
                status = -1;
            }
            GiveExceptionBasedOnError( status );
        }


        /// <summary>
        /// Reads back what the host holds for an alignment task: name, object id, refLinkId, the
        /// three element lists and the alignment type.
        /// </summary>
        public static void GetAlignmentCompleteInfo( Guid taskGuid, out string taskName, out string objectId, out int refLinkId, out List<HorizontalAlignmentElement> horizontal, out List<VerticalAlignmentElement> vertical, out List<VerticalAlignmentPIElement> verticalPI, out AlignmentType alignmentType )
        {
            int status = 0;
            // Starts as Other and is replaced only when the host reports a positive type number.
            alignmentType = AlignmentType.Other;
            int atype = 0;
            refLinkId = 0;
            taskName = "";
            objectId = "";
            horizontal = new List<HorizontalAlignmentElement>();
            vertical = new List<VerticalAlignmentElement>();
            verticalPI = new List<VerticalAlignmentPIElement>();
            status = DCM_NDAPI.Instance.GetAlignmentCompleteInfo( DCM_NDAPI.EncodeBase64GUID( taskGuid.ToString() ), out taskName, out objectId, out refLinkId, out horizontal, out vertical, out verticalPI, out atype );

            // Zero or negative values keep Other; e.g. atype 2 becomes (AlignmentType)2 whether or
            // not that is a named member. This runs before the status check, but a failure still
            // throws below.
            if ( atype > 0 )
            {
                alignmentType = (AlignmentType)atype;
            }

            if ( status == 0 )
            {
                return;
            }

            // -2 becomes -1 so a failed read reports the connection state rather than NvdbError.
            if (status == -2)
            {
                status = -1;
            }
            GiveExceptionBasedOnError( status );
        }
#endregion

        /// <summary>
        /// Starts a 'transaction' i.e. a series of set methods. The result of all the set methods are unknown
        /// until EndTransaction() is called.
        /// </summary>
        public static void StartTransaction()
        {
            DCM_NDAPI.Instance.BeginBatchUpdate();
        }

        /// <summary>
        /// The EndTransaction is used to end a new transaction ('batch update').
        /// </summary>
        public static void EndTransaction()
        {
            DCM_NDAPI.Instance.EndBatchUpdate();
        }

        /// <summary>
        /// Registeres the desgin template, which is needed to be able to work with tasks. 
        /// GeneralDesign is the category to use when working with GenericTasks. 
        /// </summary>
        /// <param name="configName"></param>
        /// <param name="templateFolderName"></param>
        public static int RegisterGeneralDesignTaskTemplate( string configName, string templateFolderName, string templateSourceFolder )
        {
            // Registers under the GeneralDesign category and also forwards templateSourceFolder.
            int status = DCM_NDAPI.Instance.RegisterTaskTemplate( DCM_NDAPI.TaskCategories.GeneralDesign, configName, templateFolderName, templateSourceFolder );

            if ( status == 0 )
            {
                return 0;
            }
            else
            {
                // -3 is rewritten to -12 so the helper throws TemplateFolderDoesNotExist instead
                // of NoCurrentBinder; every nonzero status throws, so the method only ever returns
                // 0.
                if ( status == -3 ) status = -12;
                return GiveExceptionBasedOnError( status );
            }
        }

        /// <summary>
        /// Unregisters the generic task design template
        /// </summary>
        /// <param name="configName"></param>
        /// <param name="templateFolderName"></param>
        public static int UnregisterGeneralDesignTaskTemplate( string configName, string templateFolderName )
        {
            // Uses the same category and the same -3 to -12 rewrite as registration.
            int status = DCM_NDAPI.Instance.UnregisterTaskTemplate( DCM_NDAPI.TaskCategories.GeneralDesign, configName, templateFolderName );

            if ( status == 0 )
            {
                return 0;
            }
            else
            {
                if ( status == -3 ) status = -12;
                return GiveExceptionBasedOnError( status );
            }
        }

        /// <summary>
        /// Checks if the specified template is registered
        /// </summary>
        /// <param name="configName"></param>
        /// <param name="templateFolderName"></param>
        /// <returns></returns>
        public static bool IsRegisterGeneralDesignTaskTemplate( string configName, string templateFolderName )
        {
            bool registered = false;
            // registered is read only when the status is 0.
            int status = DCM_NDAPI.Instance.IsTaskTemplateRegistered( DCM_NDAPI.TaskCategories.GeneralDesign, configName, templateFolderName, out registered );


            if ( status == 0 )
            {
                return registered;
            }
            else
            {
                // The same -3 to -12 rewrite as registration; any nonzero status throws here.
                if ( status == -3 ) status = -12;
                GiveExceptionBasedOnError( status );
            }

            return false;
        }

        /// <summary>
        /// Same as GetGeneralDesignTasks but for any category and without an external system tag:
        /// success is 1, and 103 is rewritten to -4 for NoActiveModel.
        /// </summary>
        public static Task GetTasks( DCM_NDAPI.TaskCategories category, bool onlyReserved )
        {
            TaskType taskType;
            int status = DCM_NDAPI.Instance.GetTasks( category, out taskType, onlyReserved );

            if ( status == 1 )
            {
                return new Task( taskType, category );
            }
            else
            {
                if ( status == 103 ) status = -4;

                GiveExceptionBasedOnError( status );
            }

            return null;
        }

        /// <summary>
        /// Creates a classification task, then loads it with its children so the
        /// ClassificationSetTask is built from the host's full record.
        /// </summary>
        public static ClassificationSetTask CreateClassificationSetTask( string name, Guid parentTask )
        {
            string taskGuid;

            // Guid.Empty sends an empty parent string, any other parent is base64-encoded; the
            // returned taskGuid is passed to GetTaskFromId without further encoding.
            int status = DCM_NDAPI.Instance.CreateTask( DCM_NDAPI.TaskCategories.Classification, name, out taskGuid, parentTask == Guid.Empty? "" : DCM_NDAPI.EncodeBase64GUID(parentTask.ToString()), true );

            if ( status == 0 )
            {
                TaskType taskType;

                status = DCM_NDAPI.Instance.GetTaskFromId( taskGuid, out taskType, true );

                if ( status == 0 )
                {
                    return new ClassificationSetTask( taskType );
                }
            }

            // Only 101 from either host call gives NvdbError; every other failure, including one
            // from the create call, gives UnknownError.
            if ( status == 101 )
            {
                throw new Exception( ErrorCode.NvdbError );
            }

            throw new Exception( ErrorCode.UnknownError );
        }

        /// <summary>
        /// Returns 0 on success and throws otherwise, so a returned value is always 0.
        /// </summary>
        public static int VersionNumber( out Version mainApplicationVersion, out Version taskConnectorVersion)
        {
            int status = DCM_NDAPI.Instance.VersionNumber( out mainApplicationVersion, out taskConnectorVersion );

            if ( status == 0 )
            {
                return 0;
            }
            else
            {
                return GiveExceptionBasedOnError( status );
            }
        }

        public static int VersionNumberQuadriDll( out Version quadriDllVersion, out Version taskConnectorVersion)
        {
            // Same pattern as VersionNumber, for the DLL and task connector versions.
            int status = DCM_NDAPI.Instance.VersionNumberQuadriDll( out quadriDllVersion , out taskConnectorVersion);

            if (status == 0)
            {
                return 0;
            }
            return GiveExceptionBasedOnError( status );
        }

        /// <summary>
        /// Reports the lower of the two versions from VersionNumberQuadriDll. System.Version
        /// compares major, minor, build and revision in order, so 2.3 and 2.10 give 2.3; when they
        /// are equal the task connector version is returned.
        /// </summary>
        public static int LowestApiVersionNumber(out Version apiVersionNumber)
        {
            // Set to 0.0 before the call so the out value already has a value.
            apiVersionNumber = new Version();
            Version quadriDllVersion;
            Version taskConnectorVersion;
            var status = VersionNumberQuadriDll(out quadriDllVersion, out taskConnectorVersion );
            if (status == 0)
            {
                apiVersionNumber = (quadriDllVersion < taskConnectorVersion) ? quadriDllVersion : taskConnectorVersion;
                return 0;
            }
            return GiveExceptionBasedOnError(status);
        }

        /// <summary>
        /// Forwards checkVersions to the host unchanged.
        /// </summary>
        public static void VersionNumberCheckFlag( bool checkVersions)
        {
            DCM_NDAPI.Instance.VersionNumberCheckFlag( checkVersions);
        }

        public static void Disconnect()
        {
            DCM_NDAPI.Instance.Disconnect();
        }

        /// <summary>
        /// Queries the host on every get; nothing is cached, so each read can throw.
        /// </summary>
        public static ModelInfo ActiveModelInfo
        {
            get
            {
                ModelInfo modelInfo;
                var status = DCM_NDAPI.Instance.GetModelInfo(out modelInfo);
                if ( status == 0 )
                {
                    return modelInfo;
                }
                
                // Local mapping where -2 gives QuadriIsNotRunning, unlike
                // GiveExceptionBasedOnError, which maps -2 to NvdbError.
                switch ( status )
                {
                    case -2:
                        throw new Exception( ErrorCode.QuadriIsNotRunning );

                    case -3:
                        throw new Exception( ErrorCode.NoCurrentBinder );

                    case -4:
                        throw new Exception( ErrorCode.NoActiveModel );

                    case 101:
                        throw new Exception( ErrorCode.NvdbError );

                    default:
                        throw new Exception( ErrorCode.UnknownError );
                }
            }
        }

        public static int CreateTextureTask(Guid parentGuid , string taskName, List<string> textureFiles, out Guid taskGuid, out Dictionary<string, string> textureUris)
        {
            // parentGuid is passed as a Guid, not base64 text; any nonzero status throws, so
            // textureUris reaches the caller only after success.
            var status = DCM_NDAPI.Instance.CreateTextureTask(parentGuid, taskName, textureFiles, out taskGuid, out textureUris);
            if ( status == 0 )
            {
                return 0;
            }
            return GiveExceptionBasedOnError( status );
        }

        public static Task FindTextureTask( Guid parentGuid )
        {
            TaskType taskType;
            // On success the found TaskType is wrapped with the UNKNOWN category; any nonzero
            // status throws.
            int status = DCM_NDAPI.Instance.FindTextureTask( parentGuid, out taskType );

            if ( status == 0 )
            {
                return new Task( taskType, DCM_NDAPI.TaskCategories.UNKNOWN );
            }
            GiveExceptionBasedOnError( status );
            return null;
        }

        public static int GetTextureUris( Guid taskGuid, List<string> textureFiles, out Dictionary<string, string> textureUris )
        {
            // Same status handling as CreateTextureTask: 0 returns 0, anything else throws.
            var status = DCM_NDAPI.Instance.GetTextureUris(taskGuid, textureFiles, out textureUris);
            if (status == 0)
            {
                return 0;
            }
            return GiveExceptionBasedOnError(status);
        }

        public static int UpdateTextureFiles( Guid taskGuid, List<string> textureFiles, out Dictionary<string, string> textureUris )
        {
            var status = DCM_NDAPI.Instance.UpdateTextureFiles(taskGuid, textureFiles, out textureUris);
            if (status == 0)
            {
                return 0;
            }
            else
            {
                // Texture codes are moved before the helper sees them: -5 to -10, -6 to -26, -7 to
                // -27. Without this, -5 would become NoProject; the new values fall to the
                // helper's default branch and are thrown as that ErrorCode if defined, otherwise
                // as UnknownError.
                if (status == -5) status = -10;
                else if (status == -6) status = -26;
                else if (status == -7) status = -27;
                else if (status == -99) status = -1000; //-1000 instead of -99 because of problems with return value (invalid key) in direct.
            }

            return GiveExceptionBasedOnError(status);
        }

        /// <summary>
        /// Turns a host status into an exception: 0 returns 0 and every other value throws, so
        /// callers can treat a normal return as success. Explicit cases come first; any other value
        /// is cast to ErrorCode when Enum.IsDefined finds it. E.g. -26 becomes (ErrorCode)(-26) if
        /// defined, else UnknownError.
        /// </summary>
        internal static int GiveExceptionBasedOnError(int errorCode)
        {
            if ( errorCode == 0 )
            {
                return 0;
            }

            switch ( errorCode )
            {
                // The only case that inspects running processes, so the process list is scanned
                // each time -1 is handled.
                case -1:
                {
                    //If quadri is running, then it's probably the user's fault that direct is trying
                    //to run. There has been a faulty registry on several of the machines.
                    //that has caused quadri to falsely report that it is running. This is a
                    //workaround to be backwards compatible, and should be fixed in quadri.
                    if ( IsQuadriProcessRunning )
                    {
                        throw new Exception( ErrorCode.ConnectionToQuadriFailed );
                    }

                    throw new Exception( ErrorCode.QuadriIsNotRunning );
                }

                case -12:
                {
                    throw new Exception( ErrorCode.TemplateFolderDoesNotExist );
                }

                // -2 and 101 both give NvdbError.
                case -2:
                {
                    throw new Exception( ErrorCode.NvdbError );
                }

                case -3:
                {
                    throw new Exception( ErrorCode.NoCurrentBinder );
                }

                case -4:
                {
                    throw new Exception( ErrorCode.NoActiveModel );
                }

                case -5:
                {
                    throw new Exception( ErrorCode.NoProject );
                }

                case -22:
                {
                    throw new Exception( ErrorCode.IncompatibleMajorVersions );
                }

                case -23:
                {
                    throw new Exception( ErrorCode.IncompatibleMinorVersions );
                }

                case -24:
                {
                    throw new Exception( ErrorCode.NDAPINotActive );
                }

                case -100:
                {
                    throw new Exception( ErrorCode.CommandDidNotRun );
                }

                case 101:
                {
                    throw new Exception( ErrorCode.NvdbError );
                }

                default:
                {
                    // Lets ErrorCode members whose numbers match a status pass through unchanged,
                    // which the remappings in UpdateTextureFiles and elsewhere rely on.
                    if ( Enum.IsDefined( typeof(ErrorCode), errorCode ) )
                    {
                        throw new Exception( (ErrorCode)errorCode );
                    }
                    else
                    {
                        throw new Exception( ErrorCode.UnknownError );
                    }
                }
            }
        }

        /// <summary>
        /// Scans every running process for an exact, case-sensitive name match and returns true on
        /// the first hit; ProcessName holds no file extension, so the bare name is compared.
        /// </summary>
        internal static bool IsQuadriProcessRunning
        {
            get
            {
                // Any exception while listing processes or reading their names is swallowed, and
                // the property then reports false.
                try
                {
                    Process[] ps = Process.GetProcesses();
                    foreach ( Process p in ps )
                    {
                        if ( p.ProcessName == "Quadri" )
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                }

                return false;
            } 
        }
    }

}
